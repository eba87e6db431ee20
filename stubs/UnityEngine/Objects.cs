// A stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour), Unity's null for destroyed objects, Instantiate, Destroy, Find and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	[AttributeUsage (AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage (AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu (string menuName) { } }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {

		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }

		public static bool operator == (Object a, Object b) {
			if (IsNull (a) || IsNull (b))
				return IsNull (a) && IsNull (b);
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static implicit operator bool (Object o) { return !IsNull (o); }

		public override bool Equals (object other) { return other is Object o ? this == o : other == null && IsNull (this); }

		public override int GetHashCode () { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this); }

		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public static T Instantiate<T> (T original) where T : Object {
			return Cloner.Clone (original, null, null);
		}

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			return Cloner.Clone (original, position, rotation);
		}

		public static void Destroy (Object obj) { Destroy (obj, 0f); }

		public static void Destroy (Object obj, float t) {
			if (!IsNull (obj))
				Engine.destroyQueue.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		public static void DestroyImmediate (Object obj) {
			if (obj is GameObject go)
				Engine.DestroyNow (go);
			else if (!IsNull (obj))
				Engine.RemoveComponent ((Component)obj);
		}

		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T> () where T : Object { return FindObjectsOfType<T> ().FirstOrDefault (); }

		public static T[] FindObjectsOfType<T> () where T : Object {
			List<T> found = new List<T> ();
			foreach (GameObject go in Engine.objects.ToArray ()) {
				if (!go.InScene || !go.activeInHierarchy)
					continue;
				if (go is T t)
					found.Add (t);
				found.AddRange (go.components.OfType<T> ());
			}
			return found.ToArray ();
		}
	}

	public sealed class GameObject : Object {

		[NonSerialized] internal readonly List<Component> components = new List<Component> ();
		[NonSerialized] internal bool keepOnLoad, prefab;
		[NonSerialized] bool active = true;
		[NonSerialized] Transform ownTransform;

		/// <summary>
		/// Any string can be assigned to this plain field in this stub, unlike Unity, which throws
		/// when a tag that is not defined in the tag manager is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name, params Type[] types) {
			this.name = name;
			Engine.objects.Add (this);
			ownTransform = (Transform)AddComponent (types.Contains (typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (Type t in types)
				if (!typeof(Transform).IsAssignableFrom (t))
					AddComponent (t);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		// An asset (prefab) lies outside the scene: no messages, not found, not unloaded.
		internal bool IsPrefab { get { return transform.root.gameObject.prefab; } }
		internal bool InScene { get { return !destroyed && !IsPrefab; } }

		public void SetActive (bool value) {
			active = value;
			if (value && !Engine.building)
				Engine.AwakePending ();
		}

		internal void SetActiveQuiet (bool value) { active = value; }

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof(T)); }

		public Component AddComponent (Type type) {
			if (type == typeof(RectTransform) && ownTransform != null && !(ownTransform is RectTransform)) {
				RectTransform rect = new RectTransform ();
				rect.Attach (this);
				rect.TakeOver (ownTransform);
				components[components.IndexOf (ownTransform)] = rect;
				ownTransform.destroyed = true;
				ownTransform = rect;
				return rect;
			}
			if (type.Namespace == "UnityEngine.UI" && !(ownTransform is RectTransform))
				AddComponent (typeof(RectTransform));
			Component c = (Component)Activator.CreateInstance (type, true);
			c.Attach (this);
			components.Add (c);
			if (c is MonoBehaviour mb)
				Engine.behaviours.Add (mb);
			return c;
		}

		public T GetComponent<T> () { return (T)(object)GetComponent (typeof(T)); }

		public Component GetComponent (Type type) { return components.FirstOrDefault (c => !c.destroyed && type.IsInstanceOfType (c)); }

		public T[] GetComponents<T> () { return components.Where (c => !c.destroyed && c is T).Cast<T> ().ToArray (); }

		public T GetComponentInChildren<T> (bool includeInactive = false) { return GetComponentsInChildren<T> (includeInactive).FirstOrDefault (); }

		public T[] GetComponentsInChildren<T> (bool includeInactive = false) {
			List<T> found = new List<T> ();
			Collect (this, found, includeInactive);
			return found.ToArray ();
		}

		static void Collect<T> (GameObject go, List<T> found, bool includeInactive) {
			if (!includeInactive && !go.activeInHierarchy)
				return;
			found.AddRange (go.GetComponents<T> ());
			foreach (Transform child in go.transform.children)
				Collect (child.gameObject, found, includeInactive);
		}

		public T GetComponentInParent<T> () {
			for (Transform t = transform; t != null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy)
					continue;
				T c = t.gameObject.GetComponent<T> ();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			// A message with no receiver is only written through Debug.Log in this stub, unlike
			// Unity, which logs it as an error.
			if (!Messages.Send (this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.Log ("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
				received |= Messages.Send (t.gameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log ("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Only whole names are compared here, so a path such as "Parent/Child", which Unity
		/// resolves through the hierarchy, finds nothing unless an object's name is exactly that
		/// text.
		/// </summary>
		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault (g => g.InScene && g.activeInHierarchy && g.name == name);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, and FindGameObjectsWithTag gives an
		/// empty array, unlike Unity, which throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.objects.FirstOrDefault (g => g.InScene && g.activeInHierarchy && g.tag == tag);
		}

		public static GameObject FindWithTag (string tag) { return FindGameObjectWithTag (tag); }

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.Where (g => g.InScene && g.activeInHierarchy && g.tag == tag).ToArray ();
		}
	}

	public class Component : Object {

		[NonSerialized] GameObject owner;

		internal virtual void Attach (GameObject go) { owner = go; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T> () { return owner.GetComponent<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return owner.GetComponentInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return owner.GetComponentsInChildren<T> (includeInactive); }
		public T GetComponentInParent<T> () { return owner.GetComponentInParent<T> (); }
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage (methodName, value, options); }
		public void SendMessageUpwards (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessageUpwards (methodName, value, options); }
	}

	public class Behaviour : Component {

		public bool enabled = true;

		public bool isActiveAndEnabled { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine {
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal double resumeAt;
		internal int resumeFrame;
		internal long order;
		internal bool done;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine, string methodName) {
			this.owner = owner;
			this.methodName = methodName;
			stack.Push (routine);
		}
	}

	public class MonoBehaviour : Behaviour {

		[NonSerialized] internal bool awoken, started;

		public static void print (object message) { Debug.Log (message); }

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine (this, routine, null); }

		public Coroutine StartCoroutine (string methodName, object value = null) {
			MethodInfo m = Messages.Find (GetType (), methodName, value == null ? 0 : 1);
			if (m == null) {
				Debug.Log ("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine (this, (IEnumerator)Messages.Call (this, m, value), methodName);
		}

		public void StopCoroutine (string methodName) {
			foreach (Coroutine c in Engine.coroutines)
				if (c.owner == this && c.methodName == methodName)
					c.done = true;
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate) { Engine.invokes.Add (new Engine.Invocation (this, methodName, Time.time + time, repeatRate)); }
	}

	// Calls script methods by name, as Unity's messages do: private ones too, found up the class chain.
	internal static class Messages {

		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo> ();

		internal static MethodInfo Find (Type type, string name, int args) {
			string key = type.FullName + "." + name + "/" + args;
			if (cache.TryGetValue (key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == args)
					?? (args == 0 ? null : t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == 0));
			return cache[key] = found;
		}

		// Calls the method on each script of an active object; true when any script has it.
		internal static bool Send (GameObject go, string name, object value) {
			bool received = false;
			if (!go.activeInHierarchy)
				return false;
			foreach (Component c in go.components.ToArray ()) {
				if (!(c is MonoBehaviour mb) || mb.destroyed)
					continue;
				MethodInfo m = Find (c.GetType (), name, 1);
				if (m == null)
					continue;
				received = true;
				Engine.Guard (() => Call (mb, m, value));
			}
			return received;
		}

		internal static object Call (MonoBehaviour mb, MethodInfo m, object value) {
			ParameterInfo[] ps = m.GetParameters ();
			object[] args = ps.Length == 0 ? null : new[] { Convert (value, ps[0].ParameterType) };
			try {
				return m.Invoke (mb, args);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				return null;
			}
		}

		static object Convert (object value, Type type) {
			if (value is string s && type != typeof(string) && type != typeof(object))
				return type.IsEnum ? Enum.Parse (type, s, true) : System.Convert.ChangeType (s, type, System.Globalization.CultureInfo.InvariantCulture);
			return value;
		}
	}
}
