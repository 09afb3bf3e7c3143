using UnityEngine;

/// <summary>
/// The primitive path prefab: samples one circle of radius dipoleLength about its position, in
/// the x-y plane, the way the path manager samples the dipole.
/// </summary>
public class PrimitivePathController : MonoBehaviour {

	public float dipoleLength;

	public float[] timeArray;
	public Vector3[] positionArray;
	public Vector3[] velocityArray;
	public Vector3[] accelerationArray;

	public void MakeCirclularPathArrays () {
		// With dt = π/10, 20 samples cover one full turn.
		float dt = Mathf.PI / 10;
		int arrayResolution = 20;

		timeArray = new float[arrayResolution];
		positionArray = new Vector3[arrayResolution];
		velocityArray = new Vector3[arrayResolution];
		accelerationArray = new Vector3[arrayResolution];

		for (int i = 0; i < arrayResolution; i++) {
			float t = i * dt;
			timeArray [i] = t;
			positionArray [i] = transform.position + dipoleLength * new Vector3 (Mathf.Cos (t), Mathf.Sin (t), 0);
			velocityArray [i] = dipoleLength * new Vector3 (-Mathf.Sin (t), Mathf.Cos (t), 0);
			accelerationArray [i] = -dipoleLength * new Vector3 (Mathf.Cos (t), Mathf.Sin (t), 0);
		}
	}
}
