// Stand-in for Unity's UI components (UnityEngine.UI): data holders that keep what the game sets;
// nothing is drawn. A button's click is its onClick event, which the start or a test invokes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
	}

	public class Text : Graphic
	{
		private string textValue = string.Empty;

		public string text
		{
			get { return textValue; }
			set { textValue = value ?? string.Empty; }
		}

		// No font is loaded: each character is taken as half of the default 14-point size wide.
		public float preferredWidth
		{
			get { return textValue.Length * 7f; }
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;

		// The graphic a selectable tints is the Image on its own object.
		public Image image
		{
			get { return GetComponent<Image>(); }
		}

		// Keyboard focus: there is no keyboard to give it to.
		public virtual void Select()
		{
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public class InputField : Selectable
	{
		private string textValue = string.Empty;

		// 0 is no limit; a longer text is cut to the limit, as typing stops there.
		public int characterLimit { get; set; }

		// The Text that shows what was typed.
		public Text textComponent;

		public string text
		{
			get { return textValue; }
			set
			{
				textValue = value ?? string.Empty;
				if (characterLimit > 0 && textValue.Length > characterLimit)
					textValue = textValue.Substring(0, characterLimit);
				if (textComponent != null)
					textComponent.text = textValue;
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
	}

	public class VerticalLayoutGroup : MonoBehaviour
	{
		public TextAnchor childAlignment { get; set; }
	}
}
