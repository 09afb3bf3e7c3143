// Stand-in for the Unity engine: objects, components and the scene with its frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {

		public string name;
		bool destroyed;

		internal virtual bool IsDestroyed { get { return destroyed; } }

		public static GameObject Instantiate (GameObject original) {
			GameObject copy = new GameObject ();
			copy.name = original.name + "(Clone)";
			copy.tag = original.tag;
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component component in original.components) {
				copy.Attach (component.Copy ());
			}
			return copy;
		}

		public static void Destroy (Object obj) {
			obj.destroyed = true;
			if (obj is GameObject gameObject) {
				Scene.objects.Remove (gameObject);
			}
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b) {
			bool aGone = a is null || a.IsDestroyed;
			bool bGone = b is null || b.IsDestroyed;
			return aGone || bGone ? aGone && bGone : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals (object other) {
			return this == other as Object;
		}

		public override int GetHashCode () {
			return base.GetHashCode ();
		}
	}

	public class GameObject : Object {

		public string tag = "Untagged";
		public Transform transform;
		internal readonly List<Component> components = new List<Component> ();

		public GameObject () {
			name = "New Game Object";
			transform = new Transform ();
			transform.gameObject = this;
			Scene.objects.Add (this);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return Scene.objects.Find (o => o.tag == tag);
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		// Like Unity's serializer, gives each null array or List field that is public or
		// [SerializeField] an empty one.
		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			foreach (FieldInfo field in typeof (T).GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				Type type = field.FieldType;
				if (field.GetValue (component) != null || !(field.IsPublic || field.IsDefined (typeof (SerializeField)))) {
					continue;
				}
				if (type.IsArray && type.GetArrayRank () == 1) {
					field.SetValue (component, Array.CreateInstance (type.GetElementType (), 0));
				} else if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof (List<>)) {
					field.SetValue (component, Activator.CreateInstance (type));
				}
			}
			Attach (component);
			return component;
		}

		internal void Attach (Component component) {
			component.gameObject = this;
			components.Add (component);
		}
	}

	public class Component : Object {

		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		internal override bool IsDestroyed { get { return base.IsDestroyed || gameObject.IsDestroyed; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		// Calls the method at once on each MonoBehaviour of the object, public or not.
		public void SendMessage (string methodName) {
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour> ().ToArray ()) {
				Scene.Call (behaviour, methodName);
			}
		}

		// Instantiate copies a component field by field.
		internal virtual Component Copy () {
			return (Component)MemberwiseClone ();
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
	}

	public class MonoBehaviour : Component {

		internal bool started;

		internal override Component Copy () {
			MonoBehaviour copy = (MonoBehaviour)base.Copy ();
			copy.started = false;
			return copy;
		}
	}

	/// <summary>
	/// The host's part: the scene and its frame loop. A prefab is kept out of the scene, so
	/// neither FindGameObjectWithTag nor the frame loop sees it.
	/// </summary>
	public static class Scene {

		internal static readonly List<GameObject> objects = new List<GameObject> ();

		public static GameObject NewPrefab () {
			GameObject prefab = new GameObject ();
			objects.Remove (prefab);
			return prefab;
		}

		public static void Clear () {
			objects.Clear ();
		}

		// One frame: Start once on each component not yet started, then Update on each. Objects
		// made during the frame start in the next one.
		public static void RunFrame () {
			MonoBehaviour[] behaviours = objects.SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToArray ();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (!behaviour.started && behaviour != null) {
					behaviour.started = true;
					Call (behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour != null) {
					Call (behaviour, "Update");
				}
			}
		}

		internal static void Call (MonoBehaviour behaviour, string methodName) {
			MethodInfo method = behaviour.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			method?.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}
