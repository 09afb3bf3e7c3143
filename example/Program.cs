// Plays the Unity engine's part for the main scene: loads it, then runs its frames while the
// user sets the inspector flags and presses the remote's buttons.
using System;
using System.IO;
using UnityEngine;

SolbeDor_PathAndChargeManager manager = MainScene.Load ();

GameObject planeObject = new GameObject ();
planeObject.transform.position = new Vector3 (0, 0, 1);
planeObject.AddComponent<Renderer> ();
PlaneColorManager plane = planeObject.AddComponent<PlaneColorManager> ();
plane.meshResolution = 64;
plane.alpha = 0.5f;
plane.toogleCoulomb = true;
plane.S = 1;
plane.V = 1;
plane.colorScalar = 0.8f;
plane.firstPass = true;
plane.GO = true;

manager.test = true;
Scene.RunFrame ();
manager.testSpawn = true;
Scene.RunFrame ();
manager.RemotePlayCharge ();
plane.beginColor = true;
int frames = 2;
// The first pass ends once every path sample has been seen; the next move colours the texture.
while (plane.firstPass) {
	Scene.RunFrame ();
	frames++;
}
Scene.RunFrame ();
frames++;

Console.WriteLine ("minI " + plane.minI + ", maxI " + plane.maxI + ", frames " + frames);

Texture2D texture = planeObject.GetComponent<Renderer> ().material.mainTexture;
string imagePath = args.Length > 0 ? args [0] : "plane.ppm";
using (BinaryWriter image = new BinaryWriter (File.Create (imagePath))) {
	image.Write (System.Text.Encoding.ASCII.GetBytes ("P6\n" + texture.width + " " + texture.height + "\n255\n"));
	for (int y = texture.height - 1; y >= 0; y--) {
		for (int x = 0; x < texture.width; x++) {
			Color pixel = texture.GetPixel (x, y);
			image.Write (new byte[] { (byte)(pixel.r * 255), (byte)(pixel.g * 255), (byte)(pixel.b * 255) });
		}
	}
}
Console.WriteLine ("wrote " + imagePath);
