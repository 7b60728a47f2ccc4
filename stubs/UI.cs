// Stand-in for Unity's UI: the parts of its widgets that the scripts set. Nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Slider : Component
	{
		public float value;
	}

	public class Button : Component
	{
		public bool interactable = true;
	}

	public class Image : Component
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
	}
}
