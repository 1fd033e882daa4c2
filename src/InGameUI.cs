/*
 * Keeps the first instance as the static inGameUI. On each level load, that instance spawns a copy
 * of the inGameCanvas prefab unless the scene is one of the listed menu scenes.
 */
using UnityEngine;

public class InGameUI : MonoBehaviour {
	static InGameUI inGameUI;

	public GameObject inGameCanvas;

	// Use this for initialization
	void Awake () {
		if (inGameUI == null)
		{
			inGameUI = this;
		}
	}
	
	void OnLevelWasLoaded(int level)
	{
		if (this != inGameUI)
			return;
		if (Application.loadedLevelName != "MainMenu" && 
		    Application.loadedLevelName != "Options" && 
		    Application.loadedLevelName != "LevelSelect" && 
		    Application.loadedLevelName != "LevelSelect2" && 
		    Application.loadedLevelName != "LevelSelect3" && 
		    Application.loadedLevelName != "About" &&
		    Application.loadedLevelName != "TeldafenBelrarel")
		{
			Instantiate(inGameCanvas);
		}
	}
}
