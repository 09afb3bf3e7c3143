/*
 * Spawns colour markers at the left controller, keeps them in allColorMarkerList, and later sets
 * their transparency or destroys them all. Update turns the inspector flags spawn and clear into
 * single calls and resets each flag, so it fires once. ChangeAlpha only stores alpha on each
 * marker's SolbeDor_ColorMarkerManager, which applies it to the material in its own Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;




public class SolbeDor_JumboTronManager : MonoBehaviour {

	[SerializeField]
	private GameObject colorMarkerPrefab;
	private GameObject _colorMarker;
	public GameObject leftController;

	public List<GameObject> allColorMarkerList;
	private GameObject[] tempArray;
	public SolbeDor_ColorMarkerManager[] allColorMarkerArray;
	private SolbeDor_ColorMarkerManager _marker;

	public bool spawn;
	public bool clear;

	void Update () {

		if (spawn) {
			SpawnColorMarker ();
			spawn = false;
		}

		if(clear){
			ClearJumboMarkers();
			clear = false;
		}

	}


	public void SpawnColorMarker(){

		_colorMarker = GameObject.Instantiate (colorMarkerPrefab);
		_colorMarker.name = "colorMarker";
		_colorMarker.transform.position = leftController.transform.position;
		_colorMarker.transform.rotation = gameObject.transform.rotation;
		allColorMarkerList.Add (_colorMarker);
	}



	public void ChangeAlpha(float newAlpha){

		tempArray = allColorMarkerList.ToArray ();

		for (int i = 0; i < allColorMarkerList.Count; i++) {

			_marker = tempArray [i].GetComponent<SolbeDor_ColorMarkerManager> ();
			_marker.alpha = newAlpha;

		}

	}
		

	public void ClearJumboMarkers(){

		// The list is copied first so that it can be emptied before the objects are destroyed.
		tempArray = allColorMarkerList.ToArray ();

		allColorMarkerList.Clear ();

		foreach (GameObject markerObject in tempArray) {

			Destroy (markerObject);

		}

	}







}
