/*
 * Checks the path manager: sampling of dipole and circular paths, trimming of a traced path, one
 * charge per path, the remote's play, pause, step and pace buttons, and clearing. Charges must
 * share their path's arrays by reference, which Assert.Same checks.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneHelper;

public class PathAndChargeTests {

	/// <summary>
	/// Float trigonometry won't match exactly, so vectors count as equal within a distance of 1e-4.
	/// </summary>
	static void Near (Vector3 expected, Vector3 actual) {
		Assert.True ((expected - actual).magnitude < 1e-4f, expected + " != " + actual);
	}

	[Fact]
	public void DipolePathIsSampledAndDrawn () {
		SolbeDor_PathAndChargeManager manager = PathManager ();
		manager.test = true;
		Frames (1);
		PathClass path = Assert.Single (manager.allPathList);
		Assert.Equal (20, path.timeArray.Length);
		// At t = 3π/10 the vertical dipole of length 1 sits at (0, cos t, 0), with velocity and
		// acceleration its first and second derivatives along y.
		Near (new Vector3 (0, Mathf.Cos (3 * Mathf.PI / 10), 0), path.positionArray [3]);
		Near (new Vector3 (0, -Mathf.Sin (3 * Mathf.PI / 10), 0), path.velocityArray [3]);
		Near (new Vector3 (0, -Mathf.Cos (3 * Mathf.PI / 10), 0), path.acclerationArray [3]);
		LineRenderer line = path.pathGameObject.GetComponent<LineRenderer> ();
		Assert.Equal (20, line.positionCount);
		Assert.Equal (path.positionArray [19], line.GetPosition (19));

		manager.verticleBool = false;
		manager.horizontalBool = true;
		manager.SpawnDipolePath ();
		// horizontalBool moves the same oscillation onto the z axis.
		Near (new Vector3 (0, 0, Mathf.Cos (3 * Mathf.PI / 10)), manager.allPathList [0].positionArray [3]);
	}

	[Fact]
	public void EarlierPathsAreRemovedUnlessMultiplePaths () {
		SolbeDor_PathAndChargeManager manager = PathManager ();
		manager.SpawnDipolePath ();
		GameObject first = manager.allPathList [0].pathGameObject;
		manager.SpawnDipolePath ();
		// Without multiplePaths a new path destroys the old one, which then compares equal to
		// null.
		Assert.Single (manager.allPathList);
		Assert.True (first == null);

		manager.multiplePaths = true;
		manager.SpawnDipolePath ();
		Assert.Equal (2, manager.allPathList.Count);
	}

	[Fact]
	public void CircularPathLiesAboutPrimitiveOriginAndCarriesACharge () {
		SolbeDor_PathAndChargeManager manager = PathManager ();
		manager.dipoleLength = 2;
		manager.primitiveOrigin = new Vector3 (1, 0, 0);
		manager.SpawnCircularePath ();
		PathClass path = Assert.Single (manager.allPathList);
		Assert.Equal (20, path.positionArray.Length);
		// Every sample lies 2, the dipole length, from primitiveOrigin (1, 0, 0).
		Assert.All (path.positionArray, p => Assert.Equal (2, Vector3.Distance (p, new Vector3 (1, 0, 0)), 4));

		manager.testSpawn = true;
		Frames (2);
		ptChargeManager charge = Assert.Single (manager.allPtChargeArray);
		Assert.Same (path.positionArray, charge.positionArray);
	}

	[Fact]
	public void TracedPathIsTrimmedAndStoredWithDifferencedAccelerations () {
		SolbeDor_PathAndChargeManager manager = PathManager ();
		GameObject traced = new GameObject ();
		traced.tag = "path";
		MeshLineRenderer3 line = traced.AddComponent<MeshLineRenderer3> ();
		for (int i = 0; i < 7; i++) {
			line.controllerTimes.Add (i * 0.1f);
			line.controllerPoints.Add (new Vector3 (i, 0, 0));
			line.controllerVelcties.Add (new Vector3 (i * i, 0, 0));
		}
		manager.maxPosArrayLength = 3;
		manager.testSpawn = true;
		Frames (1);
		PathClass trimmed = Assert.Single (manager.allPathList);
		// Seven samples over a limit of 3 halve once to 3, keeping every second: times 0, 0.2,
		// 0.4. Velocities x = i² give 20 = (4 − 0) / 0.2 and 60 = (16 − 4) / 0.2, while index 0
		// keeps (1 − 0) / 0.1 = 10.
		Assert.Equal (new[] { 0, 0.2f, 0.4f }, trimmed.timeArray);
		Assert.Equal (new[] { 0f, 2, 4 }, trimmed.positionArray.Select (p => p.x));
		// Index 0 keeps the forward difference, the rest are backward differences over 0.2 s.
		Assert.Equal (new[] { 10f, 20, 60 }, trimmed.acclerationArray.Select (a => a.x), new Tolerance ());
		Assert.Same (trimmed.positionArray, manager.allPtChargeArray [0].positionArray);
		// A second SpawnPtCharges adds no path and leaves one charge.
		manager.SpawnPtCharges ();
		Assert.Single (manager.allPathList);
		Assert.Single (manager.allPtChargeArray);

		// The static charge stores the whole path on the traced object itself, with forward
		// differences (v[i+1] − v[i]) / 0.1 = 10, 30, …, 110 and 0 for the last sample.
		manager.SpawnStaticPtCharge ();
		PathClass whole = manager.allPathList [1];
		Assert.Same (traced, whole.pathGameObject);
		Assert.Equal (new[] { 10f, 30, 50, 70, 90, 110, 0 }, whole.acclerationArray.Select (a => a.x), new Tolerance ());
	}

	[Fact]
	public void TrimmingHalvesUntilWithinTheLimit () {
		SolbeDor_PathAndChargeManager manager = PathManager ();
		MeshLineRenderer3 line = new GameObject ().AddComponent<MeshLineRenderer3> ();
		line.gameObject.tag = "path";
		for (int i = 0; i < 1000; i++) {
			line.controllerTimes.Add (i);
			line.controllerPoints.Add (new Vector3 (i, 0, 0));
			line.controllerVelcties.Add (new Vector3 (i, 0, 0));
		}
		manager.SpawnPtCharges ();
		PathClass path = manager.allPathList [0];
		// 1000 samples halve to 500, still over the limit, then to 250; keeping every fourth makes
		// the last 249 × 4 = 996.
		Assert.Equal (250, path.timeArray.Length);
		Assert.Equal (996, path.positionArray [249].x);
	}

	[Fact]
	public void SpawningPutsOneChargeOnEachPathAndReplacesEarlierCharges () {
		SolbeDor_PathAndChargeManager manager = PathManager ();
		manager.multiplePaths = true;
		manager.SpawnDipolePath ();
		manager.SpawnCircularePath ();
		manager.SpawnPtCharges ();
		ptChargeManager[] first = manager.allPtChargeArray;
		manager.testSpawn = true;
		Frames (1);
		// testSpawn destroys the earlier charges and makes one per path; at one step per frame,
		// four frames put each on sample 4.
		Assert.All (first, c => Assert.True (c == null));
		Assert.Equal (2, manager.allPtChargeArray.Length);

		manager.RemotePlayCharge ();
		Frames (4);
		for (int i = 0; i < 2; i++) {
			ptChargeManager charge = manager.allPtChargeArray [i];
			Assert.Same (manager.allPathList [i].timeArray, charge.timeArray);
			Assert.Equal (4, charge.counter);
			Assert.Equal (manager.allPathList [i].positionArray [4], charge.transform.position);
		}
	}

	[Fact]
	public void RemoteButtonsPlayPauseStepAndPaceTheCharge () {
		SolbeDor_PathAndChargeManager manager = PathManager ();
		ptChargeManager charge = MovingCharge (manager);
		for (int i = 1; i <= 20; i++) {
			Frames (1);
			// Twenty frames wrap the counter from 19 back to 0.
			Assert.Equal (i % 20, charge.counter);
			Assert.Equal (charge.positionArray [i % 20], charge.transform.position);
		}

		manager.RemotePauseCharge ();
		Frames (2);
		Assert.Equal (0, charge.counter);
		manager.RemoteChargeBackwards ();
		Frames (1);
		// Stepping back from 0 wraps through (0 − 1 + 20) % 20 = 19.
		Assert.Equal (19, charge.counter);
		manager.RemoteChargeForward ();
		Frames (1);
		Assert.Equal (0, charge.counter);

		// Play resumes; at pace 3 the charge waits two frames and steps on the third, and a second
		// press holds it at 1.
		manager.RemotePausePlayCharge ();
		manager.ChangeVisualSpeed (3);
		Frames (2);
		Assert.Equal (0, charge.counter);
		Frames (1);
		Assert.Equal (1, charge.counter);
		manager.RemotePausePlayCharge ();
		Frames (3);
		Assert.Equal (1, charge.counter);

		manager.ChangeDipoleLength (2);
		manager.SpawnDipolePath ();
		// A dipole of length 2 starts at (0, 2 cos 0, 0).
		Near (new Vector3 (0, 2, 0), manager.allPathList [0].positionArray [0]);
	}

	[Fact]
	public void ClearDestroysEveryPathAndCharge () {
		SolbeDor_PathAndChargeManager manager = PathManager ();
		ptChargeManager charge = MovingCharge (manager);
		GameObject path = manager.allPathList [0].pathGameObject;
		manager.ClearPathAndCharges ();
		Assert.True (path == null && charge == null);
		Assert.Empty (manager.allPathList);
		Assert.Empty (manager.allPtChargeArray);
		// No ptCharge-tagged object remains; the prefab is outside the scene, so it isn't found.
		Assert.Null (GameObject.FindGameObjectWithTag ("ptCharge"));
	}

	class Tolerance : System.Collections.Generic.IEqualityComparer<float> {
		/// <summary>
		/// Floats match within 1e-3, relative to a when |a| exceeds 1; the constant hash sends
		/// every pair to Equals.
		/// </summary>
		public bool Equals (float a, float b) { return System.Math.Abs (a - b) < 1e-3f * System.Math.Max (1, System.Math.Abs (a)); }
		public int GetHashCode (float f) { return 0; }
	}
}
