/*
 * Turns a single-finger swipe on the right half of the screen into one of four directions and
 * tries to move the player's slider that way. If that move starts and boxesAreDown is false, every
 * registered mimic tries the same direction. Input is ignored after the level ends, while paused,
 * and while any slider is sliding. A direction is decided once per touch and dropped if the finger
 * turns away.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
	public enum InputDirection {up, down, left, right, none};
	DetectExit exit;
	public Slider slider;
	Vector2 touchStart;
	Vector2 touchEnd;
	public int numMoves;

	void Start () {
		numMoves = 0;
		touchDirectionDecided = false;
		exit = FindObjectOfType<DetectExit>();
		// The rect starts at mid-width, and its full-screen width reaches past the right edge, so
		// it covers the whole right half.
		rightScreen = new Rect(Screen.width / 2, 0, Screen.width, Screen.height);
	}

	private int touchThreshold = 5;
	bool touchDirectionDecided;
	InputDirection inputDirection;
	Rect rightScreen;
	
	// Update is called once per frame
	void Update () {
		if (exit != null && exit.levelEnded)
		{
			return;
		}
		if (GameState.paused)
		{
			return;
		}
		// Waiting for slides to finish stops a held swipe from starting a new move before the last
		// one lands.
		if (GameObjectsManager.anyBoxIsMoving)
		{
			return;
		}
		
		if (Input.touchCount == 1) // user is touching the screen with a single touch
		{
			if (rightScreen.Contains(Input.touches[0].position))
			{
				if (Input.touches[0].phase == TouchPhase.Began) // Record initial touch position.
				{
					touchStart = Input.touches[0].position;
					inputDirection = InputDirection.none;
					touchDirectionDecided = false;
				}
				else if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary || Input.touches[0].phase == TouchPhase.Ended ) //Determine direction by comparing the current touch position with the initial one.
				{
					if (!touchDirectionDecided)
					{
						touchEnd = Input.touches[0].position;
						float x = touchEnd.x - touchStart.x;
						float y = touchEnd.y - touchStart.y;
						// A drag of (12, -3) pixels passes the 5-pixel threshold and, since |x| is
						// larger, becomes right; a drag of (3, 4) stays none.
						if (Mathf.Abs(x) < touchThreshold && Mathf.Abs(y) < touchThreshold)
						{
							inputDirection = InputDirection.none;
						}
						else
						{
							if (Mathf.Abs(x) > Mathf.Abs(y)) // leaning towards x for final touch
							{
								if (x > 0)
								{
									inputDirection = InputDirection.right;
								}
								else
								{
									inputDirection = InputDirection.left;
								}
							}
							else if (Mathf.Abs(y) > Mathf.Abs(x)) // leaning towards y for final touch
							{
								if (y > 0)
								{
									inputDirection = InputDirection.up;
								}
								else
								{
									inputDirection = InputDirection.down;
								}
							}
							else // hasnt gone beyond the threshold
							{
								// Reached only when |x| equals |y|, an exact diagonal that picks
								// no direction.
								inputDirection = InputDirection.none;
							}
						}
						if (inputDirection != InputDirection.none)
						{
							touchDirectionDecided = true;
						}
					}
					else
					{
						// Once decided, the direction holds only while the drag still points that
						// way; turning back or sideways sets it to none until a new touch begins.
						touchEnd = Input.touches[0].position;
						float x = touchEnd.x - touchStart.x;
						float y = touchEnd.y - touchStart.y;
						switch (inputDirection)
						{
						case InputDirection.up:
							if (y < 0 || Mathf.Abs(x) > Mathf.Abs(y))
							{
								inputDirection = InputDirection.none;
							}
							break;
						case InputDirection.down:
							if (y > 0 || Mathf.Abs(x) > Mathf.Abs(y))
							{
								inputDirection = InputDirection.none;
							}
							break;
						case InputDirection.left:
							if (x > 0 || Mathf.Abs(y) > Mathf.Abs(x))
							{
								inputDirection = InputDirection.none;
							}
							break;
						case InputDirection.right:
							if (x < 0 || Mathf.Abs(y) > Mathf.Abs(x))
							{
								inputDirection = InputDirection.none;
							}
							break;
						}
					}

				}
				else // dunno
				{
					inputDirection = InputDirection.none;
				}
			}
		}
		else // no touch input
		{
			// No touch or several touches clear the direction.
			inputDirection = InputDirection.none;
		}
		
		if (inputDirection == InputDirection.up)
		{
			// Mimics follow only when the player's slider reports a move, and only before
			// boxesAreDown is set.
			if (slider.CheckSideAndMove(Bumper.Side.up) && !GameObjectsManager.boxesAreDown)
			{
				MoveMimics(Bumper.Side.up);
			}
		}
		else if (inputDirection == InputDirection.right)
		{
			if (slider.CheckSideAndMove(Bumper.Side.right) && !GameObjectsManager.boxesAreDown)
			{
				MoveMimics(Bumper.Side.right);
			}
		}
		else if (inputDirection == InputDirection.down)
		{
			if (slider.CheckSideAndMove(Bumper.Side.down) && !GameObjectsManager.boxesAreDown)
			{
				MoveMimics(Bumper.Side.down);
			}
		}
		else if (inputDirection == InputDirection.left)
		{
			if (slider.CheckSideAndMove(Bumper.Side.left) && !GameObjectsManager.boxesAreDown)
			{
				MoveMimics(Bumper.Side.left);
			}
		}

		// A slide started this frame sets moving, so only moves that start are counted.
		if (inputDirection != InputDirection.none && slider.moving)
			numMoves++;
	}

	/// <summary>
	/// Mimic sliders move with chaining allowed; a mimic with no slider assigned is skipped.
	/// </summary>
	void MoveMimics(Bumper.Side side)
	{
		if (GameObjectsManager.mimics != null)
		{
			foreach (Mimic mimic in GameObjectsManager.mimics)
			{
				if (mimic.slider != null)
					mimic.slider.CheckSideAndMove(side);
			}
		}
	}
}
