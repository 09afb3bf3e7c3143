using UnityEngine;

/// <summary>
/// The point charge: stands on one sample of its path. While continuousMovement is set it moves
/// one sample forward every speedVisCounter frames, from the last sample back to the first;
/// nextSpot and previousSpot step it once.
/// </summary>
public class ptChargeManager : MonoBehaviour {

	public float[] timeArray;
	public Vector3[] positionArray;
	public Vector3[] velocityArray;
	public Vector3[] acclerationArray;

	public int counter;
	public bool continuousMovement;
	public bool nextSpot;
	public bool previousSpot;
	public int speedVisCounter = 1;
	private int frameCounter;

	// The sample the charge stands on, where the field planes start.
	public int currentSpot {
		get { return counter; }
	}

	// Update is called once per frame
	void Update () {
		if (continuousMovement) {
			frameCounter += 1;
			if (frameCounter >= speedVisCounter) {
				frameCounter = 0;
				Step (1);
			}
		}

		if (nextSpot) {
			Step (1);
			nextSpot = false;
		}

		if (previousSpot) {
			Step (-1);
			previousSpot = false;
		}

		transform.position = positionArray [counter];
	}

	void Step (int step) {
		counter = (counter + step + positionArray.Length) % positionArray.Length;
	}
}
