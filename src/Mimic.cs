/*
 * Registers itself in GameObjectsManager.mimics so that PlayerMovement moves its slider along with
 * the player.
 */
using UnityEngine;

public class Mimic : MonoBehaviour {
	public Slider slider;
	// Use this for initialization
	void Start () {
		GameObjectsManager.mimics.Add(this);
	}
}
