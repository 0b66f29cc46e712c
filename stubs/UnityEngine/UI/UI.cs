// Stand-in for the engine's UI package (UnityEngine.UI): state only, plus Slider's change event and text sizes.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	// Text sizes without a font: every character is CharWidth wide, every line LineHeight high.
	internal static class TextSize
	{
		public const float CharWidth = 10f, LineHeight = 20f;
		public static float Width(string s) => string.IsNullOrEmpty(s) ? 0 : s.Split('\n').Max(l => l.Length) * CharWidth;
		public static float Height(string s) => string.IsNullOrEmpty(s) ? 0 : s.Split('\n').Length * LineHeight;
	}

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		float fill = 1f;
		public Sprite sprite;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
		public Texture mainTexture => sprite ? sprite.texture : null;
	}

	public class RawImage : MaskableGraphic { }

	public class Text : MaskableGraphic
	{
		TextGenerator layoutGenerator;
		public string text = "";
		public float preferredHeight => TextSize.Height(text);
		public TextGenerator cachedTextGeneratorForLayout => layoutGenerator ?? (layoutGenerator = new TextGenerator());
		public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings();
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public virtual void Select() { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float current;
		public SliderEvent onValueChanged = new SliderEvent();
		public float value
		{
			get => current;
			// Unlike Unity's Slider, which clamps the value to its min and max (0 to 1 by
			// default), this stores any value. As in Unity, setting the current value again fires
			// no event.
			set { if (current == value) return; current = value; onValueChanged.Invoke(value); }
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
		public void ActivateInputField() { }
	}

	public abstract class BaseMeshEffect : UIBehaviour { }

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance = new Vector2(1f, -1f);
	}
}
