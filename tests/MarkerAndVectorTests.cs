/*
 * Checks the two marker managers through one generic routine, the magnetic line drawn from a
 * moving controller, and the tester's colours; each test clears the static scene first so objects
 * left by other tests don't leak in.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneHelper;

public class MarkerAndVectorTests {

	// Both marker managers: spawn at the left controller, ChangeAlpha, clear.
	static void MarkersSpawnFadeAndClear<T> () where T : MonoBehaviour, new () {
		Scene.Clear ();
		GameObject markerPrefab = Scene.NewPrefab ();
		markerPrefab.AddComponent<SolbeDor_ColorMarkerManager> ();
		markerPrefab.AddComponent<Renderer> ();
		GameObject leftController = new GameObject ();
		leftController.transform.position = new Vector3 (0.5f, 1, 2);
		T manager = new GameObject ().AddComponent<T> ();
		manager.transform.rotation = new Quaternion { y = 0.6f, w = 0.8f };
		SetField (manager, "colorMarkerPrefab", markerPrefab);
		// dynamic reaches the managers' members by name, as T is known only as a MonoBehaviour.
		dynamic remote = manager;
		remote.leftController = leftController;

		// Two triggers, each followed by a frame, must give two markers at the controller carrying
		// the manager's rotation.
		remote.spawn = true;
		Frames (1);
		remote.spawn = true;
		Frames (1);
		List<GameObject> markers = remote.allColorMarkerList;
		Assert.Equal (2, markers.Count);
		foreach (GameObject marker in markers) {
			Assert.Equal ("colorMarker", marker.name);
			Assert.Equal (leftController.transform.position, marker.transform.position);
			Assert.Equal (manager.transform.rotation, marker.transform.rotation);
		}

		remote.ChangeAlpha (0.3f);
		Frames (1);
		// Each marker has its own material, as the stub's Renderer copy gives, so every one must
		// turn white at alpha 0.3.
		Assert.All (markers, m => Assert.Equal (new Color (1, 1, 1, 0.3f), m.GetComponent<Renderer> ().material.color));

		GameObject[] spawned = markers.ToArray ();
		remote.clear = true;
		Frames (1);
		// Clear empties the same list instance and destroys each marker, which then compares equal
		// to null.
		Assert.Empty (markers);
		Assert.All (spawned, m => Assert.True (m == null));
	}

	[Fact]
	public void JumboTronMarkersSpawnFadeAndClear () {
		MarkersSpawnFadeAndClear<SolbeDor_JumboTronManager> ();
	}

	[Fact]
	public void RemoteControlMarkersSpawnFadeAndClear () {
		MarkersSpawnFadeAndClear<SolbeDor_RemoteControlManager> ();
	}

	[Fact]
	public void MagneticLineFollowsTheMovingController () {
		Scene.Clear ();
		// With deltaTime 0.1, each 0.1 step gives SendInfo a velocity of (0, 1, 0) and the
		// controller ends level with the line at y = 0; the expected end offset (0, 0, −1) equals
		// that velocity crossed with (1, 0, 0).
		Time.deltaTime = 0.1f;
		GameObject controller = new GameObject ();
		controller.AddComponent<SendInfo> ();
		controller.transform.position = new Vector3 (0, -0.3f, 0);
		GameObject lineObject = new GameObject ();
		lineObject.transform.position = new Vector3 (1, 0, 0);
		LineRenderer line = lineObject.AddComponent<LineRenderer> ();
		lineObject.AddComponent<MagneticVectors> ().rightControllerPosition = controller;

		Frames (1);
		for (int i = 0; i < 3; i++) {
			controller.transform.position += new Vector3 (0, 0.1f, 0);
			Frames (1);
		}
		Assert.Equal (new Vector3 (1, 0, 0), line.GetPosition (0));
		Vector3 end = line.GetPosition (1);
		Assert.True ((end - new Vector3 (1, 0, -1)).magnitude < 1e-4f, end.ToString ());
		Assert.Equal (Color.cyan, line.material.color);
	}

	[Fact]
	public void TesterColoursTheCentreAndCorners () {
		Scene.Clear ();
		GameObject plane = new GameObject ();
		plane.AddComponent<Renderer> ();
		plane.AddComponent<PlaneColorTester> ();
		Frames (1);
		Texture2D texture = Texture (plane.transform);
		Assert.Equal (64, texture.width);
		Assert.Equal (Color.red, texture.GetPixel (32, 32));
		Assert.Equal (new[] { Color.blue, Color.green, Color.yellow, Color.black }, new[] { texture.GetPixel (0, 0), texture.GetPixel (0, 63), texture.GetPixel (63, 0), texture.GetPixel (63, 63) });
	}
}
