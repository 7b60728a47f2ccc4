using UnityEngine;

public class TeamLogo : MonoBehaviour {

	// Use this for initialization
	private float timer;
	void Start () {
	
		// Counts down 2.5 seconds of frame time, then loads the Game scene.
		timer = 2.5f;
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		if (timer < 0f)
		{
			startGAME();
		}
	}

	public void startGAME()
	{
		Application.LoadLevel("Game");
	}
}
