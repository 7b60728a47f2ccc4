/*
 * Plays the game through Host, one xUnit test per behaviour. Each test starts the scenes on its
 * own temporary PlayerPrefs file and forces a known board by setting tile states and scores
 * directly. It then runs typed commands and frames, and checks tile values, shown texts, open
 * panels, printed lines and what reached the file. The helpers that find GameLogic or tiles work
 * only after StartGame or StartPlaying has built the Game scene. A later StartGame rebuilds every
 * object, so references taken before it point at the dropped scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of the game, played through the console host's scenes, frames and commands.
public class GameTests : IDisposable
{
	/// <summary>
	/// GetTempFileName creates an empty file, so a first start reads no keys; xUnit makes a new
	/// instance per test, so each test has its own file.
	/// </summary>
	readonly string playerPrefsFile = Path.GetTempFileName();
	readonly StringWriter output = new StringWriter();
	Host host;

	public GameTests()
	{
		Console.SetOut(output);
	}

	public void Dispose()
	{
		File.Delete(playerPrefsFile);
	}

	// A new start of the game on this test's PlayerPrefs file, up to the Game scene.
	void StartGame()
	{
		// Reopens PlayerPrefs from the file, dropping values held in memory, so a second call acts
		// as a relaunch.
		host = new Host(playerPrefsFile);
		host.Start();
	}

	// A start after the language and the tutorial were gone through once.
	void StartPlaying()
	{
		// Only this key is written, so all others keep their defaults; the tests expect firstTime
		// of 0 to skip the language panel that an empty file shows.
		File.WriteAllText(playerPrefsFile, "firstTime=0\n");
		StartGame();
	}

	static GameLogicScript Logic()
	{
		return GameObject.Find("GameLogic").GetComponent<GameLogicScript>();
	}

	static gameCubesScript Tile(int row, int column)
	{
		return Logic().gameField[row, column].GetComponent<gameCubesScript>();
	}

	// Sets each tile's state from the digits of the rows, and its score to 1.
	static void SetBoard(params string[] rows)
	{
		for (int row = 0; row < 4; row++) {
			for (int column = 0; column < 4; column++) {
				// A digit minus '0' gives its number: "1123" sets row 0 to states 1, 1, 2, 3. Each
				// of the four strings needs four digits.
				Tile(row, column).SetState(rows[row][column] - '0');
				Tile(row, column).SetScore(1);
			}
		}
	}

	// Taps a tile of that score with two neighbours of 1, on a board where a move is left.
	void TapHeap(int score)
	{
		// Only (0,1) and (1,0) share state 1 with (0,0), so the heap is score + 1 + 1.
		SetBoard("1123", "1231", "2344", "3123");
		Tile(0, 0).SetScore(score);
		host.Run("tap 0 0");
	}

	// Each tile's state and score, row by row.
	static string Board()
	{
		// Cell n is row n / 4, column n % 4, written as state:score.
		return string.Join(" ", Enumerable.Range(0, 16).Select(cell => Tile(cell / 4, cell % 4).GetState() + ":" + Tile(cell / 4, cell % 4).GetScore()));
	}

	static string Shown(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	static string PanelText(GameObject panel, string child)
	{
		return panel.transform.Find(child).GetComponent<Text>().text;
	}

	// What the next start reads from the PlayerPrefs file.
	int Saved(string key)
	{
		// Open clears memory and reloads the file, so only saved keys count and a missing one
		// reads -1.
		PlayerPrefs.Open(playerPrefsFile);
		return PlayerPrefs.GetInt(key, -1);
	}

	static bool HasMove()
	{
		for (int row = 0; row < 4; row++) {
			for (int column = 0; column < 4; column++) {
				// Checking only right and down covers each neighbour pair once; the bounds checks
				// keep lookups on the board.
				if ((row < 3 && Tile(row, column).GetState() == Tile(row + 1, column).GetState()) || (column < 3 && Tile(row, column).GetState() == Tile(row, column + 1).GetState()))
					return true;
			}
		}
		return false;
	}

	[Fact]
	public void SplashLoadsTheGameAfterTwoAndAHalfSeconds()
	{
		host = new Host(playerPrefsFile);
		// Wait rounds seconds / 0.02 to frames: 2.4 s is 120 frames, 0.2 s adds 10, pinning the
		// switch between 2.4 s and 2.6 s.
		host.Wait(2.4f);
		Assert.Equal("Splash", Engine.sceneName);
		host.Wait(0.2f);
		Assert.Equal("Game", Engine.sceneName);
	}

	[Fact]
	public void FirstStartShowsTheLanguagePanelOverABoardWithAMove()
	{
		StartGame();
		Assert.True(Logic().UILangPanel.activeInHierarchy);
		// AsPrefab took the prefab out of the scene, so only the 16 board copies count.
		Assert.Equal(16, Engine.Objects().Count(item => item.activeInHierarchy && item.GetComponent<gameCubesScript>() != null));
		Assert.True(HasMove());
		Assert.Equal("SCORE", Shown("ScoreText"));
		Assert.Equal("COLLECT HEAP", Shown("CollectText"));
		Assert.Equal("101", Shown("targetHeapCounter"));
	}

	[Fact]
	public void RussianOpensTheTutorialAtItsFirstStep()
	{
		StartGame();
		// Click calls the public method a script of an active object declares, passing 1; the
		// tests expect that to pick Russian and save it.
		host.Run("click SetLanguage 1");
		GameLogicScript logic = Logic();
		Assert.Equal("СЧЕТ", Shown("ScoreText"));
		Assert.Equal("ВЫЙТИ", PanelText(logic.UIExitPanel, "ExitText"));
		Assert.True(logic.UITutPanel.activeInHierarchy);
		Assert.Equal("ОБУЧЕНИЕ", PanelText(logic.UITutPanel, "tutTitle"));
		Assert.Equal("Вам всего лишь необходимо нажимать на плитки", PanelText(logic.UITutPanel, "tutText"));
		Assert.Equal(1, Saved("Language"));
	}

	[Fact]
	public void TutorialGoesThroughThreeStepsAndClosesOnTheFourth()
	{
		StartGame();
		host.Run("click SetLanguage 0");
		GameLogicScript logic = Logic();
		Transform tutorial = logic.UITutPanel.transform;
		Assert.True(tutorial.Find("ImageT1").gameObject.activeInHierarchy);
		Assert.Equal("NEXT", tutorial.Find("Button").Find("Text").GetComponent<Text>().text);
		host.Run("click TutorialUpdate");
		Assert.StartsWith("If the adjacent tiles", PanelText(logic.UITutPanel, "tutText"));
		Assert.True(tutorial.Find("ImageT2").gameObject.activeInHierarchy);
		Assert.False(tutorial.Find("ImageT1").gameObject.activeInHierarchy);
		host.Run("click TutorialUpdate");
		Assert.StartsWith("Collect in any heap 101", PanelText(logic.UITutPanel, "tutText"));
		Assert.True(tutorial.Find("ImageT3").gameObject.activeInHierarchy);
		Assert.Equal("PLAY", tutorial.Find("Button").Find("Text").GetComponent<Text>().text);
		host.Run("click TutorialUpdate");
		Assert.False(logic.UITutPanel.activeInHierarchy);
		host.Run("click StartTutorial");
		Assert.True(logic.UITutPanel.activeInHierarchy);
		Assert.Equal("You just need to tap on the tiles", PanelText(logic.UITutPanel, "tutText"));
		Assert.Equal(0, Saved("firstTime"));
	}

	[Fact]
	public void TapCollectsTheSameColouredNeighboursIntoOneHeap()
	{
		StartPlaying();
		SetBoard("1123", "1231", "2312", "3123");
		// Heap 2 + 3 + 4 = 9. (0,1) is right of the heap, so row 0 slides left and a score-1 tile
		// enters at (0,3); (1,0) is below, so column 0 slides up and one enters at (3,0).
		Tile(0, 0).SetScore(2);
		Tile(0, 1).SetScore(3);
		Tile(1, 0).SetScore(4);
		host.Run("tap 0 0");
		Assert.Equal(5, Tile(0, 0).GetState());
		Assert.Equal(9, Tile(0, 0).GetScore());
		Assert.Equal("9", Shown("ScoreCounter"));
		Assert.Equal(2, Tile(0, 1).GetState());
		Assert.Equal(1, Tile(0, 3).GetScore());
		Assert.Equal(2, Tile(1, 0).GetState());
		Assert.Equal(1, Tile(3, 0).GetScore());
		Assert.Contains("sound: ClickSound", output.ToString());
		Assert.Equal(9, Saved("BestScore"));
	}

	[Fact]
	public void HoldHighlightsWhatATapWouldCollectAndTheReleaseMergesNothing()
	{
		StartPlaying();
		SetBoard("1312", "3321", "1212", "2121");
		// After clearing, the held screen is the first printed and the settled one the second.
		output.GetStringBuilder().Clear();
		host.Run("hold 1 1");
		string[] screens = output.ToString().Split("== Game ==", StringSplitOptions.RemoveEmptyEntries);
		string[] held = screens[0].Split('\n', StringSplitOptions.RemoveEmptyEntries);
		// Host prints * for the highlight colour: (1,1) and its state 3 neighbours (0,1) and
		// (1,0).
		Assert.Equal("P1    *1    P1    Y1", held[0]);
		Assert.Equal("*1    *1    Y1    P1", held[1]);
		Assert.DoesNotContain("*", screens[1]);
		Assert.Equal(3, Tile(1, 1).GetState());
		Assert.Equal("0", Shown("ScoreCounter"));
	}

	[Theory]
	[InlineData(99, "202", false)]
	[InlineData(100, "101", true)]
	public void AHeapOfExactlyTheTargetRaisesItAndOnePastItEndsTheGame(int score, string target, bool over)
	{
		StartPlaying();
		// 99 + 2 = 101 equals the target of 101; 100 + 2 = 102 passes it.
		TapHeap(score);
		Assert.Equal(score + 2, Tile(0, 0).GetScore());
		Assert.Equal(target, Shown("targetHeapCounter"));
		Assert.Equal(over, Logic().UIGameOverPanel.activeInHierarchy);
	}

	[Fact]
	public void NoMoveLeftEndsTheGameAndTheNextStartBuildsANewBoard()
	{
		StartPlaying();
		SetBoard("1123", "1231", "2312", "3123");
		for (int row = 0; row < 4; row++) {
			for (int column = 0; column < 4; column++)
				Tile(row, column).SetScore(3);
		}
		host.Run("click SaveGameSuspend");
		// Tap runs only its two touch frames, without settling, so the board set next, which has
		// no two equal neighbours, is in place for the following frames.
		host.Tap(0, 0);
		SetBoard("1212", "2121", "1212", "2121");
		Tile(0, 0).SetScore(9);
		host.Settle();
		GameObject panel = Logic().UIGameOverPanel;
		Assert.True(panel.activeInHierarchy);
		Assert.Equal("SCORE 9", PanelText(panel, "curScoreText"));
		Assert.Equal("HEAP 9", PanelText(panel, "curHeapText"));
		Assert.Equal(1, Saved("GamePlayed"));
		StartGame();
		Assert.Equal("0", Shown("ScoreCounter"));
		for (int row = 0; row < 4; row++) {
			for (int column = 0; column < 4; column++)
				Assert.Equal(1, Tile(row, column).GetScore());
		}
	}

	[Fact]
	public void ANewStartResumesTheSuspendedGame()
	{
		StartPlaying();
		TapHeap(99);
		string board = Board();
		StartGame();
		Assert.Equal(board, Board());
		Assert.Equal("101", Shown("ScoreCounter"));
		Assert.Equal("202", Shown("targetHeapCounter"));
	}

	[Fact]
	public void RestartBeginsANewSavedGame()
	{
		StartPlaying();
		TapHeap(99);
		host.Run("click Restart");
		Assert.Equal("0", Shown("ScoreCounter"));
		Assert.Equal("101", Shown("targetHeapCounter"));
		Assert.True(HasMove());
		int state = Tile(3, 3).GetState();
		Assert.Equal(0, Saved("susGameScore"));
		Assert.Equal(101, Saved("susGameTargetHeap"));
		// These are read back from the file, so the restart saved its new game; tile keys end in
		// row and column digits.
		Assert.Equal(state, Saved("CubeState33"));
	}

	[Fact]
	public void BackOpensTheExitPanelOrClosesTheOpenPanels()
	{
		StartPlaying();
		GameLogicScript logic = Logic();
		host.Run("back");
		Assert.True(logic.UIExitPanel.activeInHierarchy);
		host.Run("back");
		Assert.False(logic.UIExitPanel.activeInHierarchy);
		host.Run("open UIRestartPanel");
		host.Run("back");
		Assert.False(logic.UIRestartPanel.activeInHierarchy);
		host.Run("open UISettingsPanel");
		host.Run("open UILangPanel");
		// With the language panel over settings, back leaves settings open; after it is closed,
		// back closes settings without opening the exit panel.
		host.Run("back");
		Assert.True(logic.UISettingsPanel.activeInHierarchy);
		host.Run("close UILangPanel");
		host.Run("back");
		Assert.False(logic.UISettingsPanel.activeInHierarchy);
		Assert.False(logic.UIExitPanel.activeInHierarchy);
	}

	[Fact]
	public void MusicOffMutesBothSoundsAndStaysOffAtTheNextStart()
	{
		StartPlaying();
		host.Run("click TurnMusic 0");
		Assert.True(Logic().ClickSound.GetComponent<AudioSource>().mute);
		Assert.True(Logic().ButtonSound.GetComponent<AudioSource>().mute);
		StartGame();
		// Find skips inactive objects, so null means the on button is hidden.
		Assert.Null(GameObject.Find("MusicOnButton"));
		Assert.NotNull(GameObject.Find("MusicOffButton"));
		Assert.True(Logic().ClickSound.GetComponent<AudioSource>().mute);
	}

	// The tapped tile and the listed neighbours share a colour on a board where no other
	// neighbours do; the heap holds one plus the number of neighbours collected.
	[Theory]
	[InlineData(0, 0, "0 1,1 0", 3)]
	[InlineData(3, 3, "2 3,3 2", 3)]
	[InlineData(0, 2, "0 1", 2)]
	[InlineData(2, 3, "3 3,2 2", 3)]
	[InlineData(1, 1, "0 1,1 2,2 1,1 0", 5)]
	[InlineData(1, 1, "0 1,2 1", 3)]
	[InlineData(2, 2, "2 3,3 2", 3)]
	[InlineData(1, 2, "", 0)]
	public void TapCollectsOnlyTheSameColouredNeighboursOnTheBoard(int row, int column, string neighbours, int heap)
	{
		StartPlaying();
		SetBoard("1212", "2121", "1212", "2121");
		Tile(row, column).SetState(3);
		foreach (string cell in neighbours.Split(',', StringSplitOptions.RemoveEmptyEntries))
			Tile(cell[0] - '0', cell[2] - '0').SetState(3);
		host.Run("tap " + row + " " + column);
		// A lone tile keeps state 3 and score 1 and scores nothing; a heap turns state 5, scoring
		// its tile count since every score is 1.
		Assert.Equal(heap == 0 ? 3 : 5, Tile(row, column).GetState());
		Assert.Equal(Math.Max(heap, 1), Tile(row, column).GetScore());
		Assert.Equal(heap.ToString(), Shown("ScoreCounter"));
	}

	// Tiles are scored 1 to 16 by their cell; a collected tile is replaced by the tiles behind it,
	// which slide into place, and a new tile of score 1 comes in at the edge.
	[Theory]
	[InlineData(2, 1, 1, 1, "1 1 3 4 5 2 7 8 9 16 11 12 13 14 15 16")]
	[InlineData(1, 2, 2, 2, "1 2 3 4 5 6 18 8 9 10 15 12 13 14 1 16")]
	[InlineData(2, 2, 2, 1, "1 2 3 4 5 6 7 8 1 9 21 12 13 14 15 16")]
	[InlineData(1, 1, 1, 2, "1 2 3 4 5 13 8 1 9 10 11 12 13 14 15 16")]
	public void CollectedTilesAreFilledFromTheirSide(int row, int column, int neighbourRow, int neighbourColumn, string scores)
	{
		StartPlaying();
		SetBoard("1212", "2121", "1212", "2121");
		for (int cell = 0; cell < 16; cell++)
			Tile(cell / 4, cell % 4).SetScore(cell + 1);
		Tile(row, column).SetState(3);
		Tile(neighbourRow, neighbourColumn).SetState(3);
		host.Run("tap " + row + " " + column);
		// First case: heap 10 + 6 = 16 stays at (2,1); (1,1) lies above, so the 2 from (0,1)
		// slides down and a 1 enters at (0,1).
		Assert.Equal(scores, string.Join(" ", Enumerable.Range(0, 16).Select(cell => Tile(cell / 4, cell % 4).GetScore())));
		for (int cell = 0; cell < 16; cell++) {
			gameCubesScript tile = Tile(cell / 4, cell % 4);
			Assert.Equal(new Vector2(cell / 4, cell % 4), tile.GetMatrixPos());
			// Same mapping as Host.Touch: cell 6 (row 1, column 2) sits at x 0.55, y 5.4.
			Assert.Equal(cell % 4 * 1.1f - 1.65f, tile.transform.position.x, 3);
			Assert.Equal(6.5f - cell / 4 * 1.1f, tile.transform.position.y, 3);
			Assert.Equal(1f, tile.transform.localScale.x);
		}
	}
}
