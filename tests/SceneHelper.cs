using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's scene is one for the whole process.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Loads the scene as the engine does and sets the private [SerializeField] fields as the
/// inspector does.
/// </summary>
static class SceneHelper {

	public static void SetField (object target, string name, object value) {
		target.GetType ().GetField (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (target, value);
	}

	public static object GetField (object target, string name) {
		return target.GetType ().GetField (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (target);
	}

	public static void Frames (int count) {
		for (int i = 0; i < count; i++) {
			Scene.RunFrame ();
		}
	}

	public static Texture2D Texture (Component plane) {
		return plane.GetComponent<Renderer> ().material.mainTexture;
	}

	// A new main scene, as the example loads it, with its path manager started.
	public static SolbeDor_PathAndChargeManager PathManager () {
		Scene.Clear ();
		SolbeDor_PathAndChargeManager manager = MainScene.Load ();
		Scene.RunFrame ();
		return manager;
	}

	// A dipole path and one charge on it, playing; it moves from the next frame on.
	public static ptChargeManager MovingCharge (SolbeDor_PathAndChargeManager manager) {
		manager.test = true;
		Scene.RunFrame ();
		manager.testSpawn = true;
		Scene.RunFrame ();
		manager.RemotePlayCharge ();
		return manager.allPtChargeArray [0];
	}

	// An 8 by 8 field plane at z = 1 over a charge on a dipole of length 2, loaded by its
	// loadFlag in the last frame run; the plane has not yet seen the charge move.
	public static T LoadedPlane<T> (string loadFlag, Action<T> configure = null) where T : MonoBehaviour, new () {
		SolbeDor_PathAndChargeManager manager = PathManager ();
		manager.dipoleLength = 2;
		GameObject planeObject = new GameObject ();
		planeObject.transform.position = new Vector3 (0, 0, 1);
		planeObject.AddComponent<Renderer> ();
		T plane = planeObject.AddComponent<T> ();
		(string, object)[] inspector = { ("meshResolution", 8), ("resolution", 8), ("pixelMultiplier", 1f), ("alpha", 0.5f), ("toogleCoulomb", true), ("S", 1f), ("V", 1f), ("colorScalar", 0.8f), ("firstPass", true), ("GO", true) };
		foreach ((string name, object value) in inspector) {
			typeof (T).GetField (name)?.SetValue (plane, value);
		}
		configure?.Invoke (plane);
		MovingCharge (manager);
		SetField (plane, loadFlag, true);
		Scene.RunFrame ();
		return plane;
	}
}
