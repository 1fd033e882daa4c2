/*
 * A singleton kept across scene loads. It stores the unlocked-level count in PlayerPrefs and loads
 * scenes by name from a fixed list of 45 levels followed by Ending. Awake reads saved progress and
 * applies saved audio settings. The static methods load the next, a chosen or the current scene,
 * and pause by setting timeScale to 0.
 */
using UnityEngine;

public class GameState : MonoBehaviour {
	const string luKey = "levelsUnlocked";
	static GameState gameState;
	static string[] levelNames;
	
	public static int levelsUnlocked;
	
	public static bool paused;

	// Use this for initialization
	void Awake () {
		// singleton
		if (gameState == null)
		{
			gameState = this;
			DontDestroyOnLoad(gameState);
		}
		else
		{
			// Destroy takes effect later, so a duplicate still runs the rest of Awake and applies
			// saved progress and settings again.
			Destroy(gameObject);
		}
		if (levelNames == null)
		{
			levelNames = new string[]{"Level1", "Level2", "Level3", "Level4", "Level5", "Level6", "Level7", "Level8", "Level9", "Level10", "Level11", "Level12", "Level13", "Level14", "Level15", "Level16", "Level17", "Level18", "Level19", "Level20", "Level21", "Level22", "Level23", "Level24", "Level25", "Level26", "Level27", "Level28", "Level29", "Level30", "Level31", "Level32", "Level33", "Level34", "Level35", "Level36", "Level37", "Level38", "Level39", "Level40", "Level41", "Level42", "Level43", "Level44", "Level45", "Ending"};
		}

		if (PlayerPrefs.HasKey(luKey))
		{
			levelsUnlocked = PlayerPrefs.GetInt(luKey);
		}
		else
		{
			levelsUnlocked = 1;
			PlayerPrefs.SetInt(luKey, levelsUnlocked);
		}
		Options.LoadPrefences();
	}

	static void LevelCompletedNum(int levelCompleted)
	{
		int newLevelsUnlocked = levelCompleted + 1;
		// Finishing Level1 (index 0) passes 1 and unlocks 2; the upper bound caps the count at 46,
		// the length of the list.
		if (newLevelsUnlocked > levelsUnlocked && newLevelsUnlocked < levelNames.Length + 1)
		{
			levelsUnlocked = newLevelsUnlocked;
			Debug.Log("levels unlocked = " + levelsUnlocked);
			PlayerPrefs.SetInt(luKey, levelsUnlocked);
		}
	}

	public static void EraseProgress()
	{
		levelsUnlocked = 1;
		PlayerPrefs.SetInt(luKey, 1);
	}

	public static void LoadNextLevel() {
		string currentLevelName = Application.loadedLevelName;
		///////// load level named Level + currentLevel + 1
		// get the number of the current level
		currentLevelName = char.ToUpper(currentLevelName[0]) + currentLevelName.Substring(1);
		int currentLevel = System.Array.IndexOf(levelNames, currentLevelName);
		// see if the ending was the last level lol
		LevelCompletedNum(currentLevel + 1);
		// if there's another level, go to it
		if (currentLevel + 1 < levelNames.Length)
			Application.LoadLevel(levelNames[currentLevel + 1]);
	}

	public static void PlayLevel(int levelNum)
	{
		// levelNum is 1-based; any number past the end of the list loads Ending.
		if (levelNum <= levelNames.Length)
		{
			Application.LoadLevel(levelNames[levelNum - 1]);
		}
		else
		{
			Application.LoadLevel(levelNames[levelNames.Length - 1]);
		}
	}

	public static void ReloadLevel()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

	public static void Pause()
	{
		Time.timeScale = 0;
		paused = true;
	}

	public static void UnPause()
	{
		Time.timeScale = 1;
		paused = false;
	}

}
