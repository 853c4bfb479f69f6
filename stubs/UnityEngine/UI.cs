// Stand-in for Unity's UI (UnityEngine.UI) and its events (UnityEngine.Events): the graphics keep
// what the game sets; buttons, input fields and dropdowns fire their events as the player's taps
// and edits would.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		/// <summary>Host side: whether a listener is the named method.</summary>
		public bool Calls(string methodName)
		{
			return listeners.Exists(call => call.Method.Name == methodName);
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material = new Material();
	}

	public class Image : Graphic
	{
		public Sprite sprite;

		/// <summary>Sizes the rect to the sprite's pixel size.</summary>
		public void SetNativeSize()
		{
			// Takes the sprite's pixel size as it is; Unity divides by the sprite's pixels per
			// unit over the canvas's reference pixels per unit, so the two agree only when those
			// match.
			RectTransform rect = GetComponent<RectTransform>();
			if (rect != null && sprite != null)
			{
				rect.sizeDelta = sprite.rect.size;
			}
		}
	}

	public class RawImage : Graphic
	{
		public Texture2D texture;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public int fontSize = 14;
	}

	public abstract class BaseMeshEffect : Behaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance = new Vector2(1, -1);
	}

	public class Outline : Shadow
	{
	}

	public class Mask : Behaviour
	{
	}

	public struct ColorBlock
	{
		public Color disabledColor;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock { disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };

		public Image image
		{
			get { return GetComponent<Image>(); }
		}
	}

	public class Button : Selectable
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent : UnityEvent
		{
		}

		/// <summary>Host side: a tap, which an interactable button passes on to its listeners.</summary>
		public void Click()
		{
			if (interactable && isActiveAndEnabled)
			{
				onClick.Invoke();
			}
		}
	}

	public class InputField : Selectable
	{
		string value = string.Empty;
		public int characterLimit;
		public Text textComponent;
		public SubmitEvent onEndEdit = new SubmitEvent();

		public class SubmitEvent : UnityEvent<string>
		{
		}

		public string text
		{
			get { return value; }
			set
			{
				this.value = value ?? string.Empty;
				if (characterLimit > 0 && this.value.Length > characterLimit)
				{
					this.value = this.value.Substring(0, characterLimit);
				}
			}
		}

		/// <summary>
		/// Empty here, whereas Unity gives the field focus for typing.
		/// </summary>
		public void ActivateInputField()
		{
		}

		/// <summary>Host side: the player types text and leaves the field.</summary>
		public void Type(string typed)
		{
			text = typed;
			onEndEdit.Invoke(text);
		}
	}

	public class Dropdown : Selectable
	{
		int selected;
		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		public Text captionText;

		public class OptionData
		{
			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
			public Sprite image { get; set; }
		}

		public class DropdownEvent : UnityEvent<int>
		{
		}

		/// <summary>The chosen option; a changed value fires onValueChanged.</summary>
		public int value
		{
			get { return selected; }
			set
			{
				// Unlike Unity, setting the value here does not refresh captionText, so the
				// caption follows only after RefreshShownValue is called.
				int clamped = Mathf.Clamp(value, 0, System.Math.Max(0, options.Count - 1));
				if (clamped != selected)
				{
					selected = clamped;
					onValueChanged.Invoke(selected);
				}
			}
		}

		public void ClearOptions()
		{
			options.Clear();
			selected = 0;
		}

		public void AddOptions(List<string> texts)
		{
			foreach (string option in texts)
			{
				options.Add(new OptionData(option));
			}
		}

		public void RefreshShownValue()
		{
			if (captionText != null && selected < options.Count)
			{
				captionText.text = options[selected].text;
			}
		}
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public bool vertical = true;
		public Vector2 normalizedPosition = new Vector2(0, 1);

		public float verticalNormalizedPosition
		{
			get { return normalizedPosition.y; }
			// Stored as given, whereas Unity derives it from the content's and viewport's bounds
			// and moves the content when it is set.
			set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
		}
	}
}
