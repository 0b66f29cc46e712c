// Stand-in for the text-mesh plug-in (namespace TMPro): the text and its size worked out from the characters.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		public string text = "";
		public float preferredWidth => TextSize.Width(text);
		public float preferredHeight => TextSize.Height(text);
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(preferredWidth, preferredHeight, 0f));
		public void ForceMeshUpdate() { }
	}

	public class TextMeshPro : TMP_Text { }

	public class TextMeshProUGUI : TMP_Text { }
}
