/*
 * Returns to MainMenu as soon as any current touch reports a tap count above zero.
 */
using UnityEngine;

public class TapScreenForMenu : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.tapCount > 0)
				{
					Application.LoadLevel("MainMenu");
				}
			}
		}
	}
}
