using UnityEngine;
using UnityEngine.UI;

// The scenes, built in code as the editor would hold them; art is left out.
public static class Scenes
{
	// The splash scene, loaded first: TeamLogo loads the Game scene after 2.5 s.
	public static void BuildSplash()
	{
		MainCamera();
		new GameObject("TeamLogo").AddComponent<TeamLogo>();
	}

	public static void BuildGame()
	{
		MainCamera();

		// The tile prefab, copied by GameLogicScript onto each cell of the board.
		GameObject cube = new GameObject("gameCube");
		cube.tag = "Player";
		cube.AddComponent<gameCubesScript>();
		cube.AddComponent<Renderer>();
		cube.AddComponent<BoxCollider>();
		Child(cube, "StackCount").AddComponent<TextMesh>();
		cube.AsPrefab();

		foreach (string name in new string[] { "ScoreText", "ScoreCounter", "CollectText", "targetHeapCounter" })
			new GameObject(name).AddComponent<Text>();
		new GameObject("MusicOnButton");
		new GameObject("MusicOffButton");

		GameLogicScript logic = new GameObject("GameLogic").AddComponent<GameLogicScript>();
		logic.gameCubePrefab = cube;
		logic.ClickSound = new GameObject("ClickSound");
		logic.ClickSound.AddComponent<AudioSource>();
		logic.ButtonSound = new GameObject("ButtonSound");
		logic.ButtonSound.AddComponent<AudioSource>();
		logic.TaskPanel = new GameObject("TaskPanel");
		logic.TaskPanel.AddComponent<RectTransform>().sizeDelta = new Vector2(50f, 60f);

		logic.UILangPanel = Panel("UILangPanel");

		logic.UISettingsPanel = Panel("UISettingsPanel", "BestScoreText", "bestScoreCounter", "MaxHeapText", "maxHeapCounter");
		Button(logic.UISettingsPanel, "ButtonPlay");
		Button(logic.UISettingsPanel, "ButtonLang");

		logic.UITutPanel = Panel("UITutPanel", "tutTitle", "tutText", "tutTip");
		Button(logic.UITutPanel, "Button");
		Child(logic.UITutPanel, "Progress").AddComponent<Slider>();
		foreach (string name in new string[] { "ImageT1", "ImageT2", "ImageT3" })
			Child(logic.UITutPanel, name).AddComponent<Image>();

		logic.UIExitPanel = Panel("UIExitPanel", "ExitText");
		Button(logic.UIExitPanel, "ButtonYes");
		Button(logic.UIExitPanel, "ButtonNo");

		logic.UIRestartPanel = Panel("UIRestartPanel", "RestartText");
		Button(logic.UIRestartPanel, "ButtonYes");
		Button(logic.UIRestartPanel, "ButtonNo");

		logic.UIGameOverPanel = Panel("UIGameOverPanel", "GOTEXT", "curScoreText", "curHeapText", "BestScoreText", "bestScoreCounter", "MaxHeapText", "maxHeapCounter");
		logic.UIGameOverPanel.AddComponent<Image>();
		Button(logic.UIGameOverPanel, "Button").AddComponent<Button>();
	}

	static void MainCamera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	// A panel, inactive at start, with a Text child of each name given.
	static GameObject Panel(string name, params string[] texts)
	{
		GameObject panel = new GameObject(name);
		panel.SetActive(false);
		foreach (string text in texts)
			Child(panel, text).AddComponent<Text>();
		return panel;
	}

	// A button with its label in a child named Text.
	static GameObject Button(GameObject panel, string name)
	{
		GameObject button = Child(panel, name);
		Child(button, "Text").AddComponent<Text>();
		return button;
	}
}
