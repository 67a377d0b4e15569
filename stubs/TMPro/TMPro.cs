// Stand-in for TextMeshPro (TextMeshProUGUI, TMP_InputField): text kept, nothing drawn; the input field raises onValueChanged.
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		public string text = string.Empty;
	}

	/// <summary> text を変えると, 変わったときだけ onValueChanged. </summary>
	public class TMP_InputField : MonoBehaviour
	{
		private string inputtext = string.Empty;
		public UnityEvent<string> onValueChanged = new UnityEvent<string>();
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
}
