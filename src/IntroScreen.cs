/*
 * On its first Update, schedules a MainMenu load for half a second later; done stops it from
 * scheduling again.
 */
using UnityEngine;

public class IntroScreen : MonoBehaviour {
	bool done;
	// Use this for initialization
	void Start () {
		done = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!done)
		{
			Invoke("StartGame", 0.5f);
			Debug.Log("running android stuff");
			done = true;
		}
	}

	void StartGame()
	{
		Application.LoadLevel("MainMenu");
	}
}
