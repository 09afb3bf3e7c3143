/*
 * Builds sampled motion paths, each a parallel set of time, position, velocity and acceleration
 * arrays, and spawns one point charge per path that receives those arrays. Paths come from a
 * generated cosine oscillation drawn with a LineRenderer, from a PrimitivePathController prefab,
 * or from a hand-traced MeshLineRenderer3 tagged "path". Builders write into the shared array
 * fields, which are then wrapped into a PathClass in allPathList, so a build must finish first.
 * The Remote methods forward playback flags to every charge in allPtChargeArray.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;




public class SolbeDor_PathAndChargeManager : MonoBehaviour {

	private	GameObject _path;
	private LineRenderer pathRender;
	public Material lineMaterial;

	public List<PathClass> allPathList = new List<PathClass>();
	public PathClass[] allPathArray;

	public bool multiplePaths;


	/// <summary>
	/// These are scratch buffers filled by whichever builder ran last. Every build allocates new
	/// arrays, so a later build never writes into arrays that are already stored.
	/// </summary>
	private float[] timeArray;
	private Vector3[] positionArray;
	private Vector3[] velocityArray;
	private Vector3[] accelerationArray;



	private Vector3 origin;
	private float x;
	private float y;
	private float z;


	private List<ptChargeManager> allPtChargeList;
	public ptChargeManager[] allPtChargeArray;
	[SerializeField]
	private GameObject chargePrefab;
	private GameObject _charge;
	private ptChargeManager _ptCharge;


	private GameObject primitivePath;
	[SerializeField]
	private GameObject primitivePathPrefab;
	private PrimitivePathController _primitivePath;
	public Vector3 primitiveOrigin;

	public float dipoleLength;
	public float circularRadius;


	private GameObject userPath;
	private MeshLineRenderer3 _userPath;





	public bool test;
	public bool testSpawn;

	/// <summary>
	/// This is the phase step between samples. Start sets it to PI/10 and replaces any inspector
	/// value, so an arrayResolution of 20 spans one period.
	/// </summary>
	public float dt;
	public int arrayResolution;


	private Vector3[] trimArrayPos;
	private Vector3[] trimArrayVel;
	private Vector3[] trimArrayAcc;
	private float[] trimArrayTime;
	private int trimLength;
	public int maxPosArrayLength;

	public bool verticleBool;
	public bool horizontalBool;







	void Start () {
		dt = Mathf.PI / 10;


	}

	/// <summary>
	/// When both flags are set, test wins and testSpawn waits for a later frame.
	/// </summary>
	void Update () {
		if (test) {
			SpawnDipolePath ();
			test = false;
		} else if (testSpawn){
			SpawnPtCharges ();
			testSpawn = false;
		}

	}


	//Primitive Methods


	public void SpawnDipolePath(){


		// Without multiplePaths, every stored path object is destroyed and the list is emptied, so
		// only the new path remains.
		if (!multiplePaths) {
			for (int i = 0; i < allPathList.Count; i++) {
				Destroy (allPathList [i].pathGameObject);
			}
			allPathList.Clear ();
		}
		_path = new GameObject ();
		_path.AddComponent<LineRenderer> ();
		pathRender = _path.GetComponent<LineRenderer> ();
		pathRender.material = lineMaterial;
		pathRender.widthMultiplier = 0.1f;


		// The arrays must exist before positionCount and SetPositions read arrayResolution points
		// from positionArray.
		MakeDipolePathArrays();

		pathRender.positionCount = arrayResolution;
		pathRender.SetPositions (positionArray);

		allPathList.Add (new PathClass (_path,timeArray,positionArray,velocityArray,accelerationArray));




	}


	/// <summary>
	/// Samples position L cos t, velocity -L sin t and acceleration -L cos t about origin.
	/// Vector3(x, z, y) swaps the arguments, so the vertical case moves along world Y and the
	/// horizontal case along world Z. For example, with L = 2 at i = 5, t = PI/2, the position is
	/// origin and the velocity is -2. If both flags are set, the horizontal pass overwrites every
	/// entry. If neither is set, the arrays stay zero-filled.
	/// </summary>
	public void MakeDipolePathArrays(){
		origin = transform.position + primitiveOrigin;
		timeArray = new float[arrayResolution];
		positionArray = new Vector3[arrayResolution];
		velocityArray = new Vector3[arrayResolution];
		accelerationArray = new Vector3[arrayResolution];

		if (verticleBool) {
			for (int i = 0; i < arrayResolution; i++) {
				timeArray [i] = i * dt;

				x = 0;
				y = 0;
				z = dipoleLength * Mathf.Cos (i * dt);

				positionArray [i] = origin + new Vector3 (x, z, y);

				x = 0;
				y = 0;
				z = -1 *dipoleLength * Mathf.Sin (i*dt);

				velocityArray [i] = new Vector3 (x, z, y);

				x = 0;
				y = 0;
				z = -1 * dipoleLength * Mathf.Cos (i*dt);

				accelerationArray [i] = new Vector3 (x, z, y);

			}
		}


		if (horizontalBool) {
			for (int i = 0; i < arrayResolution; i++) {
				timeArray [i] = i * dt;

				x = 0;
				z = 0;
				y = dipoleLength * Mathf.Cos (i * dt);

				positionArray [i] = origin + new Vector3 (x, z, y);

				x = 0;
				z = 0;
				y = -1 *dipoleLength * Mathf.Sin (i*dt);

				velocityArray [i] = new Vector3 (x, z, y);

				x = 0;
				z = 0;
				y = -1 * dipoleLength * Mathf.Cos (i*dt);

				accelerationArray [i] = new Vector3 (x, z, y);

			}
		}

	}





	/// <summary>
	/// Stores the hand-traced path first, if there is one, in place of any earlier entry for it, then
	/// replaces all charges with one per stored path.
	/// </summary>
	public void SpawnPtCharges(){

		// The stored entry for the traced path is refreshed before the charge count is taken from
		// allPathList.
		UserPathArrays();


		if (allPtChargeArray.Length != 0) {
			foreach (ptChargeManager c in allPtChargeArray) {
				Destroy (c.gameObject);
			}
		}

		// Charges are paired with paths by index: charge i receives the four arrays of
		// allPathList[i].
		allPtChargeArray = new ptChargeManager[allPathList.Count]; 
		for (int i = 0; i <allPtChargeArray.Length; i++) {
			_charge = GameObject.Instantiate (chargePrefab);
			_ptCharge = _charge.GetComponent<ptChargeManager> ();

			_ptCharge.timeArray = allPathList [i].timeArray;
			_ptCharge.positionArray = allPathList [i].positionArray;
			_ptCharge.velocityArray = allPathList [i].velocityArray;
			_ptCharge.acclerationArray = allPathList [i].acclerationArray;
			allPtChargeArray [i] = _ptCharge;
		}

	}
		


	/// <summary>
	/// Adds the traced path without trimming it and without removing an earlier entry for the same
	/// object, and spawns no charge. A "path"-tagged object is required.
	/// </summary>
	public void SpawnStaticPtCharge(){


		userPath = GameObject.FindGameObjectWithTag ("path");
		_userPath = userPath.GetComponent<MeshLineRenderer3> ();

		MakeUserPathArrays (_userPath);

		allPathList.Add (new PathClass (userPath,timeArray,positionArray,velocityArray,accelerationArray));

	}


	/// <summary>
	/// Acceleration is a forward difference of velocities. For example, velocities 0 and 2 at times
	/// 0 and 0.5 give 4. The last sample has no successor and is set to zero. This needs at least
	/// one sample, and neighbouring times must differ.
	/// </summary>
	void MakeUserPathArrays(MeshLineRenderer3 workingPath){

		timeArray = workingPath.controllerTimes.ToArray();
		positionArray = workingPath.controllerPoints.ToArray();
		velocityArray = workingPath.controllerVelcties.ToArray();

		accelerationArray = new Vector3[timeArray.Length];

		for (int i = 0; i < accelerationArray.Length-1; i++) {

			accelerationArray [i] = ((velocityArray [i + 1] - velocityArray [i]) / (timeArray [i + 1] - timeArray [i]));

		}
		accelerationArray [accelerationArray.Length - 1] = Vector3.zero;
	}










	/// <summary>
	/// Performs the same conversion as MakeUserPathArrays, then runs TrimArrays. When nothing
	/// carries the "path" tag, nothing changes.
	/// </summary>
	void UserPathArrays(){


		GameObject path = GameObject.FindGameObjectWithTag ("path");

		if (path != null) {


			MeshLineRenderer3 workingPath;
			workingPath = path.GetComponent <MeshLineRenderer3> ();

			timeArray = workingPath.controllerTimes.ToArray ();
			positionArray = workingPath.controllerPoints.ToArray ();
			velocityArray = workingPath.controllerVelcties.ToArray ();

			accelerationArray = new Vector3[timeArray.Length];
			for (int i = 0; i < accelerationArray.Length - 1; i++) {
				
				accelerationArray [i] = ((velocityArray [i + 1] - velocityArray [i]) / (timeArray [i + 1] - timeArray [i]));

			}
				
			accelerationArray [accelerationArray.Length - 1] = Vector3.zero;


			TrimArrays ();

			// Removing any entry for this object first means repeated calls replace the traced
			// path instead of duplicating it.
			allPathList.RemoveAll (p => p.pathGameObject == path);
			allPathList.Add (new PathClass (path,timeArray,positionArray,velocityArray,accelerationArray));

		}
	}





	/// <summary>
	/// Mathf.RoundToInt sends halves to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
	/// </summary>
	public void ChangeVisualSpeed(float newSpeed){
		
		foreach (ptChargeManager c in allPtChargeArray) {
			c.speedVisCounter = Mathf.RoundToInt (newSpeed);
		}
	}

	/// <summary>
	/// Flips each charge independently, so charges that are in mixed states stay mixed.
	/// </summary>
	public void RemotePausePlayCharge(){
		foreach (ptChargeManager c in allPtChargeArray) {
			c.continuousMovement = !c.continuousMovement;
		}
	}

	public void RemotePauseCharge(){
		foreach (ptChargeManager c in allPtChargeArray) {
			c.continuousMovement = false;
		}
	}

	public void RemotePlayCharge(){
		foreach (ptChargeManager c in allPtChargeArray) {
			c.continuousMovement = true;
		}
	}

	public void RemoteChargeForward(){
		foreach (ptChargeManager c in allPtChargeArray) {
			c.nextSpot = true;
		}
	}

	public void RemoteChargeBackwards(){
		foreach (ptChargeManager c in allPtChargeArray) {
			c.previousSpot = true;
		}
	}


	/// <summary>
	/// The prefab computes its own arrays. SendMessage runs MakeCirclularPathArrays immediately,
	/// after dipoleLength and position are set. The position is primitiveOrigin itself, not an
	/// offset from this transform.
	/// </summary>
	public void SpawnCircularePath(){

		if (!multiplePaths) {
			for (int i = 0; i < allPathList.Count; i++) {
				Destroy (allPathList [i].pathGameObject);
			}
			allPathList.Clear ();
		}

		primitivePath = GameObject.Instantiate (primitivePathPrefab);
		_primitivePath = primitivePath.GetComponent<PrimitivePathController> ();
		_primitivePath.dipoleLength = dipoleLength;
		_primitivePath.transform.position = primitiveOrigin;

		_primitivePath.SendMessage ("MakeCirclularPathArrays");

		allPathList.Add (new PathClass (primitivePath,_primitivePath.timeArray,_primitivePath.positionArray,_primitivePath.velocityArray,_primitivePath.accelerationArray));
	}




	public void ChangeDipoleLength(float newLength){
		dipoleLength = newLength;
	}







	/// <summary>
	/// Each pass keeps the even-index samples and halves the length with integer division. For
	/// example, 1000 samples with a limit of 300 become 500, then 250, and a length of 7 keeps
	/// indices 0, 2 and 4.
	/// </summary>
	void TrimArrays(){ //the position, velocity and acceleration arrays don't need to be too large and are causing problems, this method shortens them.

		trimLength = timeArray.Length;
		while (trimLength > maxPosArrayLength) {
			trimArrayTime = new float[timeArray.Length / 2];
			trimArrayPos = new Vector3[timeArray.Length / 2];
			trimArrayVel = new Vector3[timeArray.Length / 2];
			trimArrayAcc = new Vector3[timeArray.Length / 2];

			for (int i = 0; i < trimArrayTime.Length; i++) {
				trimArrayTime [i] = timeArray [i * 2];
			}	
			timeArray = trimArrayTime;


			for (int i = 0; i < trimArrayPos.Length; i++) {
				trimArrayPos [i] = positionArray [i * 2];
			}
			positionArray = trimArrayPos;


			for (int i = 0; i < trimArrayVel.Length; i++) {
				trimArrayVel [i] = velocityArray [i * 2];
			}
			velocityArray = trimArrayVel;


			for (int i = 0; i < trimArrayAcc.Length; i++) {
				trimArrayAcc [i] = accelerationArray [i * 2];
			}
			accelerationArray = trimArrayAcc;


			trimLength = trimArrayAcc.Length;

		}
		// Acceleration is recomputed as a backward difference over the kept samples. Index 0 keeps
		// its earlier value, and the last entry, which was zero, gets a real value. This runs even
		// when no halving happened.
		for (int i = 1; i < accelerationArray.Length; i++) {
			accelerationArray [i] = ((velocityArray [i] - velocityArray [i - 1]) / (timeArray [i] - timeArray [i - 1]));
		}
	}




	public void ClearPathAndCharges(){
		
		allPathArray = allPathList.ToArray ();

		if (allPathArray.Length != 0) {
			foreach (PathClass p in allPathArray) {
				Destroy (p.pathGameObject);
			}
			allPathList.Clear ();
		}

		if (allPtChargeArray.Length != 0) {
			foreach (ptChargeManager c in allPtChargeArray) {
				Destroy (c.gameObject);
			}
			allPtChargeArray = new ptChargeManager[0];
		}



	}





}
