/*
 * Keeps per-finger touch records in a static array indexed by fingerId. Init sizes the array,
 * Update records each touch's latest state and times, and ResetUnusedTouches clears ended records
 * for reuse.
 */
using UnityEngine;

public class TouchData {

	public static TouchData[] touchData;

	public Touch touchClassInstance;
	public float startTime;
	public float currentTime;
	public float endTime;
	public float totalTimeElapsed;
	public bool    hasMoved;
	Vector2 lastTouchPosition;
	
	public static void Init (uint touchesUsed) {
		Debug.Log(touchesUsed);
		touchData = new TouchData[touchesUsed];
		for (uint i = 0; i < touchesUsed; ++i)
		{
			touchData[i] = new TouchData ();

			touchData[i].startTime = 0.0f;
			touchData[i].currentTime = 0.0f;
			touchData[i].endTime = 0.0f;
			touchData[i].hasMoved = false;
			touchData[i].lastTouchPosition = Vector2.zero;
		}
	}

	public static void Update () {
		foreach (Touch touch in Input.touches) {
			// fingerId indexes the array directly, so it must stay below the count passed to Init.
			touchData[touch.fingerId].touchClassInstance = touch;
			
			// A start time of 0 marks a free record, so the first frame records the start and
			// later frames update currentTime.
			if (touchData[touch.fingerId].startTime == 0)
			{
				touchData[touch.fingerId].startTime = Time.time;	
			}
			else
			{
				touchData[touch.fingerId].currentTime = Time.time;
			}
			
			if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && touchData[touch.fingerId].endTime == 0)
			{
				touchData[touch.fingerId].endTime = Time.time;
			}
			
			if (touch.phase == TouchPhase.Moved){
				touchData[touch.fingerId].hasMoved = true;
			}
			
			// Position minus deltaPosition is where the finger was on the previous frame.
			touchData[touch.fingerId].lastTouchPosition = touch.position - touch.deltaPosition;
		}
	}
	
	public static void ResetUnusedTouches () {
		foreach (TouchData touch in touchData) {
			if (touch.endTime > 0) {
				touch.startTime = 0.0f;
				touch.currentTime = 0.0f;
				touch.endTime = 0.0f;
				touch.hasMoved = false;
				touch.lastTouchPosition = Vector2.zero;
			}
		}
	}
}
