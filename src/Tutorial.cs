/*
 * Runs a per-frame state machine keyed on tutorialPart, which starts at none and does nothing
 * until set, since it is public. Each part shows its subtitle and plays its clip once, then waits
 * for the clip to end along with any gameplay goal. The player part needs more than five moves and
 * then hands over to the camera part. The camera part needs more than 200 units of rotation, hides
 * the subtitles and loads Level1 two seconds later. Each crystal part restores the music and
 * destroys this object when its clip ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {
	public enum TutorialPart{none, player, camera, statics, mimics, frosts, dark, collapse};
	public TutorialPart tutorialPart = TutorialPart.none;
	const int MOVES_NEEDED_TO_PROCEED = 5;
	public const float ROTATION_NEEDED_TO_PROCEED = 200f;
	/// <summary>
	/// Static handle to the current tutorial, so the newest instance replaces any older one.
	/// </summary>
	public static Tutorial tutorial = null;
	PlayerMovement playerMovement;
	CameraMovement cameraMovement;
	float rotatedByTime;
	/// <summary>
	/// Keeps Play from running again each frame; every hand-over resets it so the next part's clip
	/// starts.
	/// </summary>
	bool messagePlayed;
	const string playerMessageSubtitles = "The teal colored crystal is called the Kinetic. Swipe on the right side of the screen to move it.";
	public AudioSource playerMessage;
	const string cameraMessageSubtitles = "Change the view angle of the board by swiping up or down on the left side of the screen.";
	public AudioSource cameraMessage;
	const string staticsMessageSubtitles = "Red crystals are called Statics. Use the Kinetic to push this one onto the target. To pass a level, all crystals other than the Kinetic must be on a target.";
	public AudioSource staticsMessage;
	const string mimicsMessageSubtitles = "Yellow crystals are Mimics. They will mirror the Kinetic's movement and behavior. This means they can push other crystals just as the Kinetic can.";
	public AudioSource mimicsMessage;
	const string frostsMessageSubtitles = "Light blue crystals are frosts. Frosts will not stop moving until they collide, so plan your next move carefully!";
	public AudioSource frostsMessage;
	const string darkMessageSubtitles = "Hope you've got a good memory. The lights are going off for this next one.";
	public AudioSource darkMessage;
	const string collapseMessageSubtitles = "Plan your route, the floor will collapse behind you.";
	public AudioSource collapseMessage;
	public Text subtitleText;
	public Canvas subtitleCanvas;

	/// <summary>
	/// Destroying the previous instance's whole game object leaves one tutorial alive, and that is
	/// the latest one loaded.
	/// </summary>
	void Awake(){
		if (tutorial != null){
			Destroy (tutorial.gameObject);
		}
		tutorial = this;
	}
	void Start(){
		messagePlayed = false;
		// The player and camera parts of Update read from both references, so those objects must
		// be in the scene.
		playerMovement = FindObjectOfType<PlayerMovement> ();
		cameraMovement = FindObjectOfType<CameraMovement> ();
	}
	void Update(){
		switch(tutorialPart){
		case TutorialPart.player:
			if (!messagePlayed){
				subtitleText.text = playerMessageSubtitles;
				playerMessage.Play ();
				messagePlayed = true;
			}
			// The check is strictly greater, so the sixth move is needed. Moves made while the
			// clip plays still count.
			if (playerMovement.numMoves > MOVES_NEEDED_TO_PROCEED && messagePlayed && !playerMessage.isPlaying){
				tutorialPart = TutorialPart.camera;
				messagePlayed = false;
				// Zeroing here means only rotation made after this point counts toward the 200.
				cameraMovement.totalRotationAmount = 0f;
			}
			break;
		case TutorialPart.camera:
			if (!messagePlayed){
				subtitleText.text = cameraMessageSubtitles;
				cameraMessage.Play ();
				messagePlayed = true;
			}
			// As with moves, the rotation can build up while the clip is still playing.
			if (cameraMovement.totalRotationAmount > ROTATION_NEEDED_TO_PROCEED && messagePlayed && !cameraMessage.isPlaying){
				subtitleCanvas.enabled = false;
				tutorialPart = TutorialPart.none;
				messagePlayed = false;
				// Setting the part to none first stops later frames from scheduling StartLevel1
				// again.
				Invoke("StartLevel1", 2);
			}
			break;
		case TutorialPart.statics:
			if (!messagePlayed){
				subtitleText.text = staticsMessageSubtitles;
				staticsMessage.Play ();
				messagePlayed = true;
			}
			// Crystal parts have no gameplay goal, so they end as soon as the clip finishes.
			if (messagePlayed && !staticsMessage.isPlaying){
				subtitleCanvas.enabled = false;
				AudioScript.audioScript.PlayMusic ();
				// Destroying the object ends the tutorial for this level.
				Destroy (gameObject);
			}
			break;
		case TutorialPart.mimics:
			if (!messagePlayed){
				subtitleText.text = mimicsMessageSubtitles;
				mimicsMessage.Play ();
				messagePlayed = true;
			}
			if (messagePlayed && !mimicsMessage.isPlaying){
				subtitleCanvas.enabled = false;
				AudioScript.audioScript.PlayMusic ();
				Destroy (gameObject);
			}
			break;
		case TutorialPart.frosts:
			if (!messagePlayed){
				subtitleText.text = frostsMessageSubtitles;
				frostsMessage.Play ();
				messagePlayed = true;
			}
			if (messagePlayed && !frostsMessage.isPlaying){
				subtitleCanvas.enabled = false;
				AudioScript.audioScript.PlayMusic ();
				Destroy (gameObject);
			}
			break;
		case TutorialPart.dark:
			if (!messagePlayed){
				subtitleText.text = darkMessageSubtitles;
				darkMessage.Play ();
				messagePlayed = true;
			}
			if (messagePlayed && !darkMessage.isPlaying){
				subtitleCanvas.enabled = false;
				AudioScript.audioScript.PlayMusic ();
				Destroy (gameObject);
			}
			break;
		case TutorialPart.collapse:
			if (!messagePlayed){
				subtitleText.text = collapseMessageSubtitles;
				collapseMessage.Play ();
				messagePlayed = true;
			}
			if (messagePlayed && !collapseMessage.isPlaying){
				subtitleCanvas.enabled = false;
				AudioScript.audioScript.PlayMusic ();
				Destroy (gameObject);
			}
			break;
		}
	}
	void StartLevel1(){
		// Loads the scene named Level1 by name.
		Application.LoadLevel ("Level1");
	}
}
