/*
 * A crumbling crate that casts a short ray upward each frame. Once the player has stood on it and
 * then stepped off, it sinks at fallSpeed and is destroyed after passing y = -1. While anything
 * sits above it, the sinking pauses.
 */
using UnityEngine;

public class Collapse : MonoBehaviour {
	float fallSpeed = 6;
	bool somethingAbove;
	bool makeFall;
	RaycastHit hit;
	Ray ray;

	// Use this for initialization
	void Start () {
		somethingAbove = false;
		makeFall = false;
		// The ray is built only once, so it always starts from the crate's starting position.
		ray = new Ray(transform.position, transform.up);
	}
	
	// Update is called once per frame
	void Update () {
		if (Physics.Raycast(ray, out hit, 0.2f))
		{
			if (hit.collider.gameObject.tag == "Player")
			{
				somethingAbove = true;
			}
		}
		else if (somethingAbove) // player just got off this crate and crumble will initiate
		{
			somethingAbove = false;
			makeFall = true;
		}
		else if (makeFall) // there is nothing above, start fall if you're not already below level (-1)
		{
			if (transform.position.y > -1)
			{
				transform.position += Vector3.down * Time.deltaTime * fallSpeed;
			}
			else // yeah dude you fell, adios
			{
				Destroy(gameObject);
			}
		}
	}
}
