using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The host's part of the engine: loads the scenes, runs frames of 0.02 s, turns typed commands
// into touches, keys and button clicks, and prints the screen as text.
public class Host
{
	// A letter for each colour that gameCubesScript gives a tile, by its red, green and blue.
	static readonly Dictionary<string, string> colourLetters = new Dictionary<string, string> {
		{ "255 241 183", "P" }, { "255 246 0", "Y" }, { "255 165 24", "O" }, { "255 63 110", "R" },
		{ "51 123 121", "G" }, { "40 229 192", "*" }
	};

	static readonly string[] panels = { "UILangPanel", "UISettingsPanel", "UITutPanel", "UIExitPanel", "UIRestartPanel", "UIGameOverPanel" };

	// Reads the PlayerPrefs file, as a new start of the game does, and loads the splash scene.
	public Host(string playerPrefsFile)
	{
		PlayerPrefs.Open(playerPrefsFile);
		Engine.quit = false;
		Engine.RegisterScene("Splash", Scenes.BuildSplash);
		Engine.RegisterScene("Game", Scenes.BuildGame);
		Engine.LoadScene("Splash");
	}

	// Shows the splash and runs its frames until the Game scene is up.
	public void Start()
	{
		Print();
		while (Engine.sceneName != "Game")
			Engine.Step();
		Settle();
		Print();
	}

	public void Wait(float seconds)
	{
		for (int frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++)
			Engine.Step();
	}

	// Enough frames for the board to settle after a command.
	public void Settle()
	{
		Wait(0.5f);
	}

	// One frame with a touch at the centre of a board cell.
	public void Touch(int row, int column, TouchPhase phase)
	{
		Input.SetTouch(new UnityEngine.Touch(new Vector2(column * 1.1f - 1.65f, 6.5f - row * 1.1f), phase));
		Engine.Step();
	}

	// A quick touch that begins and ends on a cell.
	public void Tap(int row, int column)
	{
		Touch(row, column, TouchPhase.Began);
		Touch(row, column, TouchPhase.Ended);
	}

	// Runs one typed command, then prints the screen; a command that can't be run prints why.
	public void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		int row, column;
		switch (words[0]) {
		case "tap":
			if (!Cell(words, out row, out column))
				return;
			Tap(row, column);
			break;
		case "hold":
			if (!Cell(words, out row, out column))
				return;
			Touch(row, column, TouchPhase.Began);
			for (int frame = 0; frame < 20; frame++)
				Touch(row, column, TouchPhase.Stationary);
			Print();
			Touch(row, column, TouchPhase.Ended);
			break;
		case "back":
			Input.SetKeyUp(KeyCode.Escape);
			Engine.Step();
			break;
		case "click":
			if (!Click(words))
				return;
			break;
		case "open":
		case "close":
			GameObject found = words.Length == 2 ? Engine.Objects().FirstOrDefault(item => item.name == words[1]) : null;
			if (found == null) {
				Console.WriteLine("there is no object " + string.Join(" ", words.Skip(1)) + " here");
				return;
			}
			found.SetActive(words[0] == "open");
			break;
		case "wait":
			float seconds;
			if (words.Length != 2 || !float.TryParse(words[1], out seconds)) {
				Console.WriteLine("wait takes a number of seconds");
				return;
			}
			Wait(seconds);
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			return;
		}
		if (Engine.quit)
			return;
		Settle();
		Print();
	}

	static bool Cell(string[] words, out int row, out int column)
	{
		column = 0;
		if (words.Length == 3 && int.TryParse(words[1], out row) && int.TryParse(words[2], out column) && row >= 0 && row < GameLogicScript.fieldRows && column >= 0 && column < GameLogicScript.fieldCols)
			return true;
		row = 0;
		Console.WriteLine("there is no cell " + string.Join(" ", words.Skip(1)) + " on the board");
		return false;
	}

	// What a button's OnClick does: calls the public method of a script of the scene, with the
	// number where the method takes one.
	static bool Click(string[] words)
	{
		foreach (GameObject found in Engine.Objects().Where(item => item.activeInHierarchy)) {
			foreach (MonoBehaviour script in found.GetComponents<MonoBehaviour>()) {
				MethodInfo method = words.Length > 1 ? script.GetType().GetMethod(words[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) : null;
				if (method == null)
					continue;
				int number = 0;
				bool takesNumber = method.GetParameters().Length == 1;
				if (takesNumber && (words.Length != 3 || !int.TryParse(words[2], out number))) {
					Console.WriteLine(words[1] + " takes a number");
					return false;
				}
				method.Invoke(script, takesNumber ? new object[] { number } : null);
				return true;
			}
		}
		Console.WriteLine("no script here has a method " + string.Join(" ", words.Skip(1)));
		return false;
	}

	// The screen as text: the board as laid out on screen, the counters, and the open panels.
	public void Print()
	{
		Console.WriteLine("== " + Engine.sceneName + " ==");
		if (GameObject.Find("ScoreText") != null) {
			string[,] board = new string[GameLogicScript.fieldRows, GameLogicScript.fieldCols];
			foreach (GameObject tile in Engine.Objects().Where(item => item.activeInHierarchy && item.GetComponent<gameCubesScript>() != null)) {
				int row = (int)Math.Round((6.5f - tile.transform.position.y) / 1.1f);
				int column = (int)Math.Round((tile.transform.position.x + 1.65f) / 1.1f);
				Color colour = tile.GetComponent<Renderer>().material.color;
				string letter;
				if (!colourLetters.TryGetValue(Math.Round(colour.r * 255) + " " + Math.Round(colour.g * 255) + " " + Math.Round(colour.b * 255), out letter))
					letter = "-";
				if (row >= 0 && row < GameLogicScript.fieldRows && column >= 0 && column < GameLogicScript.fieldCols)
					board[row, column] = letter + tile.transform.Find("StackCount").GetComponent<TextMesh>().text;
			}
			for (int row = 0; row < GameLogicScript.fieldRows; row++) {
				string line = "";
				for (int column = 0; column < GameLogicScript.fieldCols; column++)
					line += (board[row, column] ?? ".").PadRight(6);
				Console.WriteLine(line.TrimEnd());
			}
			Console.WriteLine(Label("ScoreText") + " " + Label("ScoreCounter") + "    " + Label("CollectText") + " " + Label("targetHeapCounter"));
		}
		foreach (string name in panels) {
			GameObject panel = GameObject.Find(name);
			if (panel != null) {
				IEnumerable<string> texts = Engine.Objects(panel).Where(item => item.activeInHierarchy && item.GetComponent<Text>() != null).Select(item => item.GetComponent<Text>().text);
				Console.WriteLine("[" + name + "] " + string.Join(" | ", texts));
			}
		}
	}

	static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}
}
