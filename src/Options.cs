/*
 * Saves sound-effect volume, music volume and the background switch in PlayerPrefs and applies the
 * volumes to AudioScript's sources. An unset key reads as 0, so a zero or off value is saved as
 * -1, and a stored 0 is treated as never set and defaults to 1 or true. GameState calls
 * LoadPrefences at startup, and the UI controls call the instance handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour {

	const string soundFXKey = "soundFXVolume";
	const string musicKey = "MusicVolume";
	public const string backgroundKey = "backgroundsEnabled";

	public UnityEngine.UI.Slider soundFXSlider;
	public UnityEngine.UI.Slider musicSlider;
	public Toggle backgroundToggle;

	// Use this for initialization
	public void Start () {
		// The effects slider mirrors fallingSource, which SetSFXVolume keeps equal to slideSource.
		soundFXSlider.value = AudioScript.audioScript.fallingSource.volume;
		musicSlider.value = AudioScript.audioScript.songSource.volume;
		backgroundToggle.isOn = GetBoolUsingKey(backgroundKey);
	}

	public static float GetFloatUsingKey(string key)
	{
		float value = PlayerPrefs.GetFloat(key);
		// Stored -1 returns 0 and stored 0.4 returns 0.4; a missing key reads as 0, is saved as 1
		// and returns 1.
		if (value == 0)
		{
			//if it's never been set, default setting
			PlayerPrefs.SetFloat(key, 1f);
			PlayerPrefs.Save();
			return 1;
		}
		else if (value == -1)
		{
			// if it was set to off, return 0, which is off
			return 0;
		}
		else
		{
			// return what it's been set to
			return value;
		}
	}

	public static bool GetBoolUsingKey(string key)
	{
		// Any value other than -1 counts as on, including the 1 written by BackgroundsCheckBox.
		int value = PlayerPrefs.GetInt(key);
		if (value == 0)
		{
			//if it's never been set, default setting
			PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.Save();
			return true;
		}
		else if (value == -1)
		{
			// if it was set to off, return false, which is off
			return false;
		}
		else
		{
			// return what it's been set to
			return true;
		}
	}

	public void SoundFXSlider(float value)
	{
		// Zero is saved as -1 so that GetFloatUsingKey reads it back as off instead of resetting
		// it to full volume.
		if (value == 0)
		{
			PlayerPrefs.SetFloat(soundFXKey, -1);
			Debug.Log(" set to 0");
		}
		else
		{
			PlayerPrefs.SetFloat(soundFXKey, value);
		}
		PlayerPrefs.Save();
		SetSFXVolume(value);
	}

	public void MusicSlider(float value)
	{
		if (value == 0)
		{
			PlayerPrefs.SetFloat(musicKey, -1);
		}
		else
		{
			PlayerPrefs.SetFloat(musicKey, value);
		}
		PlayerPrefs.Save();
		AudioScript.audioScript.songSource.volume = value;
	}

	public void BackgroundsCheckBox(bool value)
	{
		if (value == true)
		{
			PlayerPrefs.SetInt(backgroundKey, 1);
		}
		else
		{
			PlayerPrefs.SetInt(backgroundKey, -1);
		}
		PlayerPrefs.Save();
	}

	public static void SetSFXVolume(float value)
	{
		AudioScript.audioScript.fallingSource.volume = value;
		AudioScript.audioScript.slideSource.volume = value;
	}

	public static void LoadPrefences()
	{
		float soundFXLevel = GetFloatUsingKey(soundFXKey);
		SetSFXVolume(soundFXLevel);
		float musicLevel = GetFloatUsingKey(musicKey);
		AudioScript.audioScript.songSource.volume = musicLevel;
	}
}
