// Stand-in for Unity's UI (namespace UnityEngine.UI): the texts and controls the scripts set. Layout and
// drawing are the renderer's, which this stand-in has none of.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Scrollbar : Behaviour {
		public float value;
	}

	public class ContentSizeFitter : Behaviour {
		public void SetLayoutVertical() { }
	}
}
