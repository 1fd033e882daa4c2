/*
 * Drives the exit beam. Each frame it checks every DetectBox found at start, and when all of them
 * report a crate it sets GameObjectsManager.allBoxesInPlace and plays its child particles. Once
 * boxesAreDown is set and the player stands in the beam, with no Tutorial present, it plays the
 * completion sound and loads the next level two seconds later.
 */
using UnityEngine;
using System.Collections;

public class DetectExit : MonoBehaviour {
	Ray ray;
	RaycastHit hit;
	DetectBox[] boxDetectors;
	public bool levelEnded;
	public float timeLevelEnded;

	Tutorial tutorial;

	// Use this for initialization
	void Start () {
		levelEnded = false;

		boxDetectors = FindObjectsOfType<DetectBox>();
		ray = new Ray(transform.position, transform.up);

		tutorial = FindObjectOfType<Tutorial>();
	}
	
	// Update is called once per frame
	void Update () {
		if (levelEnded)
			return;

		// With no DetectBox in the scene this stays true, so the beam turns on at once.
		bool boxesInPlace = true;
		foreach (DetectBox box in boxDetectors)
		{
			if (!box.boxDetected)
			{
				boxesInPlace = false;
				break;
			}
		}
		// all the boxes are in place, turn on the laser
		if (boxesInPlace)
		{
			GameObjectsManager.allBoxesInPlace = true;
			ParticleSystem ps = transform.GetComponentInChildren<ParticleSystem>();
			ps.Play();
		}
		// players is colliding with the laser
		if (GameObjectsManager.boxesAreDown && 
		    Physics.Raycast(ray, out hit, 1) && 
		    hit.collider.gameObject.tag == "Player" &&
		    tutorial == null)
		{
			StartCoroutine(LevelEnd());
			levelEnded = true;
			timeLevelEnded = Time.time;
		}
	}
	
	IEnumerator LevelEnd()
	{
		// cool laser thing going down
		ParticleSystem ps = transform.GetComponentInChildren<ParticleSystem>();
		ps.startSpeed = 7;
		AudioScript.audioScript.PlayLevelComplete();
		// for final effect and sound
		yield return new WaitForSeconds(2.0f);
		GameState.LoadNextLevel();
	}
}
