/*
 * Paints a square texture on this object's plane with a log-scale field intensity from a moving
 * point charge, computed from Liénard–Wiechert fields at each pixel. Update works as a sequence
 * driven by inspector flags. While ptCharge is null and beginColor is set, PopulateDataArrays
 * pulls the tagged charge's time, position, velocity and acceleration arrays. While firstPass is
 * set, SetEMaxMin runs once per new charge frame to record that frame's intensity range. After
 * firstPass clears and GO is set, CalculateAllElectricIntensities recolours the texture whenever
 * the charge's frame counter changes. Both passes sample one pixel grid built from meshOrigin and
 * pixelScale, and both read the shared currentIndex through CalculateEandBFull.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

//======================================================================

// TIME IN SECONDS
// LENGTH UNITS IN METERS ie m = (1/12), in = 10
// ALPHA CONSTANT = (speed of mote)/(speed of light)
// Implementation of Lienard-Wiechart Potential Fields

//=========================================================================

public class PlaneColorManager: MonoBehaviour
{	

	//---------------------------------------------------------------------
	// PUBLIC VARIABLES
	//---------------------------------------------------------------------


	[Header("Testing:")]
	public bool poop;
	/// <summary>
	/// When set, and firstPass is clear, Update recolours the texture each time the charge's frame
	/// counter changes.
	/// </summary>
	public bool GO;
	public bool changePosition;
	/// <summary>
	/// While set, Update spends each new charge frame collecting intensity ranges. SetEMaxMin
	/// clears it once as many slots as timeArray has samples are filled.
	/// </summary>
	public bool firstPass;
	/// <summary>
	/// Set this with ptCharge null to make Update fetch the charge data once. It is cleared even
	/// when no tagged charge is found.
	/// </summary>
	public bool beginColor;
    //====================================================================
    [Header("Data Arrays:")]
	public float[] timeArray; // Contains Time Data From Each Frame
	public Vector3[] positionArray;
	public Vector3[] velocityArray;
	public Vector3[] accelerationArray;
	/// <summary>
	/// Filled one slot per SetEMaxMin call, in call order by maxCounter rather than by frame index.
	/// </summary>
	public float[] maxEValueArray;
	public float[] minEValueArray;
    //====================================================================
    [Header("Calculation Parameters:")]
    public float Eo;
	public float alpha;  // speed/speedoflight
	/// <summary>
	/// When set, the electric field includes the velocity term Cc as well as the acceleration term
	/// Dd. When clear, only Dd is used.
	/// </summary>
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
	/// <summary>
	/// World position of pixel (0,0). Pixels step toward -x and +y from here by pixelScale.
	/// </summary>
	public Vector3 meshOrigin;
	Vector3 pixelPosition;
	Color testcolor;
	public int maxCounter;
	public float pixelScale;  // Indepedent of Resolution
	int xGrid;
	int yGrid;
	float [] allEvalueArray;
	float[] EValueArray;
	/// <summary>
	/// Global bounds over all first-pass frames, set when the first pass ends and used to normalise
	/// each pixel's intensity into a hue.
	/// </summary>
	public float maxI;
	public float minI;
	float zFloat;
	int retTimeCounter;
	float F3;
	float F0;
	public int speedCounter;
	public int frameSpeed;

	/// <summary>
	/// Saturation and value passed to HSVToRGB for every pixel.
	/// </summary>
	public float S;
	public float V;
	/// <summary>
	/// Multiplies the normalised intensity before it becomes the hue, so it sets how much of the
	/// colour wheel the range spans.
	/// </summary>
	public float colorScalar;
	/// <summary>
	/// Holds only the test array under key 1; the TESTDICT branch in Update reads it back.
	/// </summary>
	Dictionary <int, float[]> flipBookZValues;
	public float[] testZValues;
	public float[] debugZValues;
	public bool TESTDICT;


	//===========================================================================
	//===========================================================================
	// Start() Function
	//===========================================================================

	void Start()
	{
		// Contructing a new texture and applying it to the mesh plane
		jumboTexture = new Texture2D(meshResolution, meshResolution);
		// The texture size fixed here must equal the meshResolution later used to size and index
		// allEvalueArray, because the pixel loops run over the texture's width and height.
		GetComponent<Renderer>().material.mainTexture = jumboTexture;
		jumboTexture.Apply();
		testcolor = new Color(rgbR,rgbG,0);

		maxCounter = 0;

		// Origin of Plane One
		PixelToPositionInitializer ();
		speedCounter = 1;

		testZValues = new float[3];
		debugZValues = new float[3];
		flipBookZValues = new Dictionary<int, float[]>();

		// Index 0 keeps its default of zero.
		testZValues[1] = 1.0f;
		testZValues[2] = 2.0f;

		flipBookZValues.Add(1, testZValues);

		Debug.Log(flipBookZValues[1]);

	}

	//===========================================================================
	//===========================================================================
	//===========================================================================
	// Update Function
	//===========================================================================
	void Update ()
	{
		// load variables when Collider Object has been deleted
		if (ptCharge == null && beginColor) 
		{
			// PopulateDataArrays looks the charge up by tag, so this branch can succeed only while
			// a tagged object exists.
			PopulateDataArrays ();
			beginColor = false;
		}

		// After Data Arrays = Null, then an forloop of one-dimensional array of intensity values throughUpdate
		if (firstPass && ptCharge != null) 
		{
			// See Change
			currentIndex = ptCharge.GetComponent<ptChargeManager> ().counter;
			// Work happens only when the charge's counter moves, so a frame index is processed
			// once per change and idle frames cost nothing.
			if (currentIndex != prevCurrentIndex) 
			{
				SetEMaxMin ();
				prevCurrentIndex = currentIndex;
			}

		}


		// After SetEMaxMin then change PixelColors;;
		if (ptCharge != null && GO && !firstPass) 
		{
			// See Change
			currentIndex = ptCharge.GetComponent<ptChargeManager> ().counter;
			if (currentIndex != prevCurrentIndex) 
			{
				CalculateAllElectricIntensities ();
				prevCurrentIndex = currentIndex;
			}

		}

	    // Set this after moving or rescaling the plane so the pixel positions are rebuilt.
	    if (changePosition)
	    {
	        PixelToPositionInitializer();
            changePosition = false; 
	    }

		// Manual trigger for the same data fetch, without requiring ptCharge to be null.
		if (poop)
		{
			PopulateDataArrays ();
			poop = false;
		}


		// Copies the array stored under key 1 into debugZValues so it shows in the inspector.
		if (TESTDICT) 
		{
			debugZValues = flipBookZValues[1];
			Debug.Log (flipBookZValues[1]);
			TESTDICT = false;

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
		// Example: localScale.x 1 and meshResolution 100 give pixelScale 0.1, so the grid spans 10
		// units. meshResolution/2 is integer division, so 101 also gives an offset of 50 pixels.
		pixelScale = (transform.localScale.x/meshResolution)*10f;
		// The origin is shifted half a grid toward +x and -y. Pixels then step toward -x and +y,
		// so the grid centres on the transform: with the numbers above, x runs from position.x+5
		// down to position.x-4.9.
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
		// If no object has the tag, every array and index keeps its previous value.
		ptCharge = GameObject.FindGameObjectWithTag("ptCharge");
		if (ptCharge != null)
		{
			// Starts at the charge's currentSpot and marks it as already seen. Update therefore
			// waits for the counter to move before the first computation.
			currentIndex = ptCharge.GetComponent<ptChargeManager>().currentSpot;
			prevCurrentIndex = currentIndex;
			positionArray = ptCharge.GetComponent<ptChargeManager>().positionArray; 
			velocityArray = ptCharge.GetComponent<ptChargeManager>().velocityArray; 
			accelerationArray = ptCharge.GetComponent<ptChargeManager>().acclerationArray; 
			timeArray = ptCharge.GetComponent<ptChargeManager>().timeArray;

			// One intensity per pixel, stored at x*meshResolution + y.
			allEvalueArray = new float[meshResolution * meshResolution];
			// Together with maxCounter = 0 this restarts the range pass. firstPass itself is not
			// set here and must be set separately.
			maxEValueArray = new float[timeArray.Length];
			minEValueArray = new float[timeArray.Length];
			maxCounter = 0;

		}


	}
		
	//===========================================================================
	//===========================================================================
	//===========================================================================
	// SetEMaxMin Function
	//===========================================================================

	private void SetEMaxMin ()
	{
		// Fills allEvalueArray with the intensity of every pixel for the current frame.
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



			}
		}



		// Mathf.Max and Mathf.Min scan the whole array, giving the frame's highest and lowest
		// pixel.
		maxEValueArray [maxCounter] = Mathf.Max (allEvalueArray);
		minEValueArray [maxCounter] = Mathf.Min (allEvalueArray);
		maxCounter += 1;

		// Once every slot is filled, the global range is taken and firstPass is cleared, which
		// hands Update to the colouring branch. With 200 time samples this happens on the 200th
		// counter change.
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

		// The observation time is that of the current frame, and every pixel is evaluated against
		// the same currentIndex.
		time = timeArray [currentIndex];

		F1 = 1.0f;
		F2 = 1.0f;
		retTimeCounter = currentIndex;

		// F(k) = time - t_k - alpha*|markerPos - p_k| is the retarded-time residual at sample k.
		// The loop steps back one sample at a time until F changes sign between k and k-1; the
		// starting 1.0 values only force the first pass. Example: with currentIndex 10, F(10) =
		// -alpha*d10 is negative for any nonzero distance. If F(9) = (t10 - t9) - alpha*d9 is
		// positive, the loop stops with retTimeCounter 9, the earlier of the two bracketing
		// samples.
		while (F1*F2 > 0) 
		{
			// Stops before k-1 could drop to sample 1. Without a sign change by then, the current
			// frame is used.
			if (retTimeCounter < 3) 
			{
				retTimeCounter = currentIndex;
				break;
			}

			F1 = time - timeArray [retTimeCounter] - alpha * Mathf.Sqrt(Vector3.Dot(markerPos - positionArray [retTimeCounter],markerPos - positionArray [retTimeCounter]));
			F2 = time - timeArray [retTimeCounter-1] - alpha *  Mathf.Sqrt(Vector3.Dot(markerPos - positionArray [retTimeCounter-1],markerPos - positionArray [retTimeCounter-1]));
			retTimeCounter -= 1;


		}

		// On the early exit retTimeCounter holds the current frame.
		retIndex = retTimeCounter;

		// Separation from the charge at the retarded sample. rhat is its unit vector and u = rhat
		// - alpha*v.
		curlyr = markerPos - positionArray [retIndex];
		rhat = curlyr/Mathf.Sqrt(Vector3.Dot(curlyr,curlyr));
		u = rhat - alpha * velocityArray [retIndex];

		Aa = 1.0f;
		// Bb = |r| / (r·u)^3, the common Liénard–Wiechert prefactor with velocity scaled by alpha.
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

		// The magnetic field follows from the electric one as rhat × E. The method returns the log
		// of |E|² + |B|².
		magneticField = Vector3.Cross (rhat, electricField);
		poyntingField = Vector3.Cross (electricField, magneticField);

		/////////////////////////////////////////////////////////////
		// Calculated information has units of "seconds" instead of "meters"

		// To correct, we need to divide "timeStepValue" by "c":
		// thus, when calcuating our "retTimeValue" we must correct for  timeStepValue -> timeStepValue/c


		return (Mathf.Log (Vector3.Dot (electricField, electricField) + Vector3.Dot (magneticField, magneticField)));

	}

	//===========================================================================

	//===========================================================================
	// Calculate All Horizontal Field Strengths Function
	//===========================================================================

	public void CalculateAllElectricIntensities()
	{  
		// Recomputes every pixel for the current frame and writes each one as a hue.
		for (int x = 0; x < jumboTexture.width; x++) 
		{
			for (int y = 0; y < jumboTexture.height; y++) 
			{

				pixelPosition.x = meshOrigin.x-x*pixelScale;
				pixelPosition.y = meshOrigin.y + y*pixelScale;
				pixelPosition.z = meshOrigin.z;

				EIntensity = CalculateEandBFull (pixelPosition);
				xGrid = jumboTexture.width + x;
				yGrid = jumboTexture.height + y;

				// Normalises against the global range and inverts it. With minI -10 and maxI 10,
				// intensity 10 gives 0, 0 gives 0.5 and -10 gives 1; each result is then
				// multiplied by colorScalar before use as the hue.
				zFloat = Mathf.Abs(1.0f - (EIntensity-minI)/(maxI-minI))*colorScalar;
				testcolor.r = zFloat;
				testcolor.g = zFloat;
				testcolor.b = zFloat;

				// The hue is combined with the inspector's S and V.
				jumboTexture.SetPixel (xGrid, yGrid, Color.HSVToRGB(zFloat,S,V));

			}
		}

		// A single Apply after the loop uploads all the staged SetPixel writes at once.
		jumboTexture.Apply ();
	}
		

}
