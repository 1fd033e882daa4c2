/*
 * Bobs the object 10 units above and below its start position along sin(6 × Time.time), one full
 * cycle about every 1.05 seconds.
 */
using UnityEngine;

public class Hover : MonoBehaviour {
	Vector3 startPosition;
	float hoverSpeed;
	float startTime;
	float height;
	// Use this for initialization
	void Start () {
		startTime = Time.time;
		startPosition = transform.position;
		hoverSpeed = 6;
		height = 10;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = startPosition + height * Vector3.up * Mathf.Sin(hoverSpeed * Time.time);
	}
}
