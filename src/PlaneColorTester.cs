using UnityEngine;

public class PlaneColorTester : MonoBehaviour {

	// Use this for initialization


	public Texture2D texture;
	void Start () {
		Texture2D texture = new Texture2D (64, 64);
		GetComponent<Renderer>().material.mainTexture = texture;

		// Colours the centre and four corners of the 64x64 texture.
		texture.SetPixel (32, 32, Color.red);
		texture.SetPixel (0, 0, Color.blue);
		texture.SetPixel (0, 63, Color.green);
		texture.SetPixel (63, 0, Color.yellow);
		texture.SetPixel (63, 63, Color.black);
		// SetPixel changes show only after Apply uploads them.
		texture.Apply ();
	 
}
	
	// Update is called once per frame
	void Update () {
		
	}
}
