/*
 * Sits on a child of a grid piece, one for each side. Each frame it casts a short ray from the
 * middle of the piece to just past its face on that side and sets wasHit when something is there.
 * TryMovingCollider pushes what was hit through its Slider without chaining, so a push moves one
 * piece at most; a wall has no Slider and never moves.
 */
using UnityEngine;

public class Bumper : MonoBehaviour {
	public enum Side {up, right, down, left};
	public Side side;
	public bool wasHit;
	RaycastHit hit;

	// Update is called once per frame
	void Update () {
		Vector3[] directions = {Vector3.forward, Vector3.right, Vector3.back, Vector3.left};
		wasHit = Physics.Raycast(new Ray(transform.position + Vector3.up * 0.45f, directions[(int)side]), out hit, 0.75f);
	}

	public bool TryMovingCollider(Side side)
	{
		Slider slider = hit.collider.GetComponent<Slider>();
		return slider != null && slider.CheckSideAndMove(side, false);
	}
}
