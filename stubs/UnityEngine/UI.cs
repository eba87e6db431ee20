// A stand-in for the Unity engine: the UI components keep their values; nothing is drawn.
namespace UnityEngine.UI {

	public class Graphic : Behaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic {
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic { }

	public class RawImage : Graphic {
		public Texture texture;
		public Rect uvRect = new Rect (0, 0, 1, 1);
	}

	public class Selectable : Behaviour {
		public bool interactable = true;
	}

	public class Button : Selectable { }

	// Its value stays within 0..maxValue (1 unless set).
	public class Slider : Selectable {
		public RectTransform fillRect;
		float current, max = 1f;
		public float value {
			get { return current; }
			set { current = Mathf.Clamp (value, 0f, max); }
		}
		public float maxValue { get { return max; } set { max = value; this.value = current; } }
	}
}
