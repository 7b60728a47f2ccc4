// Stand-in for Unity: game objects, their components and scripts, as the scripts and the host use them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Copies a prefab with its children and components into the scene, then wakes its scripts.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Copy();
			copy.transform.position = position;
			Engine.roots.Add(copy);
			foreach (MonoBehaviour behaviour in Engine.Behaviours(copy))
				behaviour.Call("Awake");
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal bool activeSelf = true;
		internal List<Component> components = new List<Component>();

		// A new object is a root of the scene, as in the engine.
		public GameObject(string name) : this(name, true)
		{
		}

		GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			if (inScene)
				Engine.roots.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components) {
				if (component is T found)
					return found;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		// For the host: adds a component; a script is woken at once.
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
				behaviour.Call("Awake");
			return component;
		}

		// For the host: takes the object out of the scene, so that it is only copied by Instantiate.
		public GameObject AsPrefab()
		{
			Engine.roots.Remove(this);
			return this;
		}

		// Finds an active object of the scene by its name.
		public static GameObject Find(string name)
		{
			foreach (GameObject found in Engine.Objects()) {
				if (found.name == name && found.activeInHierarchy)
					return found;
			}
			return null;
		}

		internal GameObject Copy()
		{
			GameObject copy = new GameObject(name, false);
			copy.tag = tag;
			copy.activeSelf = activeSelf;
			copy.transform.position = transform.position;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in components) {
				Component part = component.Copy();
				part.gameObject = copy;
				copy.components.Add(part);
			}
			foreach (Transform child in transform.children)
				child.gameObject.Copy().transform.SetParent(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		// A copy with the same field values.
		internal virtual Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
		internal Transform parent;
		internal List<Transform> children = new List<Transform>();

		// For the host: hangs the object under a parent, out of the scene's roots.
		public void SetParent(Transform newParent)
		{
			Engine.roots.Remove(gameObject);
			parent = newParent;
			newParent.children.Add(this);
		}

		// Finds a direct child by its name, active or not.
		public Transform Find(string name)
		{
			foreach (Transform child in children) {
				if (child.gameObject.name == name)
					return child;
			}
			return null;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		internal List<IEnumerator> coroutines = new List<IEnumerator>();

		// Runs the named IEnumerator method up to its first yield; the engine resumes it once a frame.
		public void StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)Call(methodName);
			if (routine.MoveNext())
				coroutines.Add(routine);
		}

		// Calls the script's own method of that name, if it has one.
		internal object Call(string methodName)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(this, null);
		}

		internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			copy.coroutines = new List<IEnumerator>();
			return copy;
		}
	}
}
