/*
 * Moves one grid piece, such as the player, a crate or an ice crate, by sliding it whole units
 * along x or z in a coroutine. CheckSideAndMove checks the child bumpers facing the chosen side. A
 * free side slides one unit, or as many units as a ray finds open for an ice crate. A blocked side
 * slides only if the bumper pushes what it touches. If the player loses the floor, it falls and
 * the level reloads.
 */
using UnityEngine;
using System.Collections;

public class Slider : MonoBehaviour {
	public Bumper[] bumpers;
	float slideSpeed = 7;
	float fallSpeed = 6;
	bool makeFall;
	public bool moving;
	// maybe needed for later
	public Rigidbody rb;


	// Use this for initialization
	void Start () {
		makeFall = false;
		moving = false;
		rb = GetComponent<Rigidbody>();
		bumpers = GetComponentsInChildren<Bumper>();
		// Start runs after every Awake in the scene, so this follows GameObjectsManager clearing
		// the list.
		GameObjectsManager.sliders.Add(this);
	}
	
	// Update is called once per frame
	void Update () {
		Ray ray = new Ray(transform.position, -transform.up);
		RaycastHit hit;
		// A 0.2-unit downward ray looks for floor. Only the Player begins falling here, and
		// makeFall stops the sound and reload from repeating.
		if (!Physics.Raycast(ray, out hit, 0.2f) && !makeFall && gameObject.tag == "Player")
		{
			AudioScript.audioScript.PlayFalling();
			Invoke("ReloadLevel", 2);
			makeFall = true;
		}
		if (makeFall && gameObject.tag != "IceBox")
		{
			if (transform.position.y > -10)
			{
				transform.position += Vector3.down * Time.deltaTime * fallSpeed;
			}
			else if (gameObject.tag != "Player")
			{
				Destroy(gameObject);
			}
		}
	}

	void ReloadLevel()
	{
		GameState.ReloadLevel();
	}

	public bool CheckSideAndMove(Bumper.Side side, bool allowChain = true)
	{
		// A falling piece refuses every move and reports false to its caller.
		if (makeFall) // dont let box keep moving when it's falling from a level
		{
			return false;
		}
		bool somethingMoved = false;
		foreach (Bumper bumper in bumpers)
		{
			if (bumper.side == side)
			{
				// With no hit on the bumper the piece moves freely; otherwise it moves only when
				// allowChain is true and TryMovingCollider returns true.
				if (!bumper.wasHit)
				{
					if (gameObject.tag == "IceBox")
					{
						// shoot a ray towards the direction and see how many boxes we should hit
						Vector3 dir = Vector3.zero;
						switch(side)
						{
						case Bumper.Side.up:
							dir = Vector3.forward;
							break;
						case Bumper.Side.right:
							dir = Vector3.right;
							break;
						case Bumper.Side.down:
							dir = Vector3.back;
							break;
						case Bumper.Side.left:
							dir = Vector3.left;
							break;
						}
						RaycastHit hit;
						float threshold = 0.95f;
						// The ray starts half a unit ahead of the centre, so hit.distance measures
						// open space. If it hits nothing, the ice crate stays put and reports no
						// move.
						if (Physics.Raycast(transform.position + dir*0.5f, dir, out hit))
						{
							// Distances just under a whole number round up: 0.97 gives 1, 2.96
							// gives 3, 2.4 gives 2, and 0.5 gives 0, which slides nowhere and
							// reports no move.
							if (hit.distance > threshold && hit.distance < 1)
							{
								StartCoroutine(Slide(side, 1));
							}
							else if (hit.distance - (int)hit.distance > threshold)
							{
								StartCoroutine(Slide(side, Mathf.CeilToInt(hit.distance)));
							}
							else
							{
								StartCoroutine(Slide(side, (int)hit.distance));
							}
							if (hit.distance >= threshold)
							{
								somethingMoved = true;
							}
						}
					}
					else
					{
						StartCoroutine(Slide(side));
						somethingMoved = true;
					}
				}
				else if (allowChain && bumper.TryMovingCollider(side))
				{
					// A chained push always slides one unit, even for an ice crate.
					StartCoroutine(Slide(side));
					somethingMoved = true;
				}
			}
		}
		return somethingMoved;
	}

	IEnumerator Slide(Bumper.Side side, int numSpaces = 1)
	{
		// need to make sure that you can't queue up a bunch of slides
		if (moving)
			yield break;

		// moving is set before the first yield, so a second Slide started in the same frame
		// already sees it.
		Vector3 startPosition = transform.position;
		Vector3 newPosition;
		switch (side)
		{
		case Bumper.Side.up:
			// Each frame advances 7 units per second and clamps the last step to exactly
			// numSpaces, leaving the piece on the grid; at 60 fps, one unit takes about nine
			// frames.
			while (transform.position.z < startPosition.z + numSpaces)
			{
				moving = true;
				newPosition = transform.position + Vector3.forward * Time.deltaTime * slideSpeed;
				if (newPosition.z < startPosition.z + numSpaces)
				{
					transform.position = newPosition;
				}
				else
				{
					transform.position = startPosition + Vector3.forward * numSpaces;
				}
				yield return null;
			}
			moving = false;
			break;
		case Bumper.Side.right:
			while (transform.position.x < startPosition.x + numSpaces)
			{
				moving = true;
				newPosition = transform.position + Vector3.right * Time.deltaTime * slideSpeed;
				if (newPosition.x < startPosition.x + numSpaces)
				{
					transform.position = newPosition;
				}
				else
				{
					transform.position = startPosition + Vector3.right * numSpaces;
				}
				yield return null;
			}
			moving = false;
			break;
		case Bumper.Side.down:
			while (transform.position.z > startPosition.z - numSpaces)
			{
				moving = true;
				newPosition = transform.position + Vector3.back * Time.deltaTime * slideSpeed;
				if (newPosition.z > startPosition.z - numSpaces)
				{
					transform.position = newPosition;
				}
				else
				{
					transform.position = startPosition + Vector3.back * numSpaces;
				}
				yield return null;
			}
			moving = false;
			break;
		case Bumper.Side.left:
			while (transform.position.x > startPosition.x - numSpaces)
			{
				moving = true;
				newPosition = transform.position + Vector3.left * Time.deltaTime * slideSpeed;
				if (newPosition.x > startPosition.x - numSpaces)
				{
					transform.position = newPosition;
				}
				else
				{
					transform.position = startPosition + Vector3.left * numSpaces;
				}
				yield return null;
			}
			moving = false;
			break;
		}
	}
}
