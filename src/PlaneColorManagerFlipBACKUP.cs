/*
 * Paints a square texture with the log field intensity around a moving point charge whose sampled
 * track comes from a ptChargeManager found by tag. PopulateDataArrays copies the time, position,
 * velocity and acceleration arrays and resets the storage. While firstPass is set, each new step
 * index read from the manager's counter gets a full grid of intensities, which is stored per step
 * and feeds that step's min and max. Once timeArray.Length steps are stored, the overall range
 * maxI/minI is fixed and firstPass is cleared. Afterwards, with GO set, each change of counter
 * recolours the texture from the stored grid, with no field recomputed. The inspector booleans
 * trigger one-off actions and then reset themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlaneColorManagerFlipBACKUP : MonoBehaviour {

//Test:
[Header("Testing:")]
public bool poop;
public bool GO;
public bool changePosition;
public bool firstPass;
public bool beginColor;

[Header("Data Arrays:")]
public float[] timeArray;
public Vector3[] positionArray;
public Vector3[] velocityArray;
public Vector3[] accelerationArray;
public float[] maxEValueArray;
public float[] minEValueArray;

[Header("Calculation Parameters:")]
public float Eo;
public float alpha;
public bool toogleCoulomb;
public GameObject ptCharge;
float r;
float time;
float timeRet;
public int currentIndex;
public int prevCurrentIndex;
public int retIndex;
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
Vector3 Cc = new Vector3();
Vector3 Dd = new Vector3();

[Header("Visualization Controls:")]
public int meshResolution;
public float rgbR;
public float rgbG;

[Header("Calculations Variables:")]
Texture2D jumboTexture;
public Vector3 meshOrigin;
Vector3 pixelPosition;
Color testcolor;
public int maxCounter;
public float pixelScale;
int xGrid;
int yGrid;
//Electric Field Range:
float[] allEvalueArray;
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
public float colorScalar;
Dictionary<int, float[]> flipBookZValues;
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




	// Use this for initialization
	void Start () {
		// The texture is meshResolution pixels on each side and becomes the renderer's main
		// texture, so later SetPixel calls show on this object.
		jumboTexture = new Texture2D (meshResolution, meshResolution);
		GetComponent<Renderer> ().material.mainTexture = jumboTexture;
		jumboTexture.Apply();
		testcolor = new Color(rgbR,rgbG, 0);
		maxCounter = 0;
		PixelToPositionInitializer ();
		speedCounter = 1;
	}
	
	// Update is called once per frame
	void Update () {
        // The tag lookup runs once, and beginColor is cleared even when no charge was found.
        if (ptCharge == null && beginColor)
        {
            PopulateDataArrays();
            beginColor = false;
        }
		// Each grid is computed only when the counter moves to a new step, so a step that is held
		// for several frames is stored once.
		if(firstPass && ptCharge != null){
			currentIndex = ptCharge.GetComponent<ptChargeManager>().counter;
			if(currentIndex != prevCurrentIndex){
				SetEMaxMinFlipBook();
				prevCurrentIndex = currentIndex;
			}
		}
		if(ptCharge != null && GO && !firstPass){
			currentIndex = ptCharge.GetComponent<ptChargeManager>().counter;
			if(currentIndex != prevCurrentIndex){
				GenerateImage ();
				prevCurrentIndex = currentIndex;
			}
		}
		

		
		if(changePosition){
			PixelToPositionInitializer();
			changePosition = false;
		}
		if(poop){
			PopulateDataArrays();
			poop = false;
		}
		// The logging repeats every frame until Test2 is also set, and a missing key throws
		// KeyNotFoundException.
		if(TESTDICT){
			Debug.Log(flipBookZValues[key1][spot1]);
			Debug.Log(flipBookZValues[key2][spot2]);
			Debug.Log(flipBookZValues[key3][spot3]);

			float test = flipBookZValues[key3][spot3];
			Debug.Log(test);

			if(Test2){
				debugZValues = flipBookZValues[key1];
				TESTDICT = false;
			}
		}
		speedCounter++;
		
	}
	public void PixelToPositionInitializer(){
		// Evaluation is left to right, so a scale of 1 and a resolution of 100 give 0.1 per pixel.
		pixelScale = transform.localScale.x / meshResolution*10;
		// meshResolution/2 is integer division, so for 101 the offset is 50 pixels. The origin
		// sits at the +x, −y corner.
		float pixelScaleOriginX = transform.position.x +  pixelScale * (meshResolution/2) ;
		float pixelScaleOriginY = transform.position.y -  pixelScale * (meshResolution/2) ;
		float pixelScaleOriginZ = transform.position.z;
		meshOrigin = new Vector3 (pixelScaleOriginX, pixelScaleOriginY, pixelScaleOriginZ);
	}
	public void PopulateDataArrays(){
		ptCharge = GameObject.FindGameObjectWithTag ("ptCharge");
        if (ptCharge != null)
        {
            currentIndex = ptCharge.GetComponent<ptChargeManager>().currentSpot;
            prevCurrentIndex = currentIndex;
            positionArray = ptCharge.GetComponent<ptChargeManager>().positionArray;
            velocityArray = ptCharge.GetComponent<ptChargeManager>().velocityArray;
            accelerationArray = ptCharge.GetComponent<ptChargeManager>().acclerationArray;
            timeArray = ptCharge.GetComponent<ptChargeManager>().timeArray;
            // This buffer is reused for every step, with index i * meshResolution + j.
            allEvalueArray = new float[meshResolution * meshResolution];
            maxEValueArray = new float[timeArray.Length];
            minEValueArray = new float[timeArray.Length];
            flipBookZValues = new Dictionary<int, float[]>();
            maxCounter = 0;
        }
	}
	/// <summary>
	/// Works like SetEMaxMinFlipBook, but steps x in the +x direction and keeps no per-step grid.
	/// </summary>
	private void SetEMaxMin(){
		for (int i = 0; i < jumboTexture.width; i++) {
			for (int j = 0; j < jumboTexture.height; j++) {
				pixelPosition.x = meshOrigin.x + i * pixelScale;
				pixelPosition.y = meshOrigin.y + j * pixelScale;
				pixelPosition.z = meshOrigin.z;
				EIntensity = CalculateEandBFull(pixelPosition);
				int EIntKey = i * meshResolution + j;
				allEvalueArray[EIntKey] = EIntensity;
			}
		}
		maxEValueArray[maxCounter] = Mathf.Max (allEvalueArray);
		minEValueArray[maxCounter] = Mathf.Min (allEvalueArray);
		maxCounter++;
		if (maxCounter == timeArray.Length) {
			maxI = maxEValueArray.Max ();
			minI = minEValueArray.Min ();
			firstPass = false;
		}
	}
	private void SetEMaxMinFlipBook(){
		for (int i = 0; i < jumboTexture.width; i++) {
			for (int j = 0; j < jumboTexture.height; j++) {
				pixelPosition.x = meshOrigin.x - i * pixelScale;
				pixelPosition.y = meshOrigin.y + j * pixelScale;
				pixelPosition.z = meshOrigin.z;
				EIntensity = CalculateEandBFull(pixelPosition);
				int EIntKey = i * meshResolution + j;
				allEvalueArray[EIntKey] = EIntensity;
			}
		}
		// A copy is needed because allEvalueArray is overwritten for the next step. Storing the
		// buffer itself would leave every entry sharing the last grid.
		float[] zValuesOneScene = new float[allEvalueArray.Length];
		System.Array.Copy(allEvalueArray, zValuesOneScene, allEvalueArray.Length);
		// Dictionary.Add throws if currentIndex is already a key.
		flipBookZValues.Add(currentIndex, zValuesOneScene);

		maxEValueArray[maxCounter] = Mathf.Max (allEvalueArray);
		minEValueArray[maxCounter] = Mathf.Min (allEvalueArray);
		maxCounter++;
		// maxCounter counts stored steps, not step indices, so the range is fixed after
		// timeArray.Length stored grids, whatever order the indices came in.
		if (maxCounter == timeArray.Length) {
			maxI = maxEValueArray.Max ();
			minI = minEValueArray.Min ();
			firstPass = false;
		}
	}
	//CALCULATE ONE PIXEL'S INTENSITY:
	public float CalculateEandBFull(Vector3 markerPos){
		// Retarded-time search: F(k) = t − t_k − alpha·|marker − x_k|. The search walks back from
		// the current step until F changes sign between k and k−1, with alpha acting as 1/c.
		time = timeArray [currentIndex];
		F1 = 1;//This is a flag that will tell us when we have found te retarded time.
		// F1 and F2 both start at 1 so that the loop runs at least once.
		F2 = 1;
		
		
		retTimeCounter = currentIndex;
		

		while (F1*F2 > 0) {
			// Below index 3 the search stops and uses the current step.
			if(retTimeCounter < 3){
				retTimeCounter = currentIndex;
				break;
			}
			F1 = time - timeArray [retTimeCounter] - alpha * Mathf.Sqrt (Vector3.Dot ((markerPos - positionArray [retTimeCounter]), (markerPos - positionArray [retTimeCounter])));
			F2 = time - timeArray [retTimeCounter-1] - alpha * Mathf.Sqrt (Vector3.Dot ((markerPos - positionArray [retTimeCounter-1]), ( markerPos - positionArray [retTimeCounter-1] )));
			// The decrement happens before the loop test, so the loop exits with the earlier
			// index, k−1, of the bracketing pair.
			retTimeCounter-=1;
		}
		retIndex = retTimeCounter;
		curlyr = markerPos - positionArray [retIndex];//This is the relative vector that determines the direction of the field.
		rhat = curlyr/Mathf.Sqrt (Vector3.Dot(curlyr,curlyr));//Unit vector of curlyr.
		u = rhat - alpha * velocityArray[retIndex];//u is rhat minus the velocity/speed of light. It tells us the direction of a photon emitted toward us. 
		Aa = 1;
		// These terms follow the Liénard–Wiechert field form |r|/(r·u)³ · [(1 − v²/c²)u + r × (u ×
		// a)/c²], with alpha as 1/c and overall constants dropped. The acceleration term carries
		// one extra alpha so that its units line up.
		Bb = Mathf.Sqrt(Vector3.Dot(curlyr,curlyr))/Mathf.Pow (Vector3.Dot (curlyr, u), 3);
		Cc = ( 1 - alpha * alpha * Vector3.Dot( velocityArray [retIndex],velocityArray [retIndex])) * u;
		Dd = alpha*alpha*alpha * Vector3.Cross (curlyr, Vector3.Cross (u, accelerationArray [retIndex]));
		//The above variables are simply assigned for convenience. They form the Coulomb term and the acceleration term.
		
		//toogleCoulomb is a boolean controlling whether the Coulomb term is included. 
		if (toogleCoulomb) {
			electricField = Aa * Bb * (Cc + Dd);
		} else
			electricField = Aa * Bb * (Dd);

		// The magnetic field is the unit vector r̂ crossed with E, taken in units where c is
		// dropped.
		magneticField = Vector3.Cross (rhat, electricField);
		poyntingField = Vector3.Cross (electricField, magneticField);

		//This will be saved as an intensity value:
		return Mathf.Log (Vector3.Dot (electricField,electricField) + Vector3.Dot (magneticField,magneticField));
	}
	//CALCULATE ALL PIXELS:
	public void CalculateAllElectricIntensities(){
		// Computes the field live for the current step and colours the texture in one pass, with
		// no flipbook storage involved.
		for (int i = 0; i < jumboTexture.width; i++) {
			for (int j = 0; j < jumboTexture.height; j++) {
				pixelPosition.x = meshOrigin.x - i * pixelScale;
				pixelPosition.y = meshOrigin.y + j * pixelScale;
				pixelPosition.z = meshOrigin.z;
				EIntensity = CalculateEandBFull(pixelPosition);
				// The coordinates are offset by the texture size. SetPixel resolves them through
				// the texture's wrap mode, which under the default repeat mode lands on (i, j).
				xGrid = jumboTexture.width + i;
				yGrid = jumboTexture.height + j;
				// Normalisation is inverted, so minI maps to 1 and maxI maps to 0. Example: minI
				// −2, maxI 6, E 2 gives 1 − 0.5 = 0.5, and the hue is then 0.5·colorScalar.
				zFloat = Mathf.Abs(1-((EIntensity - minI) / (maxI - minI)))*colorScalar;
				testcolor.r = zFloat;
				testcolor.g = zFloat;
				testcolor.b = zFloat;
				jumboTexture.SetPixel(xGrid, yGrid, Color.HSVToRGB(zFloat, S, V));
			}
		}
		jumboTexture.Apply ();
	}



	public void GenerateImage(){
		for (int i = 0; i < jumboTexture.width; i++) {
			for (int j = 0; j < jumboTexture.height; j++) {
				// Uses the same index layout as SetEMaxMinFlipBook, so i and j here address the
				// grid that was stored for this step.
				pixelCounter = i * meshResolution + j;
				// Relies on the first pass having stored a grid under every counter value that
				// appears later.
				EIntensity = flipBookZValues[currentIndex][pixelCounter];
				xGrid = jumboTexture.width + i;
				yGrid = jumboTexture.height + j;
				zFloat = Mathf.Abs(1-((EIntensity - minI) / (maxI - minI)))*colorScalar;
				testcolor.r = zFloat;
				testcolor.g = zFloat;
				testcolor.b = zFloat;
				jumboTexture.SetPixel(xGrid, yGrid, Color.HSVToRGB(zFloat, S, V));
			}
		}
		jumboTexture.Apply ();

	}

}
