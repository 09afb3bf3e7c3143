// Stand-in for the Unity engine: vectors, rotations, colours and the float maths the scripts call.
using System;
using System.Linq;

namespace UnityEngine {

	public struct Vector3 {

		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		public float magnitude { get { return Mathf.Sqrt (Dot (this, this)); } }

		public static float Dot (Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance (Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator - (Vector3 a) {
			return new Vector3 (-a.x, -a.y, -a.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator * (float d, Vector3 a) {
			return a * d;
		}

		public static Vector3 operator / (Vector3 a, float d) {
			return new Vector3 (a.x / d, a.y / d, a.z / d);
		}

		/// <summary>
		/// Unity's Vector3.ToString rounds each component to a few decimal places; this stub prints
		/// every float in full, so messages built from it show more digits.
		/// </summary>
		public override string ToString () {
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Quaternion {

		public float x;
		public float y;
		public float z;
		public float w;

		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public static class Mathf {

		public const float PI = (float)Math.PI;

		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Log (float f) { return (float)Math.Log (f); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Max (params float[] values) { return values.Max (); }
		public static float Min (params float[] values) { return values.Min (); }

		// Halves go to the even neighbour: 2.5 gives 2.
		public static int RoundToInt (float f) { return (int)Math.Round (f); }
	}

	public struct Color {

		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b) : this (r, g, b, 1) {
		}

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color (1, 0, 0); } }
		public static Color green { get { return new Color (0, 1, 0); } }
		public static Color blue { get { return new Color (0, 0, 1); } }
		/// <summary>
		/// Yellow is exactly (1, 1, 0) here, whereas Unity's Color.yellow is (1, 0.92, 0.016).
		/// </summary>
		public static Color yellow { get { return new Color (1, 1, 0); } }
		public static Color cyan { get { return new Color (0, 1, 1); } }
		public static Color black { get { return new Color (0, 0, 0); } }

		// Hue, saturation and value, each 0 to 1; the hue wraps round the colour circle.
		public static Color HSVToRGB (float H, float S, float V) {
			float sector = (float)(H - Math.Floor (H)) * 6;
			int i = (int)sector;
			float f = sector - i;
			float p = V * (1 - S);
			float q = V * (1 - S * f);
			float t = V * (1 - S * (1 - f));
			switch (i) {
			case 0: return new Color (V, t, p);
			case 1: return new Color (q, V, p);
			case 2: return new Color (p, V, t);
			case 3: return new Color (p, q, V);
			case 4: return new Color (t, p, V);
			default: return new Color (V, p, q);
			}
		}
	}
}
