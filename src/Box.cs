/*
 * Sits on every crystal that must stand on a target. It registers itself in
 * GameObjectsManager.boxes at Start, and once allBoxesInPlace is set it sinks into its target, so
 * that it no longer blocks the board, and then reports isDown.
 */
using UnityEngine;

public class Box : MonoBehaviour {
	float sinkSpeed = 2;
	public bool isDown;

	// Use this for initialization
	void Start () {
		isDown = false;
		GameObjectsManager.boxes.Add(this);
	}
	
	// Update is called once per frame
	void Update () {
		if (GameObjectsManager.allBoxesInPlace && !isDown)
		{
			if (transform.position.y > -1)
			{
				transform.position += Vector3.down * Time.deltaTime * sinkSpeed;
			}
			else
			{
				isDown = true;
			}
		}
	}
}
