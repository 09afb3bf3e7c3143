// Stand-in for the Unity engine: textures, materials and renderers, with nothing drawn.
namespace UnityEngine {

	public class Texture2D : Object {

		public readonly int width;
		public readonly int height;
		readonly Color[] pixels;

		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		// A coordinate outside the texture repeats, as with Unity's default wrap mode.
		int Index (int x, int y) {
			return ((y % height + height) % height) * width + (x % width + width) % width;
		}

		public void SetPixel (int x, int y, Color color) {
			pixels [Index (x, y)] = color;
		}

		public Color GetPixel (int x, int y) {
			return pixels [Index (x, y)];
		}

		// Unity uploads the pixels to the graphics card here; the stand-in draws nothing.
		public void Apply () {
		}
	}

	public class Material : Object {
		public Texture2D mainTexture;
		public Color color = new Color (1, 1, 1);
	}

	public class Renderer : Component {

		public Material material = new Material ();

		// Each copy gets a material of its own, as Unity's renderer.material does.
		internal override Component Copy () {
			Renderer copy = (Renderer)base.Copy ();
			copy.material = new Material { mainTexture = material.mainTexture, color = material.color };
			return copy;
		}
	}

	public class LineRenderer : Renderer {

		public float widthMultiplier = 1;
		Vector3[] positions = new Vector3[2];

		public int positionCount {
			get { return positions.Length; }
			set { System.Array.Resize (ref positions, value); }
		}

		public void SetPosition (int index, Vector3 position) {
			positions [index] = position;
		}

		public void SetPositions (Vector3[] newPositions) {
			System.Array.Copy (newPositions, positions, System.Math.Min (newPositions.Length, positions.Length));
		}

		public Vector3 GetPosition (int index) {
			return positions [index];
		}
	}
}
