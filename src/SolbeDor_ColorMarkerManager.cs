using UnityEngine;




/// <summary>
/// Component whose lifecycle methods are empty; attaching it does nothing.
/// </summary>
public class SolbeDor_ColorMarkerManager : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
