using UnityEngine;




/// <summary>
/// Sits on each colour marker: applies alpha to its Renderer's material colour, keeping r, g and b.
/// </summary>
public class SolbeDor_ColorMarkerManager : MonoBehaviour {

	public float alpha = 1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Color markerColor = GetComponent<Renderer> ().material.color;
		markerColor.a = alpha;
		GetComponent<Renderer> ().material.color = markerColor;
	}
}
