/*
 * Holds the game's audio sources. The first instance is kept across scene loads as the static
 * audioScript, and later copies destroy themselves, as GameState does. fallingSource and
 * slideSource play the sound effects and songSource the music, which stops on a scene holding a
 * Tutorial (whose crystal parts call PlayMusic to bring it back) and plays on every other scene.
 */
using UnityEngine;

public class AudioScript : MonoBehaviour {
	public static AudioScript audioScript;
	public AudioSource fallingSource;
	public AudioSource slideSource;
	public AudioSource songSource;
	public AudioClip levelCompleteClip;

	// Use this for initialization
	void Awake () {
		// singleton
		if (audioScript == null)
		{
			audioScript = this;
			DontDestroyOnLoad(audioScript);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnLevelWasLoaded(int level)
	{
		if (this != audioScript)
			return;
		if (FindObjectOfType<Tutorial>() != null)
		{
			songSource.Stop();
		}
		else
		{
			PlayMusic();
		}
	}

	public void PlayFalling()
	{
		fallingSource.Play();
	}

	public void PlayLevelComplete()
	{
		slideSource.clip = levelCompleteClip;
		slideSource.Play();
	}

	public void PlayMusic()
	{
		if (!songSource.isPlaying)
		{
			songSource.Play();
		}
	}
}
