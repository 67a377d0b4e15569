// Stand-in for TextMeshPro (TextMeshProUGUI, TMP_InputField): text kept, nothing drawn.
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class TMP_InputField : MonoBehaviour
	{
		public string text = string.Empty;
	}
}
