/*
 * Turns the level's camera about the board. A single finger dragged up or down on the left half of
 * the screen changes the camera's pitch by rotateSpeed degrees a pixel, between minAngle and
 * maxAngle, keeping the camera at the same distance from the point of the board it looks at.
 * totalRotationAmount adds up the degrees turned, for the tutorial. Touches are tracked through
 * TouchData.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {
	public float totalRotationAmount;
	float rotateSpeed = 0.5f;
	float minAngle = 10;
	float maxAngle = 90;
	float distance = 10;
	Vector3 pivot;
	Rect leftScreen;

	// Use this for initialization
	void Start () {
		totalRotationAmount = 0;
		pivot = transform.position + transform.rotation * Vector3.forward * distance;
		leftScreen = new Rect(0, 0, Screen.width / 2, Screen.height);
		TouchData.Init(10);
	}
	
	// Update is called once per frame
	void Update () {
		TouchData.Update();
		if (Input.touchCount == 1)
		{
			Touch touch = Input.touches[0];
			if (leftScreen.Contains(touch.position) && TouchData.touchData[touch.fingerId].hasMoved)
			{
				float pitch = transform.rotation.eulerAngles.x;
				float newPitch = Mathf.Clamp(pitch + touch.deltaPosition.y * rotateSpeed, minAngle, maxAngle);
				totalRotationAmount += Mathf.Abs(newPitch - pitch);
				transform.rotation = Quaternion.Euler(newPitch, transform.rotation.eulerAngles.y, 0);
				transform.position = pivot - transform.rotation * Vector3.forward * distance;
			}
			// ended or cancelled touches free their records for the next finger
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				TouchData.ResetUnusedTouches();
			}
		}
	}
}
