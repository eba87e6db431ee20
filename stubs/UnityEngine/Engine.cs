// A stand-in for the Unity engine: the frame loop, scene loading, Time, Application, Debug,
// Screen and Cursor. Engine is the host's side (not Unity API): it registers scene builders,
// loads scenes and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {

		public const float FrameTime = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static readonly List<Invocation> invokes = new List<Invocation> ();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>> ();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		internal static bool building;
		internal static string pendingScene;
		internal static int frame;
		static long yields;

		public static string LoadedScene { get; private set; }

		internal sealed class Invocation {
			internal readonly MonoBehaviour owner;
			internal readonly string methodName;
			internal float time;
			internal readonly float repeat;
			internal Invocation (MonoBehaviour owner, string methodName, float time, float repeat) {
				this.owner = owner;
				this.methodName = methodName;
				this.time = time;
				this.repeat = repeat;
			}
		}

		public static void RegisterScene (string name, Action build) { scenes[name] = build; }

		// Marks an object and its hierarchy as an asset: outside the scene, as Unity's prefabs are.
		public static GameObject Prefab (GameObject go) {
			go.prefab = true;
			return go;
		}

		// Destroys the whole world, engine state included; the registered builders stay.
		public static void Reset () {
			foreach (GameObject go in objects.ToArray ())
				DestroyNow (go);
			objects.Clear ();
			behaviours.Clear ();
			coroutines.Clear ();
			invokes.Clear ();
			destroyQueue.Clear ();
			pendingScene = null;
			LoadedScene = null;
			Time.time = 0;
			frame = 0;
			Input.Reset ();
			Physics.Reset ();
			Random.Reset ();
			Camera.current = null;
			Cursor.visible = true;
		}

		public static void LoadScene (string name) {
			pendingScene = null;
			foreach (GameObject go in objects.ToArray ())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.prefab)
					DestroyNow (go);
			LoadedScene = name;
			if (!scenes.TryGetValue (name, out Action build)) {
				Console.WriteLine ("No builder for scene '" + name + "'");
				return;
			}
			building = true;
			try {
				build ();
			} finally {
				building = false;
			}
			AwakePending ();
		}

		public static void Run (float seconds) {
			int frames = Math.Max (1, (int)Math.Round (seconds / FrameTime));
			for (int i = 0; i < frames; i++)
				Step ();
		}

		// One frame, in Unity's order.
		public static void Step () {
			AwakePending ();
			foreach (MonoBehaviour mb in behaviours.ToArray ())
				if (mb.awoken && !mb.started && mb.isActiveAndEnabled && mb.gameObject.InScene) {
					mb.started = true;
					Call (mb, "Start");
				}
			ForEachRunning ("FixedUpdate");
			Physics.Simulate (FrameTime);
			ForEachRunning ("Update");
			RunCoroutines ();
			RunInvokes ();
			frame++;
			Time.time = (float)Now;
			Input.EndFrame ();
			RunDestroyQueue ();
			if (pendingScene != null)
				LoadScene (pendingScene);
		}

		// Awake for every script whose object is active and that has not woken yet.
		internal static void AwakePending () {
			for (int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour mb = behaviours[i];
				if (!mb.awoken && !mb.destroyed && mb.gameObject.InScene && mb.gameObject.activeInHierarchy) {
					mb.awoken = true;
					Call (mb, "Awake");
				}
			}
		}

		static void ForEachRunning (string method) {
			foreach (MonoBehaviour mb in behaviours.ToArray ())
				if (mb.started && mb.isActiveAndEnabled && mb.gameObject.InScene)
					Call (mb, method);
		}

		// Calls a script's message; an exception is logged and the frame goes on, as in Unity.
		internal static object Call (MonoBehaviour mb, string method, object arg = null, int args = 0) {
			MethodInfo m = Messages.Find (mb.GetType (), method, args);
			if (m == null)
				return null;
			return Guard (() => Messages.Call (mb, m, arg));
		}

		internal static object Guard (Func<object> action) {
			try {
				return action ();
			} catch (Exception e) {
				Console.WriteLine (e.GetType ().Name + ": " + e.Message + "\n" + e.StackTrace);
				return null;
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine c = new Coroutine (owner, routine, name);
			coroutines.Add (c);
			Advance (c);
			return c;
		}

		// Runs a coroutine to its next yield; a nested IEnumerator runs in its place until it ends.
		static void Advance (Coroutine c) {
			while (c.stack.Count > 0 && !c.done) {
				IEnumerator top = c.stack.Peek ();
				bool moved = false;
				Guard (() => moved = top.MoveNext ());
				if (!moved) {
					c.stack.Pop ();
					continue;
				}
				object yielded = top.Current;
				c.resumeFrame = frame + 1;
				c.order = ++yields;
				if (yielded is WaitForSeconds w) {
					c.resumeAt = Math.Round (Now + w.seconds, 6);
					return;
				}
				if (yielded is IEnumerator nested) {
					c.stack.Push (nested);
					continue;
				}
				c.resumeAt = Now;
				return;
			}
			c.done = true;
		}

		// The time of this frame, exact to the microsecond, so that waits that end together tie.
		static double Now { get { return Math.Round (frame * (double)FrameTime, 6); } }

		// Waits that end in this frame resume in the order they end, ties in the order they began.
		static void RunCoroutines () {
			foreach (Coroutine c in coroutines.OrderBy (c => c.resumeAt).ThenBy (c => c.order).ToArray ()) {
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
					c.done = true;
					continue;
				}
				if (c.resumeFrame <= frame && c.resumeAt <= Now)
					Advance (c);
			}
			coroutines.RemoveAll (c => c.done);
		}

		static void RunInvokes () {
			foreach (Invocation inv in invokes.ToArray ()) {
				if (inv.owner.destroyed) {
					invokes.Remove (inv);
					continue;
				}
				if (inv.time > Time.time + FrameTime / 2)
					continue;
				if (inv.repeat > 0)
					inv.time += inv.repeat;
				else
					invokes.Remove (inv);
				Call (inv.owner, inv.methodName);
			}
		}

		static void RunDestroyQueue () {
			foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray ()) {
				if (entry.Value > Time.time + FrameTime / 2)
					continue;
				destroyQueue.Remove (entry);
				if (entry.Key is GameObject go)
					DestroyNow (go);
				else if (entry.Key is Component c && !c.destroyed)
					RemoveComponent (c);
			}
		}

		internal static void RemoveComponent (Component c) {
			c.destroyed = true;
			c.gameObject.components.Remove (c);
			if (c is MonoBehaviour mb)
				behaviours.Remove (mb);
		}

		internal static void DestroyNow (GameObject go) {
			if (go.destroyed)
				return;
			foreach (Transform child in go.transform.children.ToArray ())
				DestroyNow (child.gameObject);
			foreach (Component c in go.components.ToArray ())
				RemoveComponent (c);
			go.destroyed = true;
			if (go.transform.parentTransform != null)
				go.transform.parentTransform.children.Remove (go.transform);
			objects.Remove (go);
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		/// <summary>
		/// Always 0.02 seconds in this stub, the fixed frame length, unlike Unity, where deltaTime
		/// outside FixedUpdate is the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static int frameCount { get { return Engine.frame; } }
	}

	public static class Application {

		// Takes effect at the end of the frame, as in Unity.
		public static void LoadLevel (string name) { Engine.pendingScene = name; }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the ray in the editor's Scene
		/// view.
		/// </summary>
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
		/// <summary>
		/// Also draws nothing here, unlike Unity, which draws the line in the editor's Scene view.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end) { }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1024 by 768 pixels in this stub whatever the window, unlike Unity, which
		/// reports the current screen or window size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class Cursor {
		public static bool visible = true;
	}

	// Instantiate the way Unity's serializer does it: new components are constructed, then their
	// public and [SerializeField] fields are copied; references inside the clone point at the clone.
	internal static class Cloner {

		internal static T Clone<T> (T original, Vector3? position, Quaternion? rotation) where T : Object {
			GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
			if (source == null)
				return (T)CloneAsset (original);
			Dictionary<object, object> map = new Dictionary<object, object> ();
			GameObject clone = CloneHierarchy (source, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToArray ())
				if (pair.Key is Component from)
					CopyFields (from, (Component)pair.Value, map);
			clone.transform.position = position ?? source.transform.position;
			clone.transform.rotation = rotation ?? source.transform.rotation;
			if (!Engine.building)
				Engine.AwakePending ();
			return (T)map[original];
		}

		// A plain asset (a Material, a Texture) is copied field by field.
		static Object CloneAsset (Object original) {
			Object copy = (Object)Activator.CreateInstance (original.GetType (), true);
			CopyFields (original, copy, new Dictionary<object, object> ());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneHierarchy (GameObject source, Dictionary<object, object> map) {
			GameObject clone = new GameObject (source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.SetActiveQuiet (source.activeSelf);
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component c in source.components)
				if (!(c is Transform))
					map[c] = clone.AddComponent (c.GetType ());
			foreach (Transform child in source.transform.children) {
				GameObject childClone = CloneHierarchy (child.gameObject, map);
				childClone.transform.SetParent (clone.transform, false);
			}
			return clone;
		}

		static void CopyFields (object from, object to, Dictionary<object, object> map) {
			bool engineType = from.GetType ().Assembly == typeof(Cloner).Assembly;
			for (Type t = from.GetType (); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined (typeof(NonSerializedAttribute), false) || f.IsInitOnly)
						continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField> () == null)
						continue;
					if (!engineType && !Serializable (f.FieldType))
						continue;
					f.SetValue (to, CloneValue (f.GetValue (from), f.FieldType, map));
				}
		}

		static bool Serializable (Type type) {
			if (type.IsArray)
				return Serializable (type.GetElementType ());
			if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof(List<>))
				return Serializable (type.GetGenericArguments ()[0]);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom (type)
				|| type.IsValueType && type.Assembly == typeof(Cloner).Assembly
				|| type.IsDefined (typeof(SerializableAttribute), false) && !type.IsGenericType && !typeof(IEnumerable).IsAssignableFrom (type);
		}

		// A serialized field is never left null: an empty array, list or string, a new class.
		static object CloneValue (object value, Type type, Dictionary<object, object> map) {
			if (value == null && type != null && !typeof(Object).IsAssignableFrom (type))
				value = type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance (type.GetElementType (), 0)
					: type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance (type, true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject (type);
			if (value == null)
				return null;
			if (value is Object o)
				return map.TryGetValue (o, out object mapped) ? mapped : o;
			if (value is Array array) {
				Array copy = Array.CreateInstance (array.GetType ().GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue (CloneValue (array.GetValue (i), copy.GetType ().GetElementType (), map), i);
				return copy;
			}
			if (value is IList list && value.GetType ().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list)
					copy.Add (CloneValue (item, null, map));
				return copy;
			}
			Type vt = value.GetType ();
			if (vt.IsPrimitive || vt.IsEnum || value is string || vt.Assembly == typeof(Cloner).Assembly)
				return value;
			if (vt.IsDefined (typeof(SerializableAttribute), false)) {
				object copy = Activator.CreateInstance (vt, true);
				CopyFields (value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
