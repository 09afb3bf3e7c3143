using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The path the user traced with the controller: the time, position and velocity of each sample.
/// </summary>
public class MeshLineRenderer3 : MonoBehaviour {

	public List<float> controllerTimes = new List<float> ();
	public List<Vector3> controllerPoints = new List<Vector3> ();
	public List<Vector3> controllerVelcties = new List<Vector3> ();
}
