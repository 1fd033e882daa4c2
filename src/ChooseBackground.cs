/*
 * Turns on one randomly chosen child of this object as the background, unless the saved background
 * setting is -1 (switched off).
 */
using UnityEngine;

public class ChooseBackground : MonoBehaviour {
	public static bool backgroundsEnabled;
	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt(Options.backgroundKey) == -1)
		{
			return;
		}
		// get children transforms
		Transform[] children = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; i++)
		{
			children[i] = transform.GetChild(i);
		}
		// store a random index
		int randomIndex = Mathf.RoundToInt(Random.value * (children.Length - 1));
		// enable that gameobject
		children[randomIndex].gameObject.SetActive(true);
	}
}
