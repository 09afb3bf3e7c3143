using System.Reflection;
using UnityEngine;

/// <summary>
/// The main scene as the engine loads it: the prefabs, kept out of the scene, and the path
/// manager with its inspector values, a vertical dipole of length 1 in 20 samples.
/// </summary>
static class MainScene {

	public static SolbeDor_PathAndChargeManager Load () {
		GameObject chargePrefab = Scene.NewPrefab ();
		chargePrefab.tag = "ptCharge";
		chargePrefab.AddComponent<ptChargeManager> ();
		GameObject primitivePathPrefab = Scene.NewPrefab ();
		primitivePathPrefab.AddComponent<PrimitivePathController> ();

		SolbeDor_PathAndChargeManager manager = new GameObject ().AddComponent<SolbeDor_PathAndChargeManager> ();
		manager.verticleBool = true;
		manager.arrayResolution = 20;
		manager.dipoleLength = 1;
		manager.maxPosArrayLength = 300;
		// The inspector sets the private [SerializeField] fields.
		typeof (SolbeDor_PathAndChargeManager).GetField ("chargePrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (manager, chargePrefab);
		typeof (SolbeDor_PathAndChargeManager).GetField ("primitivePathPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (manager, primitivePathPrefab);
		return manager;
	}
}
