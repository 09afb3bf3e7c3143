/*
 * Draws a point charge's Liénard–Wiechert intensity on this plane's texture, with pixels placed
 * from a separate pixelOrigin object and shaded in blue between the global minimum and maximum.
 * Start builds the texture and a four-segment blue-to-red colour table. PopulateArray fetches the
 * tagged charge's motion arrays. While firstPass is set, Update calls SetEMaxMin every frame to
 * record per-frame ranges; afterwards, with GO set, CalculateAllElectricIntensities recolours the
 * texture on each change of the charge's counter. CalculateEandBFull picks the retarded sample
 * where the residual's magnitude first stops shrinking, and SetBinSize and SetColorOriginal build
 * and search evenly spaced bin edges.
 */
using System.Linq;
using UnityEngine;

//======================================================================

// TIME IN SECONDS
// LENGTH UNITS IN METERS ie m = (1/12), in = 10
// ALPHA CONSTANT = (speed of mote)/(speed of light)
// Implementation of Lienard-Wiechart Potential Fields

//=========================================================================


public class PlaneColorManagerBackup: MonoBehaviour
{	

	//---------------------------------------------------------------------
	// PUBLIC VARIABLES
	//---------------------------------------------------------------------


	[Header("Testing:")]
	public bool populateArrays;		//<-- bool for initializing arrays with given time value
	public bool tester;
	public bool EValueBool;
	public bool poop;

	public bool GO;

	public Vector3 testVector;
	//=====================================================================
	[Header("Information Arrays:")]
	public float[] timeArray; // Contains Time Data From Each Frame
	public Vector3[] positionArray;
	public Vector3[] velocityArray;
	public Vector3[] accelerationArray;
	/// <summary>
	/// Built by PopulateColorArray as four equal segments; its length is binResolution rounded down
	/// to a multiple of four.
	/// </summary>
	public Color[] colorArray;
	//====================================================================
	[Header("Calculation Parameters:")]
	public float Eo;
	public float alpha;  // speed/speedoflight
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
	/// <summary>
	/// Lower edge of the first bin. The upper limit, binMaxValue, is set by SetBinSize.
	/// </summary>
	public float binMinValue;
	public float binMaxValue;
	/// <summary>
	/// Divides the chosen sorted maximum to give binMaxValue.
	/// </summary>
	public float binMaxScaler;
	public int lower;
	/// <summary>
	/// Index into the sorted maxEValueArray that SetBinSize takes as the top value; it must be
	/// below that array's length.
	/// </summary>
	public int topper;
	float binSize;
	float goal;
	float target;
	int counter1;
	int counter2;
	int middleCount;
	/// <summary>
	/// Bin edges, the same length as colorArray. SetColorOriginal needs at least two.
	/// </summary>
	float[] binArray;
	float[] EValueArray;
	//======================================================================
	[Header("Visualization Controls:")]
	public bool changeSize;
	/// <summary>
	/// Requested bin count. Values under four leave both tables empty.
	/// </summary>
	public int binResolution;
	int counterTop;
	int counterBot;
	int counterMid;
	float testValue;
	float targetAssign;
	public bool firstPass;
	public bool beginColor;
	Texture2D jumboTexture;
	Vector3 axisOrigin;
	Vector3 pixelPosition;
	public int resolution;
	public int maxCounter;
	public float pixelScale;
	float [] allEvalueArray;
	public float [] maxEValueArray;
	public float [] minEValueArray;
	int xGrid;
	int yGrid;
	public float maxI;
	public float minI;
	public float zFloat;
	public int zInt;
	public bool changePosition;
	public bool changeColorBins;
	/// <summary>
	/// Its position becomes pixel (0,0), so it must be assigned before Start runs.
	/// </summary>
	public GameObject pixelOrigin;
	Color testcolor;



	//===========================================================================
	//===========================================================================
	// Start() Function
	//===========================================================================

	void Start()
	{
		// Contructing a new texture and applying it to the mesh plane
		jumboTexture = new Texture2D(resolution, resolution);
		GetComponent<Renderer>().material.mainTexture = jumboTexture;
		jumboTexture.Apply();

		maxCounter = 0;

		// Origin of Plane One
		PixelToPositionInitializer ();

		// The colour table and binArray are sized here from binResolution, so SetBinSize depends
		// on Start having run.
		PopulateColorArray ();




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
			PopulateArray ();
			beginColor = false;
		}

		// After Data Arrays = Null, then an forloop of one-dimensional array of intensity values throughUpdate
		if (firstPass && ptCharge != null) 
		{

			// See Change
			currentIndex = ptCharge.GetComponent<ptChargeManager> ().counter;
			// Unlike the colouring branch, this runs on every Update while firstPass is set. Each
			// frame therefore fills one maxEValueArray slot even if the charge's counter has not
			// moved.
			SetEMaxMin ();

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

		// One-shot trigger. It requires PopulateArray to have allocated maxEValueArray, and it
		// also ends the first pass.
		if (changeColorBins) 
		{
			SetBinSize();
			changeColorBins = false;
		}

		if (changePosition)
		{
			PixelToPositionInitializer ();
			changePosition = false;
		}

		// Refetches the charge data and rebuilds the colour table in one step.
		if (poop)
		{
			PopulateArray ();
			PopulateColorArray ();
			poop = false;
		}



	}

	//===========================================================================
	//===========================================================================
	//===========================================================================
	// Reset Mesh Position Function
	//===========================================================================

	public void PixelToPositionInitializer()
	{
		// Pixel size is ten times localScale.x divided by resolution. The origin is read once
		// here, so moving pixelOrigin takes effect only after changePosition.
		pixelScale = (transform.localScale.x/resolution)*10f;
		axisOrigin = pixelOrigin.transform.position;


	}


	//===========================================================================
	//===========================================================================
	//===========================================================================
	// Populate Color Bins Array Function
	//===========================================================================

	public void PopulateColorArray()
	{
		// Rounds binResolution down to a multiple of four: 10 gives remainder 2 and quotient 2, so
		// both arrays get 8 entries. With a quotient of 0 no loop body runs, so 1.0f/quotient is
		// never evaluated.
		int remainder = binResolution % 4;
		int quotient = (binResolution - remainder)/4;
		binArray = new float[quotient*4];
		colorArray = new Color[quotient*4];
		//____________________________________________________________
		for (int i = 0; i < quotient; i++) 
		{
			// Segment one goes from blue toward cyan: green rises from 0 in steps of 1/quotient
			// with blue full. With quotient 2 the green values are 0 and 0.5.
			float index1 = i * (1.0f / quotient);
			colorArray [i] = new Color (0, index1, 1);
		}

		//____________________________________________________________

		for (int i = 0; i < quotient; i++) 
		{
			// Segment two goes from cyan toward green: blue falls from 1 with green full.
			float index2 = 1 - i * (1.0f / quotient);
			colorArray [quotient + i] = new Color (0, 1, index2);
		}
			
			
		for (int i = 0; i < quotient; i++) 
		{
			// Segment three goes from green toward yellow: red rises with green full.
			float index3 = i * (1.0f/quotient);
			colorArray [2 * quotient + i] = new Color (index3, 1, 0);
		}
			
		for (int i = 0; i < quotient; i++) 
		{
			// Segment four goes from yellow toward red: green falls with red full. Because i stops
			// at quotient-1, no segment reaches its own end value.
			float index4 = 1 - i * (1.0f / quotient);
			colorArray [3 * quotient + i] = new Color (1, index4, 0);
		}

	}



	//===========================================================================
	//===========================================================================
	//===========================================================================
	// PopulateData Arrays Function
	//===========================================================================

	public void PopulateArray()
	{
		ptCharge = GameObject.FindGameObjectWithTag("ptCharge");
		if (ptCharge != null)
		{
			// Marking the starting spot as already seen makes the colouring branch wait for the
			// counter to move.
			currentIndex = ptCharge.GetComponent<ptChargeManager>().currentSpot;
			prevCurrentIndex = currentIndex;
			positionArray = ptCharge.GetComponent<ptChargeManager>().positionArray; 
			velocityArray = ptCharge.GetComponent<ptChargeManager>().velocityArray; 
			accelerationArray = ptCharge.GetComponent<ptChargeManager>().acclerationArray; 
			timeArray = ptCharge.GetComponent<ptChargeManager>().timeArray;

			// Sized from resolution, which must equal the texture size set in Start.
			allEvalueArray = new float[resolution * resolution];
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
		// Pixel (x,y) sits at axisOrigin + (x, y)*pixelScale, and its value is stored at
		// x*resolution + y.
		for (int x = 0; x < jumboTexture.width; x++) 
		{
			for (int y = 0; y < jumboTexture.height; y++) 
			{

				pixelPosition.x = axisOrigin.x + x*pixelScale;
				pixelPosition.y = axisOrigin.y + y*pixelScale;
				pixelPosition.z = axisOrigin.z;

				EIntensity = CalculateEandBFull (pixelPosition);
				int arrayPosition = x*resolution + y;
				allEvalueArray [arrayPosition] = EIntensity;



			}
		}



		// Records this frame's highest and lowest pixel in slot maxCounter.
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
	// Calculate All Horizontal Field Strengths Function
	//===========================================================================

	public void CalculateAllElectricIntensities()
	{  
		// Uses the same world placement as SetEMaxMin.
		for (int x = 0; x < jumboTexture.width; x++) 
		{
			for (int y = 0; y < jumboTexture.height; y++) 
			{

				pixelPosition.x = axisOrigin.x+x*pixelScale;
				pixelPosition.y = axisOrigin.y + y*pixelScale;
				pixelPosition.z = axisOrigin.z;

				EIntensity = CalculateEandBFull (pixelPosition);
				// Texture coordinates mirror the world offsets on both axes, so x = 1 writes
				// column width - 1.
				xGrid = jumboTexture.width - x;
				yGrid = jumboTexture.height - y;

				// Shading uses maxI and minI, so they must already hold the global range.
				SetColorOfPixel (xGrid, yGrid, EIntensity, jumboTexture);


			}
		}

		// A single Apply after the loop uploads all staged pixels.
		jumboTexture.Apply ();
	}


	//===========================================================================
	//===========================================================================

	//===========================================================================
	// Calculate Electric Field Function
	//===========================================================================

	public float CalculateEandBFull (Vector3 markerPos)
	{

		// The observation time is that of the current frame.
		time = timeArray [currentIndex];

		// Walks back from the current frame and takes the first i where |F_i| < |F_{i-1}|, the
		// point where the residual stops shrinking. Without one the current frame is used.
		retIndex = currentIndex;
		for (int i = currentIndex; i > 0; i--) 
		{
			// With currentIndex 0 the loop never runs, and with 1 it stops here. Both cases leave
			// the current frame as the retarded sample.
			if (currentIndex < 2) 
			{
				retIndex = currentIndex;
				break;
			}

			F1 = time - timeArray [i] - alpha * Mathf.Sqrt(Vector3.Dot(markerPos - positionArray [i],markerPos - positionArray [i]));
			F2 = time - timeArray [i-1] - alpha *  Mathf.Sqrt(Vector3.Dot(markerPos - positionArray [i-1],markerPos - positionArray [i-1]));

			// Example: if |F(10)| = 0.3 and |F(9)| = 0.1, the first test fails; if |F(8)| = 0.5,
			// the next test passes and retIndex becomes 9.
			if (Mathf.Abs (F1) < Mathf.Abs (F2)) 
			{
				retIndex = i;
				break;
			}



		}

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

	//===========================================================================
	// Set Bin Size - Function
	//===========================================================================

	private void SetBinSize()
	{

		// Sorts maxEValueArray ascending in place, so its order no longer follows the order of
		// SetEMaxMin calls.
		System.Array.Sort (maxEValueArray);

		// Example: with 100 sorted maxima, topper 95 and binMaxScaler 2 take half of the 96th
		// smallest maximum.
		binMaxValue = maxEValueArray [topper]/ binMaxScaler;
		// Bin width is the range divided evenly by the number of edges.
		binSize = (binMaxValue - binMinValue) / binArray.Length;

		for (int i = 0; i < binArray.Length; i++) 
		{
			// Edges start at binMinValue and stop one width short of binMaxValue: a minimum of 0,
			// a maximum of 8 and 8 bins give edges 0 through 7.
			binArray [i] = binMinValue + binSize * i;
		}

		// Ends the first pass whatever the number of filled slots, and leaves maxI and minI
		// unchanged.
		firstPass = false;


	}
	//___________________________________________________________________________


	//===========================================================================
	//===========================================================================

	//===========================================================================
	// Set ColorOfPixel Function
	//===========================================================================

	private void SetColorOriginal(int x, int y, float targetAssign, Texture2D text)
	{
		// Binary search for the bin edge nearest targetAssign; the result's index is left in
		// middleCount.
		counterTop = binArray.Length - 1;
		counterBot = 0;
		// (counterTop + counterBot)/2 is integer division, so RoundToInt receives a whole number
		// and the midpoint rounds down.
		counterMid = Mathf.RoundToInt ((counterTop + counterBot) / 2);
		testValue = binArray [counterMid];

		// The middle edge is compared with the bin limits; outside them, the top or bottom edge is
		// taken directly.
		if (testValue > binMaxValue) 
		{
			middleCount = counterTop;
		} 

		else if (testValue < binMinValue) 
		{
			middleCount = counterBot;
		} 

		else 
		{

			// Narrows until the two bounds are adjacent. With edges 0 to 7 and a target of 5.3,
			// the midpoint goes 3, 5, 6, ending with bottom 5 and top 6.
			while (counterTop - counterBot != 1) 
			{
				if (targetAssign == testValue) 
				{
					break;
				}

				if (targetAssign > testValue) 
				{
					counterBot = counterMid;
					counterMid = Mathf.RoundToInt ((counterTop + counterBot) / 2);
					testValue = binArray [counterMid];
				} 

				else 
				{
					counterTop = counterMid;
					counterMid = Mathf.RoundToInt ((counterTop + counterBot) / 2);
					testValue = binArray [counterMid];
				}

			}

			// Takes the nearer bound, or the top on a tie: |6 - 5.3| = 0.7 against |5 - 5.3| = 0.3
			// picks 5.
			if ((Mathf.Abs (binArray [counterTop] - targetAssign) <= Mathf.Abs (binArray [counterBot] - targetAssign))) 
			{
				middleCount = counterTop;

			} 

			else 
			{
				middleCount = counterBot;

			}


		}

	}
	//===========================================================================
	//===========================================================================

	//===========================================================================
		// Set ColorOfPixel Function
	//===========================================================================

	private void SetColorOfPixel(int x, int y, float IValue, Texture2D planeTexture)
	{
		// Fit between 0 and 1
		zFloat = Mathf.Abs(1.0f - (maxI-IValue)/(maxI-minI));
		// Rounds zFloat to the nearest whole number, 0 or 1 when the intensity lies within the
		// range.
		zInt = Mathf.RoundToInt(zFloat);
		// Within the range, 1 - (maxI - I)/(maxI - minI) equals (I - minI)/(maxI - minI). With
		// minI -4 and maxI 6, an intensity of 1 gives blue 0.5; maxI gives full blue and minI
		// gives black.
		testcolor = new Color (0,0,zFloat);
		// SetPixel only stages the colour; the caller applies the texture once after its loop.
		planeTexture.SetPixel(x,y,testcolor);

	}


	//===========================================================================
	//===========================================================================

}
