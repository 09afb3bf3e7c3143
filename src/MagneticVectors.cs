/*
 * Each frame, draws a cyan line from this object along a field vector built from a tracked
 * object's velocity. The vector is constantK / (constantC · d²) times the cross product of that
 * velocity with the unit vector pointing from the tracked object to this object, where d is the
 * distance between them.
 */
using UnityEngine;

public class MagneticVectors : MonoBehaviour {
	public GameObject rightControllerPosition;
	public Vector3 cVty;

	public float constantK = 1;
	public float constantC = 1;

	private float magnitude;
	private Vector3 curlyR;
	private float distance;
	private Vector3 direction;
	private LineRenderer BVectorLine;
	private Vector3 endPoint;
	private Vector3 theEndPoint;

	// Use this for initialization
	void Start () {
	BVectorLine = GetComponent<LineRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		OneChargeMagneticLine ();
	}

	public void OneChargeMagneticLine(){
		cVty = rightControllerPosition.GetComponent<SendInfo> ().velocityYY;
		magnitude = constantK / (constantC * Mathf.Pow (Vector3.Distance (rightControllerPosition.transform.position, transform.position), 2));
		curlyR = transform.position - rightControllerPosition.transform.position;
		distance = curlyR.magnitude;
		direction = curlyR / distance;

		// Example: velocity (1,0,0), this object 2 units above the tracked one along y, K = C = 1:
		// magnitude 0.25, direction (0,1,0), cross product (0,0,1), end offset (0,0,0.25).
		endPoint = magnitude * Vector3.Cross (cVty,direction);

		BVectorLine.material.color = Color.cyan;
		theEndPoint = transform.position + endPoint;
		BVectorLine.SetPosition (0, transform.position);
		BVectorLine.SetPosition (1, theEndPoint);


	}



}
