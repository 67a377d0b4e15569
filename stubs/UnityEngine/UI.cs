// Stand-in for Unity's UnityEngine.UI (uGUI): Graphic, Image, Text, Slider, InputField, ScrollRect. Nothing is drawn; state is kept; Slider and InputField raise onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
	}

	public class Selectable : MonoBehaviour { }

	/// <summary> value を変えると (minValue～maxValue に収め) 変わったときだけ onValueChanged. </summary>
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		private float slidervalue;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		/// <summary>
		/// Changing minValue or maxValue here does not re-clamp value, unlike Unity, which does.
		/// </summary>
		public float minValue { get; set; } = 0f;
		public float maxValue { get; set; } = 1f;
		public float value
		{
			get { return slidervalue; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == slidervalue) return;
				slidervalue = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	/// <summary> text を変えると, 変わったときだけ onValueChanged. </summary>
	public class InputField : Selectable
	{
		private string inputtext = "";
		public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();
		public string text
		{
			get { return inputtext; }
			set
			{
				if (value == inputtext) return;
				inputtext = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ScrollRect : MonoBehaviour { }
}
