/*
 * Drives one cube of a grid. Its state picks the material colour and its score is written to a
 * child text mesh, both refreshed every frame. FixedUpdate eases the cube's scale and position
 * toward targets set by ScalingAnimation and ShiftingAnimation. Other code reads and writes the
 * state, score, grid position and highlight through the public methods. Start seeds a random state
 * and a score of one only when the "GameOverAndExit" preference is 1.
 */
using UnityEngine;

public class gameCubesScript : MonoBehaviour {
	public static int maxStates = 3;

	private int state;
	private int score;       //count counting
	private Vector2 matrixPos;
	private GameObject stackCountText;

	private Color32        hlColor = new Color32(40, 229, 192, 250);

	private bool highlighted;

	//animation-related
	//scale animation
	private float speedAnim;
	//shift animation
	private float speedShiftAnim;
	private Vector3 shiftTarget;
	
	private bool animScaleTrigger;
	private bool animShiftTrigger;
	private bool animScaleIn;
	//game over and close
	private int GameOverAndExit;
	
	// Use this for initialization
	void Start () {

		animScaleTrigger = false;
		animShiftTrigger = false;
		shiftTarget = Vector3.zero;
		animScaleIn = false;
		speedAnim = 0.0f;
		speedShiftAnim = 0.0f;
		highlighted = false;
		GameOverAndExit = PlayerPrefs.GetInt("GameOverAndExit", 0);
		if(GameOverAndExit == 1){
			// With int arguments Random.Range excludes the upper bound, so Range(1, 4) yields 1, 2
			// or 3.
			state = Random.Range(1,maxStates+1);
			score = 1;
		}
		// A child named "StackCount" with a TextMesh is required: if Find returns null, reading
		// .gameObject throws here.
		stackCountText = (gameObject.transform.Find("StackCount")).gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		SetStates();
		stackCountText.GetComponent<TextMesh>().text = score.ToString();
		// State 5 is the only state whose text colour follows the highlight; every other state
		// uses the dark text colour.
		if (state == 5)
		{
			if (highlighted)
			{
				stackCountText.GetComponent<TextMesh> ().color = new Color32 (43, 78, 78, 255);
			}
			else
			{
				stackCountText.GetComponent<TextMesh> ().color = new Color32 (255, 241, 184, 255);
			}
		}
		else
		{
			stackCountText.GetComponent<TextMesh>().color = new Color32 (43, 78, 78, 255);
		}
	}

	void FixedUpdate()
	{
		// Lerp by a fixed fraction only approaches its target, so the 0.9 and 0.1 thresholds on x
		// end the animation with a snap. For example, growing at speed 0.2 from 0 gives x = 0.2,
		// 0.36, 0.488, and so on; after eleven steps x reaches 0.914, and the next step snaps the
		// scale to one.
		if (animScaleTrigger)
		{
			if(animScaleIn)
			{
				if (transform.localScale.x <= 0.9f)
				{
					transform.localScale = Vector3.Lerp (transform.localScale, Vector3.one, speedAnim);
				} else
				{
					animScaleTrigger = false;
					transform.localScale = Vector3.one;
				}
			}
			else
			{
				if (transform.localScale.x >= 0.1f)
				{
					transform.localScale = Vector3.Lerp (transform.localScale, Vector3.zero, speedAnim);
				} else
				{
					animScaleTrigger = false;
					transform.localScale = Vector3.zero;
				}
			}
		}
		if (animShiftTrigger)
		{
			// The shift likewise snaps to the target once the cube is within 0.1 units.
			if (Vector3.Distance(shiftTarget, transform.position) > 0.1f)
			{
				transform.position = Vector3.Lerp (transform.position, shiftTarget, speedShiftAnim);
			} else
			{
				animShiftTrigger = false;
				transform.position = shiftTarget;
			}
		}

	}
	//set the cube colour according to the state
	void SetStates()
	{
		// A state outside 1–5 leaves the material colour as it was.
		if (state == 1)
		{
			if (highlighted)
			{
				GetComponent<Renderer>().material.SetColor("_Color", hlColor);
			}
			else
			{
				GetComponent<Renderer> ().material.SetColor ("_Color", new Color32(255, 241, 183, 0));
			}
		}
		
		if (state == 2)
		{
			if (highlighted)
			{
				GetComponent<Renderer>().material.SetColor("_Color", hlColor);
			}
			else
			{
				GetComponent<Renderer> ().material.SetColor ("_Color", new Color32 (255, 246, 0, 0));
			}
		}
		
		if (state == 3)
		{
			if (highlighted)
			{
				GetComponent<Renderer> ().material.SetColor ("_Color", hlColor);
			}
			else
			{
				GetComponent<Renderer> ().material.SetColor ("_Color", new Color32(255, 165, 24, 0));
			}
		}
		
		if (state == 4)
		{
			if (highlighted)
			{
				GetComponent<Renderer> ().material.SetColor ("_Color", hlColor);
			}
			else
			{
				GetComponent<Renderer> ().material.SetColor ("_Color", new Color32(255,  63,110, 0));
			}
		}
		
		if (state == 5)
		{
			if (highlighted)
			{
				GetComponent<Renderer> ().material.SetColor ("_Color", hlColor);
			}
			else
			{
				GetComponent<Renderer> ().material.SetColor ("_Color", new Color32(51, 123, 121, 0));
			}
		}

	}

	/// <summary>
	/// The start scale is set here, so the animation runs the whole range whatever the current
	/// scale is.
	/// </summary>
	public void ScalingAnimation(float speed, bool In){
		if (In) {
			animScaleIn = true;
			transform.localScale = Vector3.zero;
		} else{
			animScaleIn = false;
			transform.localScale = Vector3.one;
		}
		animScaleTrigger = true;
		speedAnim = speed;
	}

	/// <summary>
	/// Calling this mid-shift redirects the cube toward the new target.
	/// </summary>
	public void ShiftingAnimation(float speed, Vector3 target){
		speedShiftAnim = speed;
		shiftTarget = target;
		animShiftTrigger = true;
	}
	public void SetMatrixPos(int row, int col){
		matrixPos = new Vector2 (row, col);
	}
	public Vector2 GetMatrixPos(){
		return matrixPos;
	}
	public int GetState(){
		return state;				
	}
	
	public void SetState(int _state){
		state = _state;
	}
	public void SetScore(int _score){
		score = _score;
	}
	/// <summary>
	/// Adds to the current score, while SetScore replaces it.
	/// </summary>
	public void IncScore(int _score){
		score = score + _score;
	}
	public int GetScore(){
		return score;
	}


	public void HighlightedOn()
	{
		 highlighted = true;
	}
	public void HighlightedOff()
	{
		 highlighted = false;
	}


}
