/*
 * A target spot that casts a one-unit ray upward each frame and sets boxDetected when a Box, Mimic
 * or IceBox is on top. While any slider is moving, the flag is forced false, so DetectExit counts
 * only crates that have settled.
 */
using UnityEngine;

public class DetectBox : MonoBehaviour {
	Ray ray;
	RaycastHit hit;
	public bool boxDetected;

	// Use this for initialization
	void Start () {
		boxDetected = false;
		ray = new Ray(transform.position, transform.up);
	}
	
	// Update is called once per frame
	void Update () {
		// if we're in a slide, return, don't move anything
		foreach (Slider slider in GameObjectsManager.sliders)
		{
			if (slider != null && slider.moving)
			{
				boxDetected = false;
				return;
			}
		}

		if (Physics.Raycast(ray, out hit, 1))
		{
			if (hit.collider.gameObject.tag == "Box" || hit.collider.gameObject.tag == "Mimic" || hit.collider.gameObject.tag == "IceBox")
			{
				boxDetected = true;
			}
			else
			{
				boxDetected = false;
			}
		}
		else
		{
			boxDetected = false;
		}
	}
}
