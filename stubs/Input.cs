// Stand-in for Unity: touches, keys and the ray from the screen into the scene. The stand-in
// screen shows the world one unit to one screen unit.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Stationary,
		Ended
	}

	public enum KeyCode
	{
		Escape
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;

		public Touch(Vector2 position, TouchPhase phase)
		{
			this.position = position;
			this.phase = phase;
		}
	}

	// What the host sets holds for the next frame only.
	public static class Input
	{
		internal static List<Touch> touches = new List<Touch>();
		internal static List<KeyCode> keysUp = new List<KeyCode>();

		public static int touchCount
		{
			get { return touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}

		// For the host.
		public static void SetTouch(Touch touch)
		{
			touches.Add(touch);
		}

		// For the host.
		public static void SetKeyUp(KeyCode key)
		{
			keysUp.Add(key);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public class Camera : Component
	{
		// The first active camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject found in Engine.Objects()) {
					if (found.tag == "MainCamera" && found.activeInHierarchy && found.GetComponent<Camera>() != null)
						return found.GetComponent<Camera>();
				}
				return null;
			}
		}

		// The ray goes from the camera's plane straight into the screen, along z.
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray { origin = new Vector3(position.x, position.y, transform.position.z) };
		}
	}

	public class Collider : Component
	{
	}

	// A box of the object's localScale around its position.
	public class BoxCollider : Collider
	{
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform;
	}

	public static class Physics
	{
		// Hits the nearest active box collider that holds the ray's point within the distance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float nearest = maxDistance;
			foreach (GameObject found in Engine.Objects()) {
				Collider collider = found.GetComponent<Collider>();
				if (collider == null || !found.activeInHierarchy)
					continue;
				Vector3 centre = found.transform.position;
				Vector3 size = found.transform.localScale;
				float distance = centre.z - ray.origin.z;
				if (System.Math.Abs(ray.origin.x - centre.x) <= size.x / 2 && System.Math.Abs(ray.origin.y - centre.y) <= size.y / 2 && distance >= 0 && distance <= nearest) {
					nearest = distance;
					hit.collider = collider;
					hit.transform = found.transform;
				}
			}
			return hit.collider != null;
		}
	}
}
