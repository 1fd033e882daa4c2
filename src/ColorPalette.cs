/*
 * Exposes the first instance to wake, with its inspector-set colors array, through the static
 * colorPalette field.
 */
using UnityEngine;

public class ColorPalette : MonoBehaviour {
	public static ColorPalette colorPalette;
	public Color[] colors;

	// Use this for initialization
	void Awake () {
		if (colorPalette == null)
		{
			colorPalette = this;
		}
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
