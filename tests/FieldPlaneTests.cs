/*
 * Checks the field-colouring planes on a loaded scene: each test runs frames until the first pass
 * over the 20 path samples ends, then compares pixels, stored samples and the retarded-time search
 * with values recomputed here. Several tests plant minI in the sample the next frame shows, so the
 * expected pixel is minI's hue, HSVToRGB(0.8, 1, 1), proving the frame replayed the stored value
 * instead of recomputing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneHelper;

public class FieldPlaneTests {

	/// <summary>
	/// Maps an intensity to the expected hue: minI gives 0.8, maxI gives 0, and the midpoint gives
	/// |1 − 0.5| × 0.8 = 0.4, at full saturation and value.
	/// </summary>
	static Color Hue (float intensity, float minI, float maxI) {
		return Color.HSVToRGB (Math.Abs (1 - (intensity - minI) / (maxI - minI)) * 0.8f, 1, 1);
	}

	[Fact]
	public void PlaneColorsTheLogFieldEnergyByHueEachTimeTheChargeMoves () {
		PlaneColorManager plane = LoadedPlane<PlaneColorManager> ("beginColor");
		// The first pass still runs after 19 frames and ends on the 20th; minI must then lie below
		// maxI or Hue would divide by zero.
		Frames (19);
		Assert.True (plane.firstPass);
		Frames (1);
		Assert.False (plane.firstPass);
		Assert.True (plane.minI < plane.maxI);

		// Each frame moves the charge once; pixel (3, 5) must show the hue at meshOrigin shifted
		// −3 pixels in x and +5 in y, so texture x runs along world −x.
		for (int move = 0; move < 2; move++) {
			Frames (1);
			Vector3 pixel = plane.meshOrigin + new Vector3 (-3 * plane.pixelScale, 5 * plane.pixelScale, 0);
			Assert.Equal (Hue (plane.CalculateEandBFull (pixel), plane.minI, plane.maxI), Texture (plane).GetPixel (3, 5));
		}
	}

	// The flip-book planes compute each sample once, then replay it from flipBookNestedArray.
	static dynamic FlipBookPlaneReplays<T> () where T : MonoBehaviour, new () {
		// ChangeVMax(0.5) with a top speed of 2 leaves alpha at 0.5 / 2 = 0.25.
		dynamic plane = LoadedPlane<T> ("arrayBool", p => ((dynamic)p).ChangeVMax (0.5f));
		Frames (20);
		Assert.False (plane.firstPass);
		// The fastest speed on a dipole of length 2 is 2.
		Assert.Equal (0.25, (double)plane.alpha, 5);
		// A nonzero first entry in each of the 20 rows shows the first pass filled every sample.
		float[,] book = plane.flipBookNestedArray;
		for (int sample = 0; sample < 20; sample++) {
			Assert.NotEqual (0, book [sample, 0]);
		}

		// Entry 3 * 8 + 5 = 29 holds pixel (3, 5), eight entries per x; one frame advances the
		// index to next and shows the planted minI's hue.
		int next = (plane.currentIndex + 1) % 20;
		book [next, 3 * 8 + 5] = plane.minI;
		Frames (1);
		Assert.Equal (next, (int)plane.currentIndex);
		Assert.Equal (Color.HSVToRGB (0.8f, 1, 1), Texture (plane).GetPixel (3, 5));
		return plane;
	}

	[Fact]
	public void FlipPlaneScalesAlphaToVMaxTargetAndReplays () {
		FlipBookPlaneReplays<PlaneColorManagerFlip> ();
	}

	[Fact]
	public void SecondFlipPlaneReplaysAndItsTestDictShowsAStoredSample () {
		dynamic plane = FlipBookPlaneReplays<planeColorManagerBackup2> ();
		// With every key at 4 and every spot at 7, one frame copies row 4, entry 7 into
		// debugZValues[7] and clears TESTDICT.
		plane.key1 = plane.key2 = plane.key3 = 4;
		plane.spot1 = plane.spot2 = plane.spot3 = 7;
		plane.Test2 = true;
		plane.TESTDICT = true;
		Frames (1);
		Assert.False (plane.TESTDICT);
		Assert.Equal (plane.flipBookNestedArray [4, 7], plane.debugZValues [7]);

		// Reloading the arrays starts the first pass over.
		plane.poop = true;
		Frames (1);
		plane.firstPass = true;
		Frames (20);
		Assert.False (plane.firstPass);
	}

	[Fact]
	public void DictionaryFlipPlaneStoresEachSampleOnceThenReplays () {
		PlaneColorManagerFlipBACKUP plane = LoadedPlane<PlaneColorManagerFlipBACKUP> ("beginColor");
		Frames (20);
		Assert.False (plane.firstPass);
		Dictionary<int, float[]> book = (Dictionary<int, float[]>)GetField (plane, "flipBookZValues");
		// Distinct compares the float arrays by reference, so a count of 20 means no two samples
		// share an array.
		Assert.Equal (Enumerable.Range (0, 20), book.Keys.OrderBy (k => k));
		Assert.Equal (20, book.Values.Distinct ().Count ());

		int next = (plane.currentIndex + 1) % 20;
		book [next] [3 * 8 + 5] = plane.minI;
		Frames (1);
		Assert.Equal (Color.HSVToRGB (0.8f, 1, 1), Texture (plane).GetPixel (3, 5));
	}

	[Fact]
	public void BinnedPlaneDrawsBlueIntensityMirroredAndBinsFromTheRankedMaxima () {
		PlaneColorManagerBackup plane = LoadedPlane<PlaneColorManagerBackup> ("beginColor", p => {
			p.pixelOrigin = new GameObject ();
			p.pixelOrigin.transform.position = new Vector3 (-0.6f, -1.1f, 1);
			p.binResolution = 27;
		});
		// 27 bins round down to a multiple of four, 24 colours, as 9 gives 8 and 3 gives none in
		// the colour-table test.
		Assert.Equal (24, plane.colorArray.Length);
		// The first pass takes a field frame every frame, the load frame included.
		Frames (19);
		Assert.False (plane.firstPass);
		Frames (1);
		// The last pixel drawn, (7, 7), lands mirrored at (8 - 7, 8 - 7).
		float intensity = plane.CalculateEandBFull (plane.pixelOrigin.transform.position + new Vector3 (7, 7, 0) * plane.pixelScale);
		Color drawn = Texture (plane).GetPixel (1, 1);
		// Blue alone carries the intensity: the expression is 1 at maxI and 0 at minI, while red
		// and green stay 0.
		Assert.Equal (Math.Abs (1 - (plane.maxI - intensity) / (plane.maxI - plane.minI)), drawn.b, 5);
		Assert.Equal (0, drawn.r + drawn.g);

		// Sorted ascending, topper 10 and binMaxScaler 2 must give the eleventh smallest value
		// halved.
		float[] ranked = plane.maxEValueArray.OrderBy (v => v).ToArray ();
		plane.topper = 10;
		plane.binMaxScaler = 2;
		plane.changeColorBins = true;
		Frames (1);
		Assert.Equal (ranked [10] / 2, plane.binMaxValue);
	}

	[Fact]
	public void PlaneTriggersReplaceTheGridAndReloadTheArrays () {
		PlaneColorManager plane = LoadedPlane<PlaneColorManager> ("beginColor");
		plane.transform.position = new Vector3 (1, 2, 3);
		plane.transform.localScale = new Vector3 (2, 1, 1);
		plane.changePosition = true;
		plane.firstPass = plane.GO = false;
		plane.timeArray = null;
		plane.poop = true;
		Frames (1);
		// Position (1, 2, 3) with x scale 2 gives pixels 2.5 wide and an origin 10 along +x and
		// −y; the reloaded timeArray is the charge's own array, not a copy.
		Assert.Equal (2.5f, plane.pixelScale);
		Assert.Equal (new Vector3 (11, -8, 3), plane.meshOrigin);
		Assert.Same (GameObject.FindGameObjectWithTag ("ptCharge").GetComponent<ptChargeManager> ().timeArray, plane.timeArray);
		Assert.False (plane.changePosition || plane.poop);
	}

	// F_j = t_now - t_j - alpha |pixel - x_j|: how far sample j is from the retarded time.
	static float[] RetardedTimeResiduals (float[] times, Vector3[] positions, int now, float alpha, Vector3 pixel) {
		// A residual is zero where t_now − t_j equals alpha times the distance, so a sign change
		// between neighbours brackets the retarded sample.
		return Enumerable.Range (0, now + 1).Select (j => times [now] - times [j] - alpha * (pixel - positions [j]).magnitude).ToArray ();
	}

	[Fact]
	public void RetardedTimeSearchBracketsTheSignChangeAndStopsBelowIndexThree () {
		PlaneColorManager plane = LoadedPlane<PlaneColorManager> ("beginColor");
		Vector3 pixel = new Vector3 (0.3f, 0.2f, 1);

		plane.currentIndex = 15;
		plane.CalculateEandBFull (pixel);
		float[] F = RetardedTimeResiduals (plane.timeArray, plane.positionArray, 15, plane.alpha, pixel);
		int j = plane.retIndex;
		// retIndex must start a bracket, and no later pair up to index 15 may change sign, so the
		// latest bracket is kept.
		Assert.True (F [j] * F [j + 1] <= 0);
		for (int k = j + 1; k < 15; k++) {
			Assert.True (F [k] * F [k + 1] > 0);
		}

		plane.currentIndex = 2;
		plane.CalculateEandBFull (pixel);
		Assert.Equal (2, plane.retIndex);
	}

	[Fact]
	public void BinnedPlaneRetardedSampleIsTheBracketSampleNearestTheRetardedTime () {
		PlaneColorManagerBackup plane = LoadedPlane<PlaneColorManagerBackup> ("beginColor", p => {
			p.pixelOrigin = new GameObject ();
			p.alpha = 0.3f;
		});
		Vector3 pixel = new Vector3 (0.5f, 1, 1);
		plane.currentIndex = 6;
		plane.CalculateEandBFull (pixel);

		float[] F = RetardedTimeResiduals (plane.timeArray, plane.positionArray, 6, plane.alpha, pixel);
		// Walk down from the pair ending at index 6 to the latest sign change; the expected sample
		// is the end with the smaller residual.
		int b = 5;
		while (F [b] * F [b + 1] > 0) {
			b--;
		}
		Assert.Equal (Math.Abs (F [b]) < Math.Abs (F [b + 1]) ? b : b + 1, plane.retIndex);

		// When the charge wraps to frame 0, no earlier pixel's sample is kept.
		plane.currentIndex = 0;
		plane.CalculateEandBFull (pixel);
		Assert.Equal (0, plane.retIndex);
	}

	[Fact]
	public void ColourTableRoundsDownToFourRamps () {
		PlaneColorManagerBackup plane = new GameObject ().AddComponent<PlaneColorManagerBackup> ();
		plane.binResolution = 9;
		plane.PopulateColorArray ();
		Color[] ramps = { new Color (0, 0, 1), new Color (0, 0.5f, 1), new Color (0, 1, 1), new Color (0, 1, 0.5f), new Color (0, 1, 0), new Color (0.5f, 1, 0), new Color (1, 1, 0), new Color (1, 0.5f, 0) };
		// Nine bins give eight colours, two per ramp, blue to cyan to green to yellow to red in
		// half steps.
		Assert.Equal (ramps, plane.colorArray);

		plane.binResolution = 3;
		plane.PopulateColorArray ();
		Assert.Empty (plane.colorArray);
	}
}
