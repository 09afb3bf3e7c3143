// Stand-in for the Unity engine: the console, the frame time and the inspector's attributes.
using System;

namespace UnityEngine {

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	// The time the last frame took, in seconds; the host sets it.
	public static class Time {
		public static float deltaTime = 0.02f;
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) {
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}
}
