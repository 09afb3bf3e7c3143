/*
 * Colours a texture with the retarded-time electric and magnetic field of one moving point charge,
 * using the arrays of the object tagged "ptCharge". PopulateDataArrays copies those arrays and
 * allocates the buffers. While firstPass is set, each change of the charge's counter computes the
 * whole grid for that index and stores it along with its minimum and maximum. After
 * timeArray.Length passes, the global range is fixed and firstPass is cleared. From then on, with
 * GO set, each counter change only recolours the texture from the stored grid.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class planeColorManagerBackup2 : MonoBehaviour {

	[Header("Testing:")]
	public bool poop;
	public bool GO;
	public bool changePosition;
	public bool firstPass;
	public bool arrayBool;

	[Header("Data Arrays:")]
	public float[] timeArray;
	public Vector3[] positionArray;
	public Vector3[] velocityArray;
	public Vector3[] accelerationArray;

	public float[] velocityArrayAbs;
	public float[] accelerationArrayAbs;
	public float[] maxEValueArray;
	public float[] minEValueArray;

	[Header("Calculation Parameters:")]
	public float Eo;
	/// <summary>
	/// alpha plays the role of 1/c and is set so that alpha times the fastest speed equals
	/// vMaxTarget. For example, a top speed of 5 with vMaxTarget 0.5 gives 0.1.
	/// </summary>
	public float alpha;
	public float vMaxTarget;
	public bool toogleCoulomb;
	public GameObject ptCharge;
	private float r;
	private float time;
	private float timeRet;
	public int currentIndex;
	public int prevCurrentIndex;
	public int retIndex;
	private Vector3 curlyr;
	private Vector3 rhat;
	private Vector3 u;
	private Vector3 electricField;
	private Vector3 magneticField;
	private Vector3 poyntingField;
	private float F1;
	private float F2;
	private float EIntensity;

	private float Aa;
	private float Bb;
	private Vector3 Cc;
	private Vector3 Dd;

	[Header("Visualization Controls:")]
	public int meshResolution; 
	public float rgbR;
	public float rgbG;
	[Header("Calculations Variables:")]
	private Texture2D jumboTexture;
	public Vector3 meshOrigin;
	private Vector3 pixelPosition;
	private Color testcolor;
	public int maxCounter;
	public float pixelScale;
	private int xGrid;
	private int yGrid;
	private float[] allEvalueArray;
	private float[] EValueArray;
	public float maxI;
	public float minI;
	private float zFloat;
	private int retTimeCounter;


	private float F3;
	private float F0;
	public int speedCounter;
	public int frameSpeed;


	public float S;
	public float V;
	public float colorScalar;

	private Dictionary<int, float[]> flipBookZValues;

	private float[] zValuesOneScene;

	private int pixelCounter;

	public float pixelTester;

	public float[] testZValues;

	public float[] debugZValues;

	public bool TESTDICT;
	public bool Test2;

	public int key1;
	public int key2;
	public int key3;

	public int spot1;
	public int spot2;
	public int spot3;

	public float[,] flipBookNestedArray;

	public float pixelMultiplier;



	void Start () {
		jumboTexture = new Texture2D(meshResolution,meshResolution);
		GetComponent<Renderer>().material.mainTexture = jumboTexture;
		jumboTexture.Apply ();
		maxCounter = 0;
		PixelToPositionInitializer ();
		speedCounter = 1;

	
}
	
	// Update is called once per frame
	void Update () {



		//	STAGE ONE INITIALIZATION

		if (ptCharge == null && arrayBool) {
			PopulateDataArrays ();
			arrayBool = false;
		}
			




		//	STAGE TWO SETTING SCALARS 
		if (firstPass && ptCharge != null) {

			// Stage two needs firstPass switched on from outside, because PopulateDataArrays does
			// not set it.
			currentIndex = ptCharge.GetComponent<ptChargeManager> ().counter;
			if (currentIndex != prevCurrentIndex) {
				SetEMaxMinFlipBook ();
				prevCurrentIndex = currentIndex;
			}
		}
		//	STAGE THREE FLIP BOOK
		if (ptCharge != null && GO && !firstPass) {

			currentIndex = ptCharge.GetComponent<ptChargeManager> ().counter;
			if (currentIndex != prevCurrentIndex) {

				GenerateImage ();
				prevCurrentIndex = currentIndex;
			}
		}
		//	EXTRAS



		if (changePosition) {

			PixelToPositionInitializer ();
			changePosition = false;
		}




		//			TESTING 


		if (poop) {
			PopulateDataArrays ();
			poop = false;
		}

		// The dictionary lookups throw for any key that was not computed in the first pass. Test2
		// copies one grid into the inspector field and stops the logging.
		if (TESTDICT) {
			Debug.Log (flipBookZValues [key1] [spot1]);
			Debug.Log (flipBookZValues [key2] [spot2]);
			Debug.Log (flipBookZValues [key3] [spot3]);
			float MyFloat1 = flipBookZValues [key3] [spot3];
			Debug.Log (MyFloat1);


			if (Test2) {
				debugZValues = flipBookZValues [key1];
				TESTDICT = false;
			}


		}


		speedCounter++;



	}


	//Pixel to Position Methods

	public void PixelToPositionInitializer(){ //initilize the orgin and scale of the texture/pixels

		// For example, localScale.x 2, meshResolution 100 and pixelMultiplier 1 give a pixelScale
		// of 0.2. meshOrigin then lies 10 units up in x and 10 down in y from the centre, and the
		// pixels step back across the grid at constant z.
		pixelScale = (transform.localScale.x / meshResolution)*10*pixelMultiplier; //TENX SCALAR IS TEMP

		float xMeshOrigin = transform.position.x + (pixelScale * (meshResolution / 2));
		float yMeshOrigin = transform.position.y - (pixelScale * (meshResolution / 2));
		float zMeshOrigin = transform.position.z;
		meshOrigin = new Vector3 (xMeshOrigin, yMeshOrigin,zMeshOrigin);
	}







	public void PopulateDataArrays(){


		ptCharge = GameObject.FindGameObjectWithTag ("ptCharge");

		if (ptCharge != null) {

			currentIndex = ptCharge.GetComponent<ptChargeManager> ().currentSpot;
			prevCurrentIndex = currentIndex;
			positionArray = ptCharge.GetComponent<ptChargeManager> ().positionArray;
			velocityArray = ptCharge.GetComponent <ptChargeManager> ().velocityArray;
			accelerationArray = ptCharge.GetComponent <ptChargeManager> ().acclerationArray;

			timeArray = ptCharge.GetComponent <ptChargeManager> ().timeArray;

			allEvalueArray = new float[meshResolution * meshResolution];
			maxEValueArray = new float[timeArray.Length];
			minEValueArray = new float[timeArray.Length];

			flipBookZValues = new Dictionary<int,float[]> ();
			maxCounter = 0;

			flipBookNestedArray = new float[timeArray.Length,(meshResolution*meshResolution)];


			velocityArrayAbs = new float[velocityArray.Length];
			accelerationArrayAbs = new float[accelerationArray.Length];


			// The acceleration array must be at least as long as the velocity array, because both
			// share this loop's bound.
			for (int i = 0; i < velocityArrayAbs.Length; i++) {
				velocityArrayAbs [i] = velocityArray [i].magnitude;
				accelerationArrayAbs [i] = accelerationArray[i].magnitude;
			}

			alpha = vMaxTarget / velocityArrayAbs.Max ();

		}


	}

	/// <summary>
	/// This is the first-pass step for the current index. It evaluates the field at every pixel and
	/// records the grid both as a dictionary copy and as a row of flipBookNestedArray.
	/// </summary>
	private void SetEMaxMinFlipBook(){



		for (int colorPixelX = 0; colorPixelX < jumboTexture.width; colorPixelX++) {
			for (int colorPixelY = 0; colorPixelY < jumboTexture.height; colorPixelY++) {

				pixelPosition.x = meshOrigin.x- (colorPixelX)*(pixelScale); 		
				pixelPosition.y = meshOrigin.y + (colorPixelY)*(pixelScale);		
				pixelPosition.z = meshOrigin.z;

				EIntensity = CalculateEandBFull (pixelPosition);


				// The pixel index is column-major: with meshResolution 64, pixel (2, 5) is 133.
				int pixelCounter = colorPixelX * meshResolution + colorPixelY;
				allEvalueArray [pixelCounter] = EIntensity;
			
				flipBookNestedArray [currentIndex, pixelCounter] = EIntensity;
			}
		}
			


		// allEvalueArray is reused on every pass, so the dictionary needs its own copy. Add throws
		// if the same index is computed twice.
		float[] tempzValues = new float[allEvalueArray.Length];
		System.Array.Copy (allEvalueArray, tempzValues, allEvalueArray.Length);
		flipBookZValues.Add (currentIndex, tempzValues);

		// The value is stored by pass count, not by index.
		maxEValueArray [maxCounter] = Mathf.Max (allEvalueArray);
		minEValueArray [maxCounter] = Mathf.Min (allEvalueArray);


		maxCounter++;


		if (maxCounter == timeArray.Length) {
			maxI = maxEValueArray.Max ();
			minI = minEValueArray.Min ();
			firstPass = false;
		}
	}

	public float CalculateEandBFull(Vector3 markerPos){

		time = timeArray[currentIndex];


		F1 = 1;
		F2 = 1;




		// Walks back to find the retarded sample. F(k) = (time - t_k) - alpha * distance to p_k is
		// not positive at the current sample. The loop stops when F at k and at k-1 differ in sign
		// or one of them is zero, and the decrement leaves retIndex at k-1.
		retTimeCounter = currentIndex;
		while (F1 * F2 > 0) {

			// Below index 3 the search stops, and retIndex ends as the current index.
			if (retTimeCounter < 3) {
				retTimeCounter = currentIndex;
				break;
			}

			F1 = (time - timeArray [retTimeCounter]) - (alpha * Mathf.Sqrt(Vector3.Dot((markerPos - positionArray[retTimeCounter]), (markerPos - positionArray[retTimeCounter]))));
			F2 = (time - timeArray [retTimeCounter-1]) - (alpha * Mathf.Sqrt(Vector3.Dot((markerPos - positionArray[retTimeCounter-1]), (markerPos - positionArray[retTimeCounter-1]))));

			retTimeCounter--;
		}

		retIndex = retTimeCounter;


		curlyr = markerPos - positionArray [retIndex];

		rhat = curlyr / Mathf.Sqrt(Vector3.Dot(curlyr, curlyr));

		u = rhat - alpha * velocityArray [retIndex];




		// Cc is the velocity term and Dd is the acceleration term. Dd is all that remains when
		// toogleCoulomb is off.
		Aa = 1;
		Bb = (Mathf.Sqrt(Vector3.Dot (curlyr, curlyr)) / Mathf.Pow (Vector3.Dot ((curlyr), (u)), 3));
		Cc = (1 - (alpha*alpha) * Vector3.Dot ((velocityArray [retIndex]), (velocityArray [retIndex]))) * u;
		Dd = (alpha*alpha*alpha) * Vector3.Cross (curlyr, (Vector3.Cross(u,accelerationArray [retIndex])));


		if (toogleCoulomb) {
			electricField = Aa * Bb*(Cc + Dd);
		} else {
			electricField = Aa * Bb * Dd;
		}


		magneticField = Vector3.Cross (rhat, electricField);
		poyntingField = Vector3.Cross (electricField, magneticField);

		// With toogleCoulomb off and zero acceleration, as at a traced path's last sample, E is
		// zero and the log is negative infinity.
		return Mathf.Log(Vector3.Dot (electricField, electricField)+Vector3.Dot(magneticField,magneticField));

	}


	// the O(n^2) method of EIntensity calculate
	public void CalculateAllElectricIntensities(){

		// Computes the field live for every pixel instead of reading the stored grid.
		for (int colorPixelX = 0; colorPixelX < jumboTexture.width; colorPixelX++) {
			for (int colorPixelY = 0; colorPixelY < jumboTexture.height; colorPixelY++) {

				pixelPosition.x = (meshOrigin.x - ((colorPixelX) * (pixelScale)));
				pixelPosition.y = (meshOrigin.y + ((colorPixelY) * (pixelScale)));
				pixelPosition.z = meshOrigin.z;

				EIntensity = CalculateEandBFull (pixelPosition);

				// SetPixel resolves out-of-range coordinates through the wrap mode. A new texture
				// repeats, so these coordinates land on (colorPixelX, colorPixelY).
				xGrid = jumboTexture.width + colorPixelX;
				yGrid = jumboTexture.height + colorPixelY; 
				// The intensity is normalised against the first-pass range, inverted and used as
				// hue. For example, minI -2, maxI 6 and intensity 4 give 0.25 times colorScalar.
				zFloat = Mathf.Abs (1 - (((EIntensity - minI) / (maxI - minI)))) * colorScalar;
				testcolor.r = zFloat;
				testcolor.g = zFloat;
				testcolor.b = zFloat;

				jumboTexture.SetPixel (xGrid, yGrid, Color.HSVToRGB (zFloat,S,V));

					
			}
		}
		jumboTexture.Apply ();
	}


	//flipbook method that colorize using a precalvualted matrix 
	public void GenerateImage(){

		for (int colorPixelX = 0; colorPixelX < jumboTexture.width; colorPixelX++) {
			for (int colorPixelY = 0; colorPixelY < jumboTexture.height; colorPixelY++) {

				pixelCounter = colorPixelX * meshResolution + colorPixelY;

				// Rows that the first pass never reached still hold zero.
				EIntensity = flipBookNestedArray [currentIndex, pixelCounter];

				xGrid = jumboTexture.width + colorPixelX;
				yGrid = jumboTexture.height + colorPixelY; 
				zFloat = Mathf.Abs (1 - (((EIntensity - minI) / (maxI - minI)))) * colorScalar;
				testcolor.r = zFloat;
				testcolor.g = zFloat;
				testcolor.b = zFloat;

				jumboTexture.SetPixel (xGrid, yGrid, Color.HSVToRGB (zFloat,S,V));


			}
		}
		jumboTexture.Apply ();
	}








	/// <summary>
	/// alpha is recomputed from this value only in PopulateDataArrays.
	/// </summary>
	public void ChangeVMax(float newVMax){
		vMaxTarget = newVMax;
	}



}
