using UnityEngine;

/// <summary>
/// One stored charge path: the object that shows it and its parallel time, position, velocity
/// and acceleration arrays.
/// </summary>
[System.Serializable]
public class PathClass {

	public GameObject pathGameObject;
	public float[] timeArray;
	public Vector3[] positionArray;
	public Vector3[] velocityArray;
	public Vector3[] acclerationArray;

	public PathClass (GameObject pathGameObject, float[] timeArray, Vector3[] positionArray, Vector3[] velocityArray, Vector3[] acclerationArray) {
		this.pathGameObject = pathGameObject;
		this.timeArray = timeArray;
		this.positionArray = positionArray;
		this.velocityArray = velocityArray;
		this.acclerationArray = acclerationArray;
	}
}
