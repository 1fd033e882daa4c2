/*
 * Holds static lists of boxes, mimics and sliders and level-wide flags. Awake resets them all for
 * each scene. Update sets anyBoxIsMoving when any registered slider is sliding, and boxesAreDown
 * once allBoxesInPlace is set and every registered box is down.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectsManager : MonoBehaviour {
	public static List<Box> boxes;
	public static List<Mimic> mimics;
	public static List<Slider> sliders;

	public static bool allBoxesInPlace;
	public static bool boxesAreDown;

	public static bool anyBoxIsMoving;

	void Awake()
	{
		if (boxes == null)
		{
			boxes = new List<Box>();
		}
		else
		{
			boxes.Clear();
		}
		if (mimics == null)
		{
			mimics = new List<Mimic>();
		}
		else
		{
			mimics.Clear();
		}
		if (sliders == null)
		{
			sliders = new List<Slider>();
		}
		else
		{
			sliders.Clear();
		}

		allBoxesInPlace = false;
		boxesAreDown = false;

		anyBoxIsMoving = false;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		bool anySliderMoving = false;
		foreach (Slider slider in sliders)
		{
			if (slider != null && slider.moving)
			{
				anySliderMoving = true;
			}
		}
		anyBoxIsMoving = anySliderMoving;
		boxesAreDown = allBoxesInPlace && boxes.TrueForAll(box => box.isDown);
	}

	/// <summary>
	/// Static fields outlive the scene, so they are reset again on every level load.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		Awake();
	}
}
