/*
 * Runs a 4 by 4 tile-collecting puzzle in Unity, keeping the board as a grid of prefab instances
 * whose state and score live on a gameCubesScript component. Start restores a suspended game or
 * starts a new one from PlayerPrefs. Update turns a short tap into a move through CheckOutProgress
 * and MoveProgress, and a long press into a highlight preview. A successful move sets needsToCheck
 * and a 0.3 s countdown, so Checker judges the board on a later frame and either saves it through
 * SaveGameSuspend or shows the game-over panel. Ad calls are all guarded by usingADS.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Heyzap;

public class GameLogicScript : MonoBehaviour
{
	/// <summary>
	/// Board size. gameField is sized from these values when the instance is created, so changing
	/// them afterwards does not resize the grid.
	/// </summary>
	public static int fieldRows=4;
	public static int fieldCols=4;
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound. Start and Restart therefore draw
	/// states 1 to 3, while MoveProgress draws 1 to 4 for refilled tiles.
	/// </summary>
	public static int maxStates=4;

	private int language;
	private int isMusicOn;
	private int score;
	private int bestScore;
	/// <summary>
	/// Largest heap ever recorded, saved under "MaxHeap". Checker raises it only when the game is
	/// not lost by overshooting targetHeap.
	/// </summary>
	private int maxHeap;
	/// <summary>
	/// Next goal score for a single tile. It starts at 101 and grows by 101 each time some tile's
	/// score equals it exactly.
	/// </summary>
	private int targetHeap;
	/// <summary>
	/// Largest tile score seen in the current game. Checker only ever raises it, and Restart resets
	/// it to 1.
	/// </summary>
	private int heap;
	private int gamePlayed;

	public GameObject gameCubePrefab;

	public GameObject UILangPanel;
	public GameObject UISettingsPanel;
	public GameObject UITutPanel;
	public GameObject TaskPanel;
	public GameObject UIExitPanel;
	public GameObject UIRestartPanel;
	public GameObject UIGameOverPanel;

	public GameObject ClickSound;
	public GameObject ButtonSound;

	/// <summary>
	/// Input is handled only while this is below zero. Update counts it down each frame, and a move
	/// sets it to 0.3 s.
	/// </summary>
	private float 	countdown;
	/// <summary>
	/// Retry delay for the cross-promo interstitial. It starts at 0, so the first attempt happens
	/// on the first frame it is allowed.
	/// </summary>
	private float 	timer;
	/// <summary>
	/// 1 until the tutorial is finished. It is read with a default of 1, so a fresh install shows
	/// the language panel.
	/// </summary>
	private	int		firstTime;
	/// <summary>
	/// Index of the next tutorial page to show. TutorialUpdate shows that page and then increments
	/// it.
	/// </summary>
	private	int		tutorialStep;

	private bool 	isPlaying;
	private bool 	needsToCheck;

	/// <summary>
	/// 1 means the last game ended, so Start begins a new board. 0 means a suspended board is
	/// restored from saved keys.
	/// </summary>
	private int 	GameOverAndExit;

	/// <summary>
	/// Indexed [row, col], with row 0 at the top of the screen. MoveProgress swaps the references
	/// between slots as tiles shift.
	/// </summary>
	public GameObject[,] gameField=new GameObject[fieldRows,fieldCols];
		
	private bool	activeBanner;

	/// <summary>
	/// Seconds the single touch has been held. Once it passes 0.25 s the press becomes a preview
	/// and not a tap.
	/// </summary>
	private	float		holdCount;
	private	bool		holdState;

	/// <summary>
	/// Tapped tile of the highlighted group. hlElements holds its same-state neighbours, so both
	/// can be unhighlighted on release.
	/// </summary>
	private int			hlrow;
	private int			hlcol;
	
	/// <summary>
	/// Launch counter stored under "sessionStarts". It stops increasing at 3, and from that launch
	/// on a cross-promo becomes pending.
	/// </summary>
	private int 		sessionStart;

	/// <summary>
	/// True means no cross-promo is waiting to be shown. Start clears it only once sessionStart has
	/// reached 3.
	/// </summary>
	private bool shownCrossPromo;


	private HZBannerShowOptions showOptionsBanner;

	private bool 		usingADS;
	private bool 		needsToShowADS;
	/// <summary>
	/// Seconds the game-over Restart button stays disabled before ShowADS runs. It is reset to 1
	/// after each use.
	/// </summary>
	private float 		timerToShowADS;

	/// <summary>
	/// Counts ShowADS calls. On the fifth call it wraps to 0 and a video is chosen instead of an
	/// interstitial.
	/// </summary>
	private int restartCounter;
	/// <summary>
	/// Vector2 entries hold (row, col) in x and y, matching the lists built by CheckOutProgress.
	/// </summary>
	private	List<Vector2> hlElements=new List<Vector2>();

	/// <summary>
	/// UI strings filled by SetLocalisation. They stay empty for a language index other than 0, 1
	/// or 2.
	/// </summary>
	private string loc_score 			= String.Empty;
	private string loc_tutTitle 		= String.Empty;
	private string loc_tutorial1 		= String.Empty;
	private string loc_tutorial2 		= String.Empty;
	private string loc_tutorial3 		= String.Empty;
	private string loc_tipTut1 			= String.Empty;
	private string loc_tipTut2 			= String.Empty;
	private string loc_next 			= String.Empty;
	private string loc_play 			= String.Empty;
	private string loc_gameOver 		= String.Empty;
	private string loc_bestScore 		= String.Empty;
	private string loc_maxHeap 			= String.Empty;
	private string loc_restart 			= String.Empty;
	private string loc_collect 			= String.Empty;
	private string loc_heap 			= String.Empty;
	private string loc_exit 			= String.Empty;
	private string loc_yes 				= String.Empty;
	private string loc_no 				= String.Empty;
	private string loc_chooseLang 		= String.Empty;
	private string loc_back 			= String.Empty;


	// Instantiate field and variable for 1-st session
	void Awake()
	{
		// Awake runs before Start, so this value decides whether Start's ad setup block runs at
		// all.
		usingADS = false;

		firstTime=PlayerPrefs.GetInt("firstTime",1);
		isPlaying=false;
		isMusicOn=PlayerPrefs.GetInt("Opt_music",1);

	}

	void Start()
	{

		if (usingADS) {
			// Start advertising (not video)
			timerToShowADS = 1f;
			needsToShowADS = false;

			shownCrossPromo = true;
			// Automatic fetching is turned off, which is why the interstitial and video fetches
			// below are made explicitly.
			HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
			HZInterstitialAd.ChartboostFetchForLocation ("heapSessionStart");

			// Cache video ad
			HZVideoAd.Fetch();

			HZInterstitialAd.Fetch();

			showOptionsBanner = new HZBannerShowOptions ();
			showOptionsBanner.Position = "bottom";
			HZBannerAd.ShowWithOptions (showOptionsBanner);
			activeBanner = true;

		}

		restartCounter = 0;
		// With no saved key the default is 0, so a fresh install takes the resume branch. All its
		// defaults match a new game: score 0, heap 1, target 101.
		GameOverAndExit=PlayerPrefs.GetInt("GameOverAndExit",0);

		sessionStart=PlayerPrefs.GetInt("sessionStarts",1);

		// if game is fully over or first start instantiate field and variables to default states
		if (GameOverAndExit==1) {
			score = 0;
			heap = 1;
			targetHeap = 101;
		}
		// if game is suspended load value from saves
		else {
			score = PlayerPrefs.GetInt ("susGameScore", 0);
			heap = PlayerPrefs.GetInt ("susGameHeap", 1);
			targetHeap = PlayerPrefs.GetInt ("susGameTargetHeap", 101);
		}

		// Load statistic
		bestScore=PlayerPrefs.GetInt("BestScore",0);
		maxHeap=PlayerPrefs.GetInt("MaxHeap",1);
		gamePlayed=PlayerPrefs.GetInt("GamePlayed",0);
		
		// Set squares in game field
		for (int i = 0; i < fieldRows; ++i) {
			for (int j = 0; j < fieldCols; ++j) {
					// Columns are spaced 1.1 apart, from x = -1.65 at col 0 to 1.65 at col 3,
					// centring the grid. Rows run downward from y = 6.5 at row 0 to 3.2 at row 3.
					gameField [i, j] = (GameObject)Instantiate (gameCubePrefab, new Vector3 (j * 1.1f - 1.65f, -i * 1.1f + 6.5f, 0), Quaternion.identity);
					// The component stores its own grid position, which CheckOutProgress and
					// Checker read back when scanning or after a raycast hit.
					gameField [i, j].GetComponent<gameCubesScript> ().SetMatrixPos(i,j);
					// If game is suspended - set squares states from saves
					if (GameOverAndExit==0) {
						// Keys concatenate the row and col digits, for example "CubeState23" for
						// row 2, col 3. They stay unique only while both dimensions are below 10.
						// A missing state key falls back to a random state from 1 to 3.
						gameField [i, j].GetComponent<gameCubesScript> ().SetState (PlayerPrefs.GetInt ("CubeState"+i.ToString()+j.ToString(), UnityEngine.Random.Range (1, maxStates)));
						gameField [i, j].GetComponent<gameCubesScript> ().SetScore (PlayerPrefs.GetInt ("CubeScore"+i.ToString()+j.ToString(),1));
					}
			}
		}

		// Check on finish progress
		bool hasProgress=false;
		// The scan stops calling CheckOutProgress once one move is found. onlyCheck is true and
		// highlighted is false, so nothing on the board changes.
		for (int i = 0; i < fieldRows; ++i) {
			
			for (int j = 0; j < fieldCols; ++j) {
				if (hasProgress==false) {
					gameCubesScript cgs = gameField[i,j].GetComponent<gameCubesScript>();
					hasProgress=CheckOutProgress((int)cgs.GetMatrixPos().x,(int)cgs.GetMatrixPos().y,true,false);
				}
			}
		}

		// If haven't more moves - restart game
		if (hasProgress==false) {			
			// Restart rerolls the board until a move exists and also saves it, so a restored board
			// with no moves is replaced.
			Restart();
		}

		// Variables and panels init
		countdown = 0;
		timer = 0;
		tutorialStep = 0;
		needsToCheck = false;
		holdCount = 0;
		holdState = false;
		hlcol = 0;
		hlrow = 0;
		hlElements.Clear ();

		// Check audio on/off
		if (isMusicOn==1) {
			GameObject.Find("MusicOnButton").SetActive(true);
			GameObject.Find("MusicOffButton").SetActive(false);
		} else {
			GameObject.Find("MusicOnButton").SetActive(false);
			GameObject.Find("MusicOffButton").SetActive(true);
		}

		if (isMusicOn == 1) {
			ClickSound.GetComponent<AudioSource>().mute = false;
			ButtonSound.GetComponent<AudioSource>().mute = false;
		} else {
			ClickSound.GetComponent<AudioSource>().mute = true;
			ButtonSound.GetComponent<AudioSource>().mute = true;
		}

		// Setup Localization
		language=PlayerPrefs.GetInt("Language",0);
		SetLocalisation();

		// First start - show language panel
		if (firstTime==1 && !UILangPanel.activeInHierarchy)
			UILangPanel.SetActive(true);

		// sessionStart goes from 1 to 2 on the first launch and from 2 to 3 on the second. From
		// the third launch it stays at 3, and the cross-promo is armed.
		if (sessionStart < 3) {
			sessionStart++;
			PlayerPrefs.SetInt ("sessionStarts", sessionStart);
			PlayerPrefs.Save ();
		} else {
			shownCrossPromo = false;
		}

	}

	//Check back button on Android
	void Update()
	{
		// timer is 0 after Start, so the first frame makes it negative and an attempt is made at
		// once.
		if (!shownCrossPromo&&usingADS&&timer>=0.0f)
			timer-=Time.deltaTime;
		
		if (!shownCrossPromo&&usingADS&&timer<0.0f)  {
			if (HZInterstitialAd.ChartboostIsAvailableForLocation ("heapSessionStart")) {
				HZInterstitialAd.ChartboostShowForLocation ("heapSessionStart");
				shownCrossPromo=true;
			} else 
				HZInterstitialAd.ChartboostFetchForLocation ("heapSessionStart");
			// After showing or fetching, the next check waits 1 s.
			timer=1.0f;
		}
		// countdown stops being decremented once negative, so it settles just below zero until a
		// move sets it again.
		if (countdown>=0)
			countdown-=Time.deltaTime;

		// On back button show exit panel OR close subpanels
		if (Input.GetKeyUp (KeyCode.Escape)) {

			// If fullscreen interstitial has ads - show, else - continue
			if (HeyzapAds.OnBackPressed ())
				return;
			// isPlaying still holds last frame's value here, because it is recomputed further
			// down.
			if (isPlaying) 
				UIExitPanel.SetActive(true);
			else {
				if (UIExitPanel.activeInHierarchy)  	UIExitPanel.SetActive(false);
				if (UIRestartPanel.activeInHierarchy)	UIRestartPanel.SetActive(false);
				if (UISettingsPanel.activeInHierarchy) {
					// Settings stays open while the language panel is shown over it, so Escape
					// does not close the settings underneath.
					if (!UILangPanel.activeInHierarchy)	
						UISettingsPanel.SetActive(false);
				}
			}
		}

		// Checking taps on gamefield

		if (countdown<0&&isPlaying) {
			
				// Runs on the first input frame after a move's 0.3 s countdown, so the board is
				// judged after the move and not within the tap's frame.
				if (needsToCheck) {
					Checker();
					needsToCheck=false;
				}
				// Only a single touch is handled. Zero or several touches fall through to the
				// release branch below.
				if (Input.touchCount==1) {
					// Highlighted tiles is active - wait release
					if (holdState) {
						// Releasing after a hold only clears the preview. No move is made.
						if (Input.GetTouch(0).phase==TouchPhase.Ended) {
							gameField[hlrow,hlcol].GetComponent<gameCubesScript>().HighlightedOff();
							for (int x=0;x<hlElements.Count;x++) {
								  gameField[(int)hlElements[x].x,(int)hlElements[x].y].GetComponent<gameCubesScript>().HighlightedOff();
								}
							hlcol=0;
							hlrow=0;
							hlElements.Clear();
							holdState=false;
							holdCount=0f;
						}
					}
						else {
					// Count holding - if >0.25sec - hightlighted tiles for checking
						holdCount+=Time.deltaTime;
						if (holdCount > 0.25f	&& holdState==false) {
							holdState=true;
							// Physics raycast up to 100 units from the touch point. Only colliders
							// tagged "Player" count as tiles.
							Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
							RaycastHit hit;			    	
							if (Physics.Raycast(ray, out hit,100)) {
					    			if(hit.collider.gameObject.tag == "Player") {
									   gameCubesScript cgs = hit.transform.gameObject.GetComponent<gameCubesScript>();
									   // onlyCheck true and highlighted true: no tiles change, and
									   // the tapped tile plus its matching neighbours are lit and
									   // stored in hlrow, hlcol and hlElements.
									   CheckOutProgress((int)cgs.GetMatrixPos().x,(int)cgs.GetMatrixPos().y,true,true);     	
							 		}
						    }
					} else {
					// Check tap on gamefield
								if (Input.GetTouch(0).phase==TouchPhase.Ended && holdState==false) {
									Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
									RaycastHit hit;			    	
									if (Physics.Raycast(ray, out hit,100)) {
										if(hit.collider.gameObject.tag == "Player") {
											gameCubesScript cgs = hit.transform.gameObject.GetComponent<gameCubesScript>();
											// onlyCheck false makes CheckOutProgress call
											// MoveProgress, which changes the score and the grid
											// before the checks below.
											bool hasProgress=CheckOutProgress((int)cgs.GetMatrixPos().x,(int)cgs.GetMatrixPos().y,false,false);
											if (hasProgress) {
												// The best score is saved immediately on each
												// scoring move, not only at game over.
												if (score>bestScore) {
													bestScore=score;
													PlayerPrefs.SetInt("BestScore",score);
													PlayerPrefs.Save ();
												}
												needsToCheck=true;
												countdown=0.3f;
											}
										}
									}
									// Reset after every ended tap, whether or not a tile was hit,
									// so the next touch starts timing from zero.
									holdCount=0;
								}
						}
					}
				} else
				// Release on parallel touch
					if (holdState) {
					gameField[hlrow,hlcol].GetComponent<gameCubesScript>().HighlightedOff();
					for (int x=0;x<hlElements.Count;x++) {
							gameField[(int)hlElements[x].x,(int)hlElements[x].y].GetComponent<gameCubesScript>().HighlightedOff();
						}
					hlcol=0;
					hlrow=0;
					hlElements.Clear();
					holdState=false;
					holdCount=0f;
				}
			}

		// Block control if panels actives
		if (UITutPanel.activeInHierarchy || UILangPanel.activeInHierarchy || UIGameOverPanel.activeInHierarchy || UIExitPanel.activeInHierarchy || UIRestartPanel.activeInHierarchy || UISettingsPanel.activeInHierarchy) {
			// Any open panel stops tile input on the next frame and hides the banner while ads are
			// used.
			isPlaying=false;
			if (usingADS&&activeBanner) {
				activeBanner=false;
				HZBannerAd.Hide();
			}
		} else
		{
			isPlaying=true;
			if (usingADS&&!activeBanner) {
				activeBanner=true;
				HZBannerAd.ShowWithOptions (showOptionsBanner);
			}
		}

		// Display counters
		GameObject.Find("ScoreCounter").GetComponent<Text>().text=score.ToString();
		UIGameOverPanel.transform.Find("bestScoreCounter").GetComponent<Text>().text=bestScore.ToString();
		UISettingsPanel.transform.Find("bestScoreCounter").GetComponent<Text>().text=bestScore.ToString();
		GameObject.Find("targetHeapCounter").GetComponent<Text>().text=targetHeap.ToString();
		UIGameOverPanel.transform.Find("maxHeapCounter").GetComponent<Text>().text=maxHeap.ToString();
		UISettingsPanel.transform.Find("maxHeapCounter").GetComponent<Text>().text=maxHeap.ToString();
		// Game over panel
		if (UIGameOverPanel.activeInHierarchy) {
			// The game-over panel shows the score and the largest heap of the game that just
			// ended.
			UIGameOverPanel.transform.Find("curScoreText").GetComponent<Text>().text=loc_score+" "+score.ToString();
			UIGameOverPanel.transform.Find("curHeapText").GetComponent<Text>().text=loc_heap+" "+heap.ToString();
		}
	
		// Change Restart button after 1sec when panel opne
			if (usingADS) {
				// When Checker flags a game over, the Restart button stays disabled while
				// timerToShowADS counts down from 1 s. It is then re-enabled and ShowADS runs
				// once.
				if (needsToShowADS&&timerToShowADS>=0.0f) {
					timerToShowADS-=Time.deltaTime;
					if (UIGameOverPanel.transform.Find ("Button").GetComponent<Button> ().interactable)
						UIGameOverPanel.transform.Find ("Button").GetComponent<Button> ().interactable = false;
				}
			
				if (needsToShowADS&&timerToShowADS<0.0f) {
					needsToShowADS=false;
					timerToShowADS=1.0f;
					UIGameOverPanel.transform.Find ("Button").GetComponent<Button> ().interactable = true;
					ShowADS ();
				}
			}

	}

	// Check available moves
	bool CheckOutProgress(int row, int col, bool onlyCheck, bool highlighted)
	{
		// Directions are tried in the order up, right, down, left. The first matching neighbour
		// seeds elem, and the remaining directions are compared with it. Since every seed has the
		// tapped tile's state, elem ends up holding every orthogonal neighbour with that state.
		// Example: tapped (1,1) has state 2, with up 3, right 2, down 2 and left 1. Up fails,
		// right seeds, and down matches, giving [(1,2), (2,1)] and a result of true.
		bool isProgress=false;
		List<Vector2> elem=new List<Vector2>();

			if (isProgress==false && row-1>-1 && gameField[row,col].GetComponent<gameCubesScript>().GetState()==gameField[row-1,col].GetComponent<gameCubesScript>().GetState()) {
				elem.Add(new Vector2(row-1,col));
				if (col+1<fieldCols   && gameField[row-1,col].GetComponent<gameCubesScript>().GetState()==gameField[row,col+1].GetComponent<gameCubesScript>().GetState()) 
					elem.Add(new Vector2(row,col+1));
				if (row+1<fieldRows && gameField[row-1,col].GetComponent<gameCubesScript>().GetState()==gameField[row+1,col].GetComponent<gameCubesScript>().GetState()) 
					elem.Add(new Vector2(row+1,col));	
				if (col-1>-1  	 && gameField[row-1,col].GetComponent<gameCubesScript>().GetState()==gameField[row,col-1].GetComponent<gameCubesScript>().GetState()) 
					elem.Add(new Vector2(row,col-1));
				if (elem.Count!=0)
					isProgress=true;
					else
					elem.Clear();
			}
			if (isProgress==false && col+1<fieldCols && gameField[row,col].GetComponent<gameCubesScript>().GetState()==gameField[row,col+1].GetComponent<gameCubesScript>().GetState()) {
				elem.Add(new Vector2(row,col+1));
				if (row+1<fieldRows   && gameField[row,col+1].GetComponent<gameCubesScript>().GetState()==gameField[row+1,col].GetComponent<gameCubesScript>().GetState()) 
					elem.Add(new Vector2(row+1,col));
				if (col-1>-1 && gameField[row,col+1].GetComponent<gameCubesScript>().GetState()==gameField[row,col-1].GetComponent<gameCubesScript>().GetState()) 
					elem.Add(new Vector2(row,col-1));
				if (elem.Count!=0)
					isProgress=true;
					else
					elem.Clear();
			}
			if (isProgress==false && row+1<fieldRows && gameField[row,col].GetComponent<gameCubesScript>().GetState()==gameField[row+1,col].GetComponent<gameCubesScript>().GetState()) {
				elem.Add(new Vector2(row+1,col));
				if (col-1>-1   && gameField[row+1,col].GetComponent<gameCubesScript>().GetState()==gameField[row,col-1].GetComponent<gameCubesScript>().GetState()) 
					elem.Add(new Vector2(row,col-1));
				if (elem.Count!=0)
					isProgress=true;
					else
					elem.Clear();
			}
			// Last direction. It is reached only if no other neighbour matched, so left is the
			// only candidate.
			if (isProgress==false && col-1>-1 && gameField[row,col].GetComponent<gameCubesScript>().GetState()==gameField[row,col-1].GetComponent<gameCubesScript>().GetState()) {
				elem.Add(new Vector2(row,col-1));
				if (elem.Count!=0)
					isProgress=true;
					else
					elem.Clear();
			}

		// Moving
		if (isProgress && onlyCheck==false) {
			// The click sound plays before the grid is changed.
			ClickSound.GetComponent<AudioSource>().Play();
			MoveProgress(row,col,elem);
		}

		// highlighted
		if (isProgress && highlighted) {
			hlcol=col;
			hlrow=row;
			// The highlight list shares this method's local list. Update clears it on release by
			// unlighting each entry, then emptying it.
			hlElements=elem;
			gameField[row,col].GetComponent<gameCubesScript>().HighlightedOn();
			for (int x=0;x<elem.Count;x++) {
				gameField[(int)elem[x].x,(int)elem[x].y].GetComponent<gameCubesScript>().HighlightedOn();
			}
		}
		// True when at least one same-state neighbour exists, whichever flags were passed.
		return isProgress;
	}

	/// <summary>
	/// Merges the listed neighbours into the tapped tile and refills each removed slot from the
	/// board edge beyond it. The tapped tile gets state 5 and gains each neighbour's score. The
	/// total score gains the tapped tile's old score plus every neighbour's score. Example: a
	/// tapped score of 1 with neighbours of 1 and 3 becomes a tile of 5 and adds 5 to the total.
	/// </summary>
	void MoveProgress(int row, int col, List<Vector2> elem)
	{		
		gameCubesScript cgs = gameField[row,col].GetComponent<gameCubesScript>(); // Get point of touch
		cgs.SetState(5); // Change state
		score+=cgs.GetScore(); // Increase overall score
		cgs.ScalingAnimation(0.2f,true); // Scaling animation

		// For elements that will be collected
		for  (int i=0;i<elem.Count;i++) {
			cgs.IncScore(gameField[(int)elem[i].x,(int)elem[i].y].GetComponent<gameCubesScript>().GetScore()); // Increase score tile
			score+=gameField[(int)elem[i].x,(int)elem[i].y].GetComponent<gameCubesScript>().GetScore(); // Increase overall score
			gameField[(int)elem[i].x,(int)elem[i].y].GetComponent<gameCubesScript>().ScalingAnimation(0.2f,false); // Change tile animation

			// Neighbour above: the tiles above it slide down one row. Its GameObject is reused as
			// a fresh tile with score 1 in row 0. Each shift touches only tiles beyond the removed
			// neighbour, so the tapped tile and the other neighbours keep their coordinates for
			// later iterations.
			if ((int)elem[i].x < row) {
				GameObject temp=gameField[(int)elem[i].x,(int)elem[i].y]; // Save point of collecting tile

				// Shifting by field
				for (int j=(int)elem[i].x-1;j>-1;j--) {
					gameField[j,(int)elem[i].y].GetComponent<gameCubesScript>().SetMatrixPos(j+1,col);
					// The animation target is read from slot j+1 before that slot is overwritten
					// on the next line.
					gameField[j,(int)elem[i].y].GetComponent<gameCubesScript>().ShiftingAnimation(0.5f,gameField[j+1,(int)elem[i].y].transform.position);
					gameField[j+1,(int)elem[i].y]=gameField[j,(int)elem[i].y];
				}

				// Spawn new tile
				temp.GetComponent<gameCubesScript>().SetMatrixPos(0,col);
				// Refills draw states 1 to maxStates, since the int upper bound is exclusive.
				temp.GetComponent<gameCubesScript>().SetState(UnityEngine.Random.Range(1,maxStates+1));
				temp.GetComponent<gameCubesScript>().SetScore(1);
				temp.transform.position=gameField[0,(int)elem[i].y].transform.position;
				temp.GetComponent<gameCubesScript>().ScalingAnimation(0.2f,true);
				gameField[0,(int)elem[i].y]=temp;
			}
			// Neighbour below: the tiles below slide up one row, and the reused tile is placed in
			// the bottom row.
			if ((int)elem[i].x > row) {
				GameObject temp=gameField[(int)elem[i].x,(int)elem[i].y]; // Save point of collecting tile

				// Shifting by field
				for (int j=(int)elem[i].x+1;j<fieldRows;j++) {
					gameField[j,(int)elem[i].y].GetComponent<gameCubesScript>().SetMatrixPos(j-1,col);
					gameField[j,(int)elem[i].y].GetComponent<gameCubesScript>().ShiftingAnimation(0.5f,gameField[j-1,(int)elem[i].y].transform.position);
					gameField[j-1,(int)elem[i].y]=gameField[j,(int)elem[i].y];

				}

				// Spawn new tile
				temp.GetComponent<gameCubesScript>().SetMatrixPos(fieldRows-1,col);
				temp.GetComponent<gameCubesScript>().SetState(UnityEngine.Random.Range(1,maxStates+1));
				temp.GetComponent<gameCubesScript>().SetScore(1);
				temp.transform.position=gameField[fieldRows-1,(int)elem[i].y].transform.position;
				temp.GetComponent<gameCubesScript>().ScalingAnimation(0.2f,true);
				gameField[fieldRows-1,(int)elem[i].y]=temp;
			}
			// Neighbour to the left: the tiles to its left slide right, and the reused tile goes
			// to column 0 of the tapped tile's row.
			if ((int)elem[i].y < col) {
				GameObject temp=gameField[(int)elem[i].x,(int)elem[i].y]; // Save point of collecting tile
				// Shifting by field
				for (int j=(int)elem[i].y-1;j>-1;j--) {
					gameField[(int)elem[i].x,j].GetComponent<gameCubesScript>().SetMatrixPos(row,j+1);
					gameField[(int)elem[i].x,j].GetComponent<gameCubesScript>().ShiftingAnimation(0.5f,gameField[(int)elem[i].x,j+1].transform.position);
					gameField[(int)elem[i].x,j+1]=gameField[(int)elem[i].x,j];
				}
				// Spawn new tile
				temp.GetComponent<gameCubesScript>().SetMatrixPos(row,0);
				temp.GetComponent<gameCubesScript>().SetState(UnityEngine.Random.Range(1,maxStates+1));
				temp.GetComponent<gameCubesScript>().SetScore(1);
				temp.transform.position=gameField[(int)elem[i].x,0].transform.position;
				temp.GetComponent<gameCubesScript>().ScalingAnimation(0.2f,true);
				gameField[(int)elem[i].x,0]=temp;

			}
			// Neighbour to the right: the tiles to its right slide left, and the reused tile goes
			// to the last column.
			if ((int)elem[i].y > col) {
				GameObject temp=gameField[(int)elem[i].x,(int)elem[i].y]; // Save point of collecting tile
				// Shifting by field
				for (int j=(int)elem[i].y+1;j<fieldCols;j++) {
					gameField[(int)elem[i].x,j].GetComponent<gameCubesScript>().SetMatrixPos(row,j-1);
					gameField[(int)elem[i].x,j].GetComponent<gameCubesScript>().ShiftingAnimation(0.5f,gameField[(int)elem[i].x,j-1].transform.position);
					gameField[(int)elem[i].x,j-1]=gameField[(int)elem[i].x,j];
				}
				// Spawn new tile
				temp.GetComponent<gameCubesScript>().SetMatrixPos(row,fieldCols-1);
				temp.GetComponent<gameCubesScript>().SetState(UnityEngine.Random.Range(1,maxStates+1));
				temp.GetComponent<gameCubesScript>().SetScore(1);
				temp.transform.position=gameField[(int)elem[i].x,fieldCols-1].transform.position;
				temp.GetComponent<gameCubesScript>().ScalingAnimation(0.2f,true);
				gameField[(int)elem[i].x,fieldCols-1]=temp;
			}
		}
	}

	/// <summary>
	/// Judges the board after a move. It looks for a tile equal to targetHeap, raises heap to the
	/// largest tile score, and checks for any remaining move. The game goes on only if a move
	/// exists and heap is no greater than targetHeap after any raise. Example: with target 101, a
	/// tile reaching exactly 101 raises the target to 202 and play continues. A tile jumping from
	/// below 101 to 105 ends the game.
	/// </summary>
	void Checker()
	{
		bool isProgress=false;
		bool fullOver=true;

		bool isTargetHeap=false;
		
		// Check squares and find max heap
		for (int i = 0; i < fieldRows; ++i) {
			for (int j = 0; j < fieldCols; ++j) {
					if (gameField[i,j].GetComponent<gameCubesScript>().GetScore()==targetHeap)
						isTargetHeap=true;
					if (gameField[i,j].GetComponent<gameCubesScript>().GetScore()>heap) 
						heap=gameField[i,j].GetComponent<gameCubesScript>().GetScore();
					if (isProgress==false) {
						gameCubesScript cgs = gameField[i,j].GetComponent<gameCubesScript>();
						isProgress=CheckOutProgress((int)cgs.GetMatrixPos().x,(int)cgs.GetMatrixPos().y,true,false);
					}
			}
		}
		// Target heap - show score panel
		if (isTargetHeap) {
			// Widens the task panel over several frames. It runs alongside the checks below.
			StartCoroutine("ScalePanelUp");

			// The target is raised before the overshoot comparison, so a tile that hits the target
			// exactly is not counted as exceeding it.
			targetHeap+=101;
		}
		
		// If moves is avalible - Check fail condition
		if (isProgress) {
			if (heap>targetHeap)	fullOver=false;
			if (fullOver) {	
				if (heap>maxHeap) {
					maxHeap=heap;
					PlayerPrefs.SetInt("MaxHeap",heap);
					PlayerPrefs.Save();
				}
				// Each successful move saves the whole board, so quitting at any time can resume
				// from here.
				SaveGameSuspend();
			} else {
				StartCoroutine("UnFade");
				UIGameOverPanel.SetActive(true);

				if (usingADS){
				needsToShowADS = true;
				}

				// Marks the game as ended, so the next Start builds a new board instead of
				// restoring this one.
				PlayerPrefs.SetInt ("GameOverAndExit", 1); 
				// The counter stops increasing once it reaches 151.
				if (gamePlayed<=150)
					gamePlayed++;
				PlayerPrefs.SetInt ("GamePlayed", gamePlayed); 
				PlayerPrefs.Save ();
			}
		} else
		{	
			if (heap>targetHeap)	fullOver=false;
			// With no moves left, the max heap is still recorded unless the target was overshot.
			// The game ends either way.
			if (fullOver&&heap>maxHeap) {
				maxHeap=heap;
				PlayerPrefs.SetInt("MaxHeap",heap);
				PlayerPrefs.Save();
			}
			StartCoroutine("UnFade");
			UIGameOverPanel.SetActive(true);

			if (usingADS){
			needsToShowADS = true;
			}

			PlayerPrefs.SetInt ("GameOverAndExit", 1); 
			if (gamePlayed<=150)
				gamePlayed++;
			PlayerPrefs.SetInt ("GamePlayed", gamePlayed); 
			PlayerPrefs.Save ();
		}

	}
// Several functions that need to call from other scripts
///////////////////////////////////////////////////////

	// Set language
	public void SetLanguage(int lang)
	{
		// Index 0 selects English, 1 Russian and 2 French. Any other value keeps whatever strings
		// were set before.
		language=lang;
		PlayerPrefs.SetInt("Language",language);
		PlayerPrefs.Save ();
		SetLocalisation ();

		// On first start - show tutorial & start tutorial
		if (firstTime==1&&!UITutPanel.activeInHierarchy) {
			UITutPanel.SetActive(true);
			TutorialUpdate();
		}

	}

	// Setup localization
	void SetLocalisation()
	{
		// Each branch fills every loc_ field. The assignments after the branches then push them to
		// UI objects found by name, so those names must exist in the scene.
		if (language==0) {
			loc_score			="SCORE";
			loc_tutTitle		="TUTORIAL";
			loc_tutorial1		="You just need to tap on the tiles";
			loc_tutorial2		="If the adjacent tiles are the same color, then they will be collected in one heap of dark green. \n Tip: Hold the tile, to see which tiles will be collected";
			loc_tutorial3		="Collect in any heap 101. The game is over, if you have no moves or you missed the heap 101";
			loc_tipTut1			="*tap next to continue";
			loc_tipTut2			="*tap play to continue";
			loc_play			="PLAY";
			loc_next			="NEXT";
			loc_gameOver		="GAME OVER";
			loc_bestScore		="BEST SCORE";
			loc_maxHeap			="MAX HEAP";
			loc_restart			="RESTART";
			loc_collect			="COLLECT HEAP";
			loc_heap			="HEAP";
			loc_exit			="EXIT";
			loc_yes				="YES";
			loc_no				="NO";
			loc_chooseLang		="LANGUAGE";
			loc_back			="BACK";
	}
	if (language==1) {
			loc_score			="СЧЕТ";
			loc_tutTitle		="ОБУЧЕНИЕ";
				loc_tutorial1		="Вам всего лишь необходимо нажимать на плитки";
				loc_tutorial2		="Если соседние плитки оказались такого же цвета, то они будут собраны в одну кучу темно-зеленого цвета. \n Совет: Зажмите плитку, для того чтобы увидеть какие плитки будут собраны";
				loc_tutorial3		="Накопите в любом квадрате кучу из 101. Игра окончена, если у вас нет хода или вы пропустили кучу 101";

				loc_tipTut1			="*нажмите далее для продолжения";
				loc_tipTut2			="*нажмите играть для продолжения";
				loc_play			="ИГРАТЬ";
				loc_next			="ДАЛЕЕ";
				loc_gameOver		="ИГРА ПРОИГРАНА";
				loc_bestScore		="ЛУЧШИЙ СЧЕТ";
				loc_maxHeap			="МАКС. КУЧА";
				loc_restart			="ЗАНОВО";
				loc_collect			="НАКОПИТЕ КУЧУ";
		    	loc_heap			="КУЧА";
				loc_exit			="ВЫЙТИ";
				loc_yes				="ДА";
				loc_no				="НЕТ";
				loc_chooseLang		="ЯЗЫК";
				loc_back			="НАЗАД";
		}
		if (language==2) {
			loc_score			="SCORE";
			loc_tutTitle		="TUTORIEL";
			loc_tutorial1		="Tapez sur les cases";
			loc_tutorial2		="Si les cases adjacentes sont de la même coleur, alors elles seront fusionnées en un heap vert foncé. \n Astuce: restez appuyé sur une case pour voir quelles cases seront fusionnées";
			loc_tutorial3		="Atteignez le Heap 101. La partie s'arrête si vous ne pouvez plus fusionner de cases ou si vous dépassez 101";
			loc_tipTut1			="*appuyez sur Suivant pour conitnuer";
			loc_tipTut2			="*apuyez sur Jouer pour continuer";
			loc_play			="JOUER";
			loc_next			="SUIVANT";
			loc_gameOver		="FIN DE PARTIE";
			loc_bestScore		="MEILLEUR SCORE";
			loc_maxHeap			="HEAP MAX";
			loc_restart			="REJOUER";
			loc_collect			="ATTEIGNEZ LE HEAP";
			loc_heap			="HEAP";
			loc_exit			="QUITTER";
			loc_yes				="OUI";
			loc_no				="NON";
			loc_chooseLang		="LANGUE";
			loc_back			="RETOUR";
		}

		// These labels are set only here, so they change only when the language is set.
		GameObject.Find ("ScoreText").GetComponent<Text>().text=loc_score;		
		UIGameOverPanel.transform.Find ("MaxHeapText").GetComponent<Text>().text=loc_maxHeap;	
		UISettingsPanel.transform.Find ("MaxHeapText").GetComponent<Text>().text=loc_maxHeap;	

		GameObject.Find ("CollectText").GetComponent<Text>().text=loc_collect;	

		UIGameOverPanel.transform.Find ("BestScoreText").GetComponent<Text>().text=loc_bestScore;	
		UISettingsPanel.transform.Find ("BestScoreText").GetComponent<Text>().text=loc_bestScore;

		UITutPanel.transform.Find ("tutTitle").GetComponent<Text>().text=loc_tutTitle;	

		UIGameOverPanel.transform.Find ("GOTEXT").GetComponent<Text>().text=loc_gameOver;	
		UIGameOverPanel.transform.Find ("Button").transform.Find ("Text").GetComponent<Text>().text=loc_restart;

		UIExitPanel.transform.Find ("ExitText").GetComponent<Text>().text=loc_exit;

		UIExitPanel.transform.Find ("ButtonYes").transform.Find ("Text").GetComponent<Text>().text=loc_yes;
		UIExitPanel.transform.Find ("ButtonNo").transform.Find ("Text").GetComponent<Text>().text=loc_no;

		UIRestartPanel.transform.Find ("RestartText").GetComponent<Text>().text=loc_restart;
		UIRestartPanel.transform.Find ("ButtonYes").transform.Find ("Text").GetComponent<Text>().text=loc_yes;
		UIRestartPanel.transform.Find ("ButtonNo").transform.Find ("Text").GetComponent<Text>().text=loc_no;

		UISettingsPanel.transform.Find ("ButtonPlay").transform.Find ("Text").GetComponent<Text>().text=loc_back;
		UISettingsPanel.transform.Find ("ButtonLang").transform.Find ("Text").GetComponent<Text>().text=loc_chooseLang;
	}

	// On start tutorial - 3 steps
	public void TutorialUpdate()
	{
		// The slider shows the step about to be displayed, from 0 to 2, and 3 on the closing call.
		UITutPanel.transform.Find ("Progress").GetComponent<Slider> ().value = tutorialStep;

		if (tutorialStep==0) {
			UITutPanel.transform.Find ("tutText").GetComponent<Text> ().text = loc_tutorial1;
			UITutPanel.transform.Find ("tutTip").GetComponent<Text> ().text = loc_tipTut1;
			UITutPanel.transform.Find ("Button").transform.Find ("Text").GetComponent<Text> ().text = loc_next;
			UITutPanel.transform.Find ("ImageT1").gameObject.SetActive (true);
			UITutPanel.transform.Find ("ImageT2").gameObject.SetActive (false);
			UITutPanel.transform.Find ("ImageT3").gameObject.SetActive (false);
		} 

		// The button text is not set here, so it keeps the NEXT label from page 0.
		if (tutorialStep==1) {
			UITutPanel.transform.Find ("tutText").GetComponent<Text> ().text = loc_tutorial2;
			UITutPanel.transform.Find ("tutTip").GetComponent<Text> ().text = loc_tipTut1;
			UITutPanel.transform.Find ("ImageT1").gameObject.SetActive (false);
			UITutPanel.transform.Find ("ImageT2").gameObject.SetActive (true);
			UITutPanel.transform.Find ("ImageT3").gameObject.SetActive (false);
		}

		if (tutorialStep==2) {
			UITutPanel.transform.Find ("tutText").GetComponent<Text> ().text = loc_tutorial3;
			UITutPanel.transform.Find ("tutTip").GetComponent<Text> ().text = loc_tipTut2;
			UITutPanel.transform.Find ("Button").transform.Find ("Text").GetComponent<Text> ().text = loc_play;
			UITutPanel.transform.Find ("ImageT1").gameObject.SetActive (false);
			UITutPanel.transform.Find ("ImageT2").gameObject.SetActive (false);
			UITutPanel.transform.Find ("ImageT3").gameObject.SetActive (true);
		}

		// The fourth call closes the tutorial. The step becomes -1 and then 0 after the increment
		// below, so StartTutorial restarts from page 0. firstTime is saved as 0, so it is not
		// shown again on launch.
		if (tutorialStep==3) {
			tutorialStep=-1;
			UITutPanel.SetActive(false);
			firstTime=0;
			PlayerPrefs.SetInt("firstTime",0);
			PlayerPrefs.Save ();
		}

		tutorialStep++;
	}

	// Game restart
	public void Restart()
	{
		// Resets the game values to the same defaults Start uses for a finished game.
		score = 0;
		heap = 1;
		targetHeap = 101;
		
		bool hasProgress=false;

		// Generate field until it will has moves
		while (hasProgress == false) {
			for (int i = 0; i < fieldRows; ++i) {
					for (int j = 0; j < fieldCols; ++j) {
							gameField [i, j].GetComponent<gameCubesScript> ().SetScore (1);
							gameField [i, j].GetComponent<gameCubesScript> ().SetState (UnityEngine.Random.Range (1, maxStates));
					}
			}

		// Check on finish progress
		bool isProgress=false;
		for (int i = 0; i < fieldRows; ++i) {
			
			for (int j = 0; j < fieldCols; ++j) {
				if (isProgress==false) {
					gameCubesScript cgs = gameField[i,j].GetComponent<gameCubesScript>();
					isProgress=CheckOutProgress((int)cgs.GetMatrixPos().x,(int)cgs.GetMatrixPos().y,true,false);
				}
			}
		}

			if (isProgress) 
				hasProgress = true;

		}

		// Saving also sets GameOverAndExit to 0, so the new board is what the next launch
		// restores.
		SaveGameSuspend();
	}

	// Show tutorial - using if someone want to repeat 
	public void StartTutorial()
	{
		UITutPanel.SetActive(true);
		TutorialUpdate();
	}

	// On/Off music
	public void TurnMusic(int isOn)
	{
		// 1 unmutes the click and button sounds, and any other value mutes them. It is stored
		// under the key Awake reads.
		isMusicOn=isOn;
		PlayerPrefs.SetInt("Opt_music",isMusicOn);
		PlayerPrefs.Save ();
		if (isMusicOn == 1) {
			ClickSound.GetComponent<AudioSource>().mute = false;
			ButtonSound.GetComponent<AudioSource>().mute = false;
		} else {
			ClickSound.GetComponent<AudioSource>().mute = true;
			ButtonSound.GetComponent<AudioSource>().mute = true;
		}
	}

	// Play click sound on menu buttons
	public void PlaySoundButton()
	{
		ButtonSound.GetComponent<AudioSource>().Play();
	}	


	// Slide overall score panel
	IEnumerator ScalePanelUp() 
	{
		// Widens the panel from 50 to 400 by 2.5 per frame, which is 141 frames, while keeping its
		// current height.
		float progress=50.0f;
		while (progress <= 400.0f) {
			TaskPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(progress, TaskPanel.GetComponent<RectTransform>().rect.height);
			yield return null;
			progress+=2.5f;
		}

	}

	// Fade game over panel
	IEnumerator UnFade() 
	{
		// Raises the panel image alpha from 0 toward 0.8 in steps of 0.05, one step per frame.
		float progress=0.0f;
		while (progress <= 0.8f) {
			Color tempColor=UIGameOverPanel.GetComponent<Image>().color;
			tempColor.a=progress;
			UIGameOverPanel.GetComponent<Image>().color=tempColor;
			yield return null;
			progress+=0.05f;
		}
	}

	// Exit game
	public void ExitGame()
	{
		Application.Quit();
	}

	// Suspend game
	public void SaveGameSuspend()
	{
		// Writes the same keys Start reads when GameOverAndExit is 0, including one state key and
		// one score key per tile.
		PlayerPrefs.SetInt("susGameScore",score);
		PlayerPrefs.SetInt("susGameHeap",heap);
		PlayerPrefs.SetInt("susGameTargetHeap",targetHeap);
		
		for (int i = 0; i < fieldRows; ++i) {
			for (int j = 0; j < fieldCols; ++j) {
					PlayerPrefs.SetInt("CubeState"+i.ToString()+j.ToString(),gameField[i,j].GetComponent<gameCubesScript>().GetState());
					PlayerPrefs.SetInt("CubeScore"+i.ToString()+j.ToString(),gameField[i,j].GetComponent<gameCubesScript>().GetScore());
			}
		}
		
		// Cleared last, so the saved board is treated as a game to resume.
		PlayerPrefs.SetInt("GameOverAndExit",0);
		PlayerPrefs.Save();
	}

	// Show video or interstitial
	public void ShowADS()
	{
		if (usingADS) {
			// Show video every 5th game over
			restartCounter++;
			if (restartCounter == 5) {
				restartCounter = 0;
			
				// Show the current video ad, if one is available
				if (HZVideoAd.IsAvailable()) {
					HZVideoAd.Show ();
				}
				// Cache the next video.
				HZVideoAd.Fetch();
			}else{
				// Show the current Interstitial ad, if one is available.
				if (HZInterstitialAd.IsAvailable()) {
					HZInterstitialAd.Show ();
				}
				HZInterstitialAd.Fetch ();
			}
		}
	}

	public void ShowLeaderboardUI()
	{
		// Uses Unity's Social API, which shows whatever social platform is active.
		Social.ShowLeaderboardUI();
	}

	public void ShowAchievementUI()
	{
		Social.ShowAchievementsUI();
	}

	public void DebugButton()
	{
		// Opens the Heyzap mediation test suite, and does so without the usingADS check.
		HeyzapAds.ShowMediationTestSuite ();
	}
}
