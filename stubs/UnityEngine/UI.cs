// Stand-in for Unity's UI, written for HamsterX: texts, images, a scrollbar, the name field and buttons.
using System;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour {
		float fill = 1f;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
		public bool fillClockwise = true;
	}

	public class Scrollbar : Behaviour {
		public float size;
	}

	public class InputField : Behaviour {
		public string text = "";
		public int caretPosition;
		// Called by the host when the player types.
		public Action onValueChanged;
		public void Select() { }
		public void ActivateInputField() { }
	}

	public class Button : Behaviour {
		// Called by the host when the player clicks.
		public Action onClick;
	}
}
