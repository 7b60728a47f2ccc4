// Stand-in for Unity: the player loop that the console host drives, frame by frame, and the
// engine's services that the scripts call (time, randomness, input, saving, levels).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> roots = new List<GameObject>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingScene;

		// The scene that was built last, and whether Application.Quit() was called.
		public static string sceneName;
		public static bool quit;

		// The host registers how each scene is built, as the editor would hold it.
		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Drops the scene's objects and builds the named scene.
		public static void LoadScene(string name)
		{
			pendingScene = null;
			roots.Clear();
			sceneName = name;
			scenes[name]();
		}

		// Every object of the scene, active or not, parents before their children.
		public static IEnumerable<GameObject> Objects()
		{
			return roots.ToList().SelectMany(Objects);
		}

		// The object and all below it.
		public static IEnumerable<GameObject> Objects(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToList()) {
				foreach (GameObject found in Objects(child.gameObject))
					yield return found;
			}
		}

		internal static IEnumerable<MonoBehaviour> Behaviours(GameObject root)
		{
			return Objects(root).SelectMany(found => found.components.OfType<MonoBehaviour>());
		}

		// One frame of Time.deltaTime: Start for scripts that haven't started, one fixed step,
		// coroutines, Update; then the frame's input is dropped and a level asked for is loaded.
		// Only scripts of active objects run.
		public static void Step()
		{
			List<MonoBehaviour> behaviours = roots.ToList().SelectMany(Behaviours).ToList();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (!behaviour.started && behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					behaviour.Call("Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour.started && behaviour.gameObject.activeInHierarchy)
					behaviour.Call("FixedUpdate");
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour.started && behaviour.gameObject.activeInHierarchy)
					behaviour.coroutines.RemoveAll(routine => !routine.MoveNext());
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour.started && behaviour.gameObject.activeInHierarchy)
					behaviour.Call("Update");
			}
			Input.touches.Clear();
			Input.keysUp.Clear();
			if (pendingScene != null)
				LoadScene(pendingScene);
		}
	}

	public static class Time
	{
		// The host steps frames of 0.02 s, one fixed step each.
		public static float deltaTime
		{
			get { return 0.02f; }
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		// The upper bound is excluded.
		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public static class Application
	{
		// The level is loaded at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.pendingScene = name;
		}

		public static void Quit()
		{
			Engine.quit = true;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> values = new Dictionary<string, int>();
		static string path;

		// For the host: the file that Save writes; what it holds is read back, as at a new start.
		public static void Open(string file)
		{
			path = file;
			values.Clear();
			if (File.Exists(path)) {
				foreach (string line in File.ReadAllLines(path)) {
					string[] pair = line.Split('=');
					values[pair[0]] = int.Parse(pair[1]);
				}
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			return values.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void Save()
		{
			File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	public static class Social
	{
		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("Social: no game service is signed in here, so there is no leaderboard to show");
		}

		public static void ShowAchievementsUI()
		{
			Console.WriteLine("Social: no game service is signed in here, so there are no achievements to show");
		}
	}
}
