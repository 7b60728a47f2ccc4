// Stand-in for Unity: the components that the scripts read and set. Nothing is drawn or heard:
// the host's screen reads colours and texts from them, and a sound that plays writes one line.
using System;

namespace UnityEngine
{
	public class Material
	{
		public Color color = new Color(1f, 1f, 1f, 1f);

		public void SetColor(string name, Color value)
		{
			if (name == "_Color")
				color = value;
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		// Each copy gets its own material.
		internal override Component Copy()
		{
			Renderer copy = (Renderer)base.Copy();
			copy.material = new Material { color = material.color };
			return copy;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color;
	}

	public class AudioSource : Component
	{
		public bool mute;

		public void Play()
		{
			if (!mute)
				Console.WriteLine("sound: " + gameObject.name);
		}
	}

	public class RectTransform : Component
	{
		public Vector2 sizeDelta;

		public Rect rect
		{
			get { return new Rect(sizeDelta.y); }
		}
	}
}
