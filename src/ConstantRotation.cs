/*
 * Turns the object about its z axis by rotateSpeed degrees per second, scaled by Time.deltaTime so
 * the rate does not depend on frame rate.
 */
using UnityEngine;

public class ConstantRotation : MonoBehaviour {
	public float rotateSpeed;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + rotateSpeed * Time.deltaTime);
	}
}
