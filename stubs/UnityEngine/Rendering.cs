// A stand-in for the Unity engine: cameras, and the parts that would draw, sound or animate. There
// is no renderer, sound or animation: these keep the values the scripts give them. The camera is a
// pinhole through its fieldOfView over its rect of the fixed Screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Texture : Object { }

	public class Material : Object { }

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[2];
		public void SetPosition (int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition (int index) { return positions[index]; }
	}

	public class Skybox : Behaviour {
		public Material material;
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	public class ParticleSystem : Component {
		public float startLifetime = 5f, startSize = 1f, startRotation;
		public Color startColor = Color.white;
	}

	// Keeps its parameters, its triggers and the state last played.
	public class Animator : Behaviour {
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		readonly Dictionary<string, int> ints = new Dictionary<string, int> ();
		readonly HashSet<string> triggers = new HashSet<string> ();
		public string playing { get; private set; }
		public void SetBool (string name, bool value) { bools[name] = value; }
		public bool GetBool (string name) { return bools.TryGetValue (name, out bool v) && v; }
		public void SetInteger (string name, int value) { ints[name] = value; }
		public int GetInteger (string name) { return ints.TryGetValue (name, out int v) ? v : 0; }
		public void SetTrigger (string name) { triggers.Add (name); }
		public void Play (string stateName) { playing = stateName; }
	}

	public class Camera : Behaviour {

		public float fieldOfView = 60f;
		public Rect rect = new Rect (0, 0, 1, 1);

		public static Camera current { get; internal set; }

		public static Camera main {
			get {
				return Engine.objects.Where (g => g.InScene && g.activeInHierarchy && g.tag == "MainCamera")
					.Select (g => g.GetComponent<Camera> ()).FirstOrDefault (c => c != null && c.enabled);
			}
		}

		public static void SetupCurrent (Camera cur) { current = cur; }

		float Tan { get { return Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float HalfHeight { get { return rect.height * Screen.height / 2f; } }
		Vector2 Centre { get { return new Vector2 ((rect.x + rect.width / 2f) * Screen.width, (rect.y + rect.height / 2f) * Screen.height); } }

		public Ray ScreenPointToRay (Vector3 position) {
			Vector2 c = Centre;
			Vector3 local = new Vector3 ((position.x - c.x) / HalfHeight * Tan, (position.y - c.y) / HalfHeight * Tan, 1f);
			return new Ray (transform.position, transform.rotation * local);
		}

		// The inverse of ScreenPointToRay: z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 local = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			Vector2 c = Centre;
			if (Math.Abs (local.z) < 1e-6f)
				return new Vector3 (c.x, c.y, 0);
			return new Vector3 (c.x + local.x / local.z / Tan * HalfHeight, c.y + local.y / local.z / Tan * HalfHeight, local.z);
		}
	}
}
