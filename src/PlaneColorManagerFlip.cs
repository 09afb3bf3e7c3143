/*
 * Shows a point charge's Liénard–Wiechert intensity on this plane as a flip book: a first pass
 * computes and stores every pixel's intensity for each charge frame, and later frames are drawn
 * from storage instead of being recomputed. PopulateDataArrays fetches the tagged charge's motion
 * arrays, allocates the frame-by-pixel table and sets alpha from vMaxTarget and the fastest
 * recorded speed. While firstPass is set, Update runs SetEMaxMinFlipBook on each new charge frame,
 * filling that frame's row and range. Once enough frames are counted firstPass clears, and with GO
 * set, GenerateImage recolours the texture from the stored row for each new frame.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

//======================================================================
//======================================================================

// TIME IN SECONDS
// LENGTH UNITS IN METERS ie m = (1/12), in = 10
// ALPHA CONSTANT = (speed of mote)/(speed of light)
// Implementation of Lienard-Wiechart Potential Fields

//=========================================================================
//=========================================================================

public class PlaneColorManagerFlip: MonoBehaviour
{	

	//---------------------------------------------------------------------
	// PUBLIC VARIABLES
	//---------------------------------------------------------------------


	[Header("Testing:")]
	public bool poop;
	public bool GO;
	public bool changePosition;
	public bool firstPass;
	/// <summary>
	/// Set this with ptCharge null to fetch the charge data once; it is cleared even when no charge
	/// is found.
	/// </summary>
	public bool arrayBool;
    //====================================================================
    [Header("Data Arrays:")]
	public float[] timeArray; // Contains Time Data From Each Frame
	public Vector3[] positionArray;
	public Vector3[] velocityArray;
	public Vector3[] accelerationArray;
	/// <summary>
	/// Speed per sample; its maximum sets alpha.
	/// </summary>
	public float[] velocityArrayAbs;
	public float[] accelerationArrayAbs;
	public float[] maxEValueArray;
	public float[] minEValueArray;
    //====================================================================
    [Header("Calculation Parameters:")]
    public float Eo;
	public float alpha;  // speed/speedoflight
	/// <summary>
	/// The scaled speed the fastest sample should get. It is read only by PopulateDataArrays.
	/// </summary>
	public float vMaxTarget;
	public bool toogleCoulomb;
	public GameObject ptCharge; // pointCharge Game Object
    //====================================================================
    // PRIVATE VARIABLES
    float r;
    float time;
	float timeRet; // Retarded Time
	public int currentIndex;  // The ith Time Index
	public int prevCurrentIndex;
	public int retIndex; // j^th index corresponding to timeRet
	Vector3 curlyr;
	Vector3 rhat;
	Vector3 u;
	Vector3 electricField;
	Vector3 magneticField;
	Vector3 poyntingField;
	float F1;
	float F2;
	float EIntensity;
	float Aa;
	float Bb;
	Vector3 Cc;
	Vector3 Dd;
    //=====================================================================
    [Header("Visualization Controls:")]
    public int meshResolution;
	public float rgbR;
	public float rgbG;

    //====================================================================
    [Header("Calculations Variables:")]
    Texture2D jumboTexture;
	public Vector3 meshOrigin;
	Vector3 pixelPosition;
	Color testcolor;
	public int maxCounter;
	public float pixelScale;  // Indepedent of Resolution
	int xGrid;
	int yGrid;
	float [] allEvalueArray;
	float[] EValueArray;
	public float maxI;
	public float minI;
	float zFloat;
	int retTimeCounter;
	float F3;
	float F0;
	public int speedCounter;
	public int frameSpeed;

	public float S;
	public float V;
	/// <summary>
	/// Multiplies the normalised intensity before it becomes the hue.
	/// </summary>
	public float colorScalar;
	/// <summary>
	/// Gets one entry per frame index in SetEMaxMinFlipBook; Add fails on a repeated key.
	/// </summary>
	Dictionary <int, float[]> flipBookZValues;
	float[] zValuesOneScene;
	int pixelCounter;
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
	/// <summary>
	/// Rows are frame indices and columns are pixels at x*meshResolution + y. GenerateImage reads
	/// only from this table.
	/// </summary>
	public float[,] flipBookNestedArray;
	/// <summary>
	/// Extra factor on pixelScale. At zero, every pixel collapses onto meshOrigin.
	/// </summary>
	public float pixelMultiplier;


	//===========================================================================
	//===========================================================================
	// Start() Function
	//===========================================================================

	void Start()
	{
		// Contructing a new texture and applying it to the mesh plane
		jumboTexture = new Texture2D(meshResolution, meshResolution);
		GetComponent<Renderer>().material.mainTexture = jumboTexture;
		jumboTexture.Apply();

		maxCounter = 0;

		// Origin of Plane One
		PixelToPositionInitializer ();
		speedCounter = 1;

	}

	//===========================================================================
	//===========================================================================
	//===========================================================================
	// Update Function
	//===========================================================================
	void Update ()
	{
		// load variables when Collider Object has been deleted
		if (ptCharge == null && arrayBool) 
		{
			PopulateDataArrays ();
			arrayBool = false;
		}

		// After Data Arrays = Null, then an forloop of one-dimensional array of intensity values throughUpdate
		// and initialize the flip Book nested array
		// After the flip book is initialized then set first color scheme!!!!

		if (firstPass && ptCharge != null) 
		{
			// See Change
			currentIndex = ptCharge.GetComponent<ptChargeManager> ().counter;
			// Each new counter value fills that frame's row once.
			if (currentIndex != prevCurrentIndex) 
			{
				SetEMaxMinFlipBook ();
				prevCurrentIndex = currentIndex;
			}

		}


		// After SetEMaxMin then change PixelColors;;

		if (ptCharge != null && GO && !firstPass) 
		{
			// See Change
			currentIndex = ptCharge.GetComponent<ptChargeManager> ().counter;
			// Draws the row for currentIndex, so that frame must have been seen during the first
			// pass. Rows never filled hold the zeros a new float array starts with.
			if (currentIndex != prevCurrentIndex) 
			{
				// Use Nested Arrays to Generate a Local Aray
				GenerateImage();

				prevCurrentIndex = currentIndex;
			}

		}

	    if (changePosition)
	    {
	        // Rebuilds pixel positions after the plane is moved or rescaled. Rows already stored
	        // keep their old positions.
	        PixelToPositionInitializer();
            changePosition = false; 
	    }

		if (poop)
		{
			PopulateDataArrays ();
			poop = false;
		}

		speedCounter += 1;
	}

	//===========================================================================
	//===========================================================================
	//===========================================================================
	// Reset Mesh Position Function
	//===========================================================================

	public void PixelToPositionInitializer()
	{
		// Example: localScale.x 2, meshResolution 50 and pixelMultiplier 1.5 give 2/50*10*1.5 =
		// 0.6 per pixel. The origin offset below uses the scaled value, so the grid stays centred.
		pixelScale = (transform.localScale.x/meshResolution)*10f*pixelMultiplier;
		float originx = transform.position.x+pixelScale*(meshResolution/2);
		float originy = transform.position.y-pixelScale*(meshResolution/2);
		float originz = transform.position.z;
		meshOrigin = new Vector3(originx,originy,originz);
	}


	//===========================================================================
	//===========================================================================
	//===========================================================================
	// PopulateData Arrays Function
	//===========================================================================

	public void PopulateDataArrays()
	{
		ptCharge = GameObject.FindGameObjectWithTag("ptCharge");
		if (ptCharge != null)
		{
			currentIndex = ptCharge.GetComponent<ptChargeManager>().currentSpot;
			prevCurrentIndex = currentIndex;
			positionArray = ptCharge.GetComponent<ptChargeManager>().positionArray; 
			velocityArray = ptCharge.GetComponent<ptChargeManager>().velocityArray; 
			accelerationArray = ptCharge.GetComponent<ptChargeManager>().acclerationArray; 
			timeArray = ptCharge.GetComponent<ptChargeManager>().timeArray;

			allEvalueArray = new float[meshResolution * meshResolution];
			maxEValueArray = new float[timeArray.Length];
			minEValueArray = new float[timeArray.Length];
			// Rebuilding the dictionary and the table discards every stored frame and lets the
			// first pass add keys again.
			flipBookZValues = new Dictionary<int, float[]>();
			maxCounter = 0;
			// Memory grows with frames times pixels: 200 frames at 100×100 is two million floats.
			flipBookNestedArray = new float[timeArray.Length,meshResolution * meshResolution];

			velocityArrayAbs = new float[velocityArray.Length];
			accelerationArrayAbs = new float[accelerationArray.Length];

			// The loop bound is the velocity length, so accelerationArray needs at least as many
			// entries.
			for (int index = 0; index < velocityArrayAbs.Length; index++)
			{
				velocityArrayAbs [index] = velocityArray [index].magnitude;

				accelerationArrayAbs [index] = accelerationArray [index].magnitude;


			}

			// Example: a fastest stored speed of 4 and vMaxTarget 0.8 give alpha 0.2, so every
			// speed used in the field is scaled to at most 0.8.
			alpha = vMaxTarget / velocityArrayAbs.Max ();

		}


	}
		
	//===========================================================================
	//===========================================================================
	//===========================================================================
	// SetEMaxMin Function
	//===========================================================================



	private void SetEMaxMinFlipBook ()
	{
		
		// The pixel sweep steps toward -x and +y from meshOrigin.
		for (int x = 0; x < jumboTexture.width; x++) 
		{
			for (int y = 0; y < jumboTexture.height; y++) 
			{

				pixelPosition.x = meshOrigin.x - x*pixelScale;
				pixelPosition.y = meshOrigin.y + y*pixelScale;
				pixelPosition.z = meshOrigin.z;

				EIntensity = CalculateEandBFull (pixelPosition);
				int arrayPosition = x*meshResolution + y;
				allEvalueArray [arrayPosition] = EIntensity;
				// The value goes in the row for the actual frame index, while the range slot below
				// is chosen by call count.
				flipBookNestedArray[currentIndex,arrayPosition] = EIntensity;

			}
		}

		// Dictionary.Add throws if this frame index is already a key, so each frame may pass
		// through here only once per PopulateDataArrays.
		flipBookZValues.Add(currentIndex,allEvalueArray);

		maxEValueArray [maxCounter] = Mathf.Max (allEvalueArray);
		minEValueArray [maxCounter] = Mathf.Min (allEvalueArray);
		maxCounter += 1;

		// After as many calls as timeArray has samples, the global range is set and firstPass is
		// cleared.
		if (maxCounter == timeArray.Length)
		{
			maxI = maxEValueArray.Max ();
			minI = minEValueArray.Min ();
			firstPass = false;

		}




	}

	//===========================================================================
	//===========================================================================

	//===========================================================================
	// Calculate Electric Field Function
	//===========================================================================

	public float CalculateEandBFull (Vector3 markerPos)
	{

		// The observation time is that of the current frame, shared by all pixels.
		time = timeArray [currentIndex];

		F1 = 1.0f;
		F2 = 1.0f;
		retTimeCounter = currentIndex;

		// Steps back until the residual time - t_k - alpha*distance changes sign between samples k
		// and k-1, ending on k-1. For example, negative at 10 and positive at 9 gives 9.
		while (F1*F2 > 0) 
		{
			// Without a sign change before the counter drops below 3, the current frame is used.
			if (retTimeCounter < 3) 
			{
				retTimeCounter = currentIndex;
				break;
			}

			F1 = time - timeArray [retTimeCounter] - alpha * Mathf.Sqrt(Vector3.Dot(markerPos - positionArray [retTimeCounter],markerPos - positionArray [retTimeCounter]));
			F2 = time - timeArray [retTimeCounter-1] - alpha *  Mathf.Sqrt(Vector3.Dot(markerPos - positionArray [retTimeCounter-1],markerPos - positionArray [retTimeCounter-1]));
			retTimeCounter -= 1;


		}

		retIndex = retTimeCounter;

		// Separation from the retarded position; rhat is its unit vector and u = rhat - alpha*v.
		curlyr = markerPos - positionArray [retIndex];
		rhat = curlyr/Mathf.Sqrt(Vector3.Dot(curlyr,curlyr));
		u = rhat - alpha * velocityArray [retIndex];

		Aa = 1.0f;
		// Shared prefactor |r| / (r·u)^3.
		Bb = Mathf.Sqrt(Vector3.Dot(curlyr,curlyr))/Mathf.Pow(Vector3.Dot(curlyr,u),3);
		// Velocity term, scaled by 1 - alpha²|v|².
		Cc = (1-alpha*alpha*Vector3.Dot(velocityArray[retIndex],velocityArray [retIndex]))*u;


		// Acceleration term, r × (u × a) scaled by alpha cubed.
		Dd = alpha * alpha * alpha * Vector3.Cross (curlyr, Vector3.Cross (u, accelerationArray [retIndex]));


		if (toogleCoulomb) 
		{
			electricField = Aa * Bb * (Cc+Dd);
		}

		else 
		{
			electricField = Aa * Bb * (Dd);
		}

		// B = rhat × E. The returned value is the log of |E|² + |B|².
		magneticField = Vector3.Cross(rhat, electricField);
		poyntingField = Vector3.Cross (electricField, magneticField);

		/////////////////////////////////////////////////////////////
		// Calculated information has units of "seconds" instead of "meters"

		// To correct, we need to divide "timeStepValue" by "c":
		// thus, when calcuating our "retTimeValue" we must correct for  timeStepValue -> timeStepValue/c


		return (Mathf.Log (Vector3.Dot (electricField, electricField) + Vector3.Dot (magneticField, magneticField)));

	}

	//===========================================================================
	//===========================================================================

	//===========================================================================
	// Generate Image Function
	//===========================================================================

	public void GenerateImage()
	{
		// Reads stored intensities instead of calling CalculateEandBFull, so each frame costs one
		// table lookup per pixel.
		for (int x = 0; x < jumboTexture.width; x++) 
		{
			for (int y = 0; y < jumboTexture.height; y++) 
			{
				// This index must match the one used when storing in SetEMaxMinFlipBook.
				pixelCounter = x * meshResolution + y;
				EIntensity = flipBookNestedArray[currentIndex,pixelCounter];

				xGrid = jumboTexture.width + x;
				yGrid = jumboTexture.height + y;

				// With minI -10 and maxI 10, a stored 10 gives hue 0, 0 gives 0.5 and -10 gives 1,
				// before multiplying by colorScalar.
				zFloat = Mathf.Abs(1.0f - (EIntensity-minI)/(maxI-minI))*colorScalar;

				jumboTexture.SetPixel (xGrid, yGrid, Color.HSVToRGB(zFloat,S,V));
			}
		}

		// A single Apply after the loop uploads all staged pixels.
		jumboTexture.Apply ();

	}

	//===========================================================================
	//===========================================================================

	//===========================================================================
	// Change Max Velocity Function
	//===========================================================================

	public void ChangeVMax(float newVMax)
	{
		// Only stores the target. alpha changes on the next PopulateDataArrays, and the stored
		// table keeps values computed with the old alpha.
		vMaxTarget = newVMax;
	}

}
