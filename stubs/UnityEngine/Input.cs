// A stand-in for the Unity engine: Input, set by the host. Keys, named buttons and mouse buttons
// read Down or Up only on the frame of their change; axes keep the value the host set, and a named
// button read as an axis is 1 while it is held.
using System.Collections.Generic;

namespace UnityEngine {

	public enum KeyCode {
		Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftShift, Mouse0, Mouse1, Mouse2
	}

	public static class Input {

		static readonly HashSet<string> held = new HashSet<string> (), heldLastFrame = new HashSet<string> ();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();

		public static Vector3 mousePosition { get; private set; }

		public static void SetKey (KeyCode key, bool down) { Set (Key (key), down); }

		// KeyCode.Mouse0.. are the mouse buttons, as in Unity.
		static string Key (KeyCode key) { return key >= KeyCode.Mouse0 ? "mouse:" + (key - KeyCode.Mouse0) : "key:" + key; }
		public static void SetButton (string name, bool down) { Set ("button:" + name, down); }
		public static void SetMouseButton (int button, bool down) { Set ("mouse:" + button, down); }
		public static void SetAxis (string name, float value) { axes[name] = value; }
		public static void SetMousePosition (Vector3 position) { mousePosition = position; }

		static void Set (string name, bool down) {
			if (down)
				held.Add (name);
			else
				held.Remove (name);
		}

		internal static void EndFrame () {
			heldLastFrame.Clear ();
			heldLastFrame.UnionWith (held);
		}

		internal static void Reset () {
			held.Clear ();
			heldLastFrame.Clear ();
			axes.Clear ();
			mousePosition = Vector3.zero;
		}

		static bool Down (string name) { return held.Contains (name) && !heldLastFrame.Contains (name); }
		static bool Up (string name) { return !held.Contains (name) && heldLastFrame.Contains (name); }

		public static bool GetKey (KeyCode key) { return held.Contains (Key (key)); }
		public static bool GetKeyDown (KeyCode key) { return Down (Key (key)); }
		public static bool GetKeyUp (KeyCode key) { return Up (Key (key)); }
		public static bool GetButton (string name) { return held.Contains ("button:" + name); }
		public static bool GetButtonDown (string name) { return Down ("button:" + name); }
		public static bool GetButtonUp (string name) { return Up ("button:" + name); }
		public static bool GetMouseButtonDown (int button) { return Down ("mouse:" + button); }
		public static bool GetMouseButtonUp (int button) { return Up ("mouse:" + button); }

		public static float GetAxis (string name) {
			if (axes.TryGetValue (name, out float value) && value != 0)
				return value;
			return GetButton (name) ? 1f : 0f;
		}
	}
}
