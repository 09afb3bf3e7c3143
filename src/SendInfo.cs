using UnityEngine;

/// <summary>
/// Sits on the controller: velocityYY is how far it moved since the last frame, per second.
/// </summary>
public class SendInfo : MonoBehaviour {

	public Vector3 velocityYY;
	private Vector3 lastPosition;

	// Use this for initialization
	void Start () {
		lastPosition = transform.position;
	}

	// Update is called once per frame
	void Update () {
		velocityYY = (transform.position - lastPosition) / Time.deltaTime;
		lastPosition = transform.position;
	}
}
