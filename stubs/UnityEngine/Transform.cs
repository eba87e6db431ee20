// A stand-in for the Unity engine: the Transform hierarchy and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Transform : Component, IEnumerable {

		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// A RectTransform added over a plain Transform takes its place in the hierarchy.
		internal void TakeOver (Transform old) {
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
			parentTransform = old.parentTransform;
			if (parentTransform != null)
				parentTransform.children[parentTransform.children.IndexOf (old)] = this;
			foreach (Transform child in old.children) {
				child.parentTransform = this;
				children.Add (child);
			}
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent (value, true); }
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index) { return children[index]; }

		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		// A name, or a path of names under this transform ("Panel/Text").
		public Transform Find (string name) {
			Transform found = this;
			foreach (string part in name.Split ('/'))
				if (found != null)
					found = found.children.Find (c => c.name == part);
			return found;
		}

		public void SetParent (Transform newParent) { SetParent (newParent, true); }

		public void SetParent (Transform newParent, bool worldPositionStays) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentTransform != null)
				parentTransform.children.Remove (this);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add (this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 p = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3 (Div (scale.x, p.x), Div (scale.y, p.y), Div (scale.z, p.z));
			}
		}

		static float Div (float a, float b) { return b == 0 ? 0 : a / b; }

		List<Transform> Siblings { get { return parentTransform != null ? parentTransform.children : null; } }

		public void SetSiblingIndex (int index) {
			// In this stub a root transform keeps its place, unlike Unity, where SetSiblingIndex
			// also reorders root objects in the scene.
			if (Siblings == null)
				return;
			List<Transform> list = Siblings;
			list.Remove (this);
			list.Insert (Mathf.Clamp (index, 0, list.Count), this);
		}

		public void SetAsLastSibling () { SetSiblingIndex (int.MaxValue); }

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler (value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint (Vector3 point) { return position + rotation * Vector3.Scale (lossyScale, point); }

		public Vector3 InverseTransformPoint (Vector3 point) {
			Vector3 local = Quaternion.Inverse (rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3 (Div (local.x, s.x), Div (local.y, s.y), Div (local.z, s.z));
		}

		public void Rotate (float x, float y, float z) { localRotation = localRotation * Quaternion.Euler (x, y, z); }
	}

	// A UI object's transform: its anchored position is its local position in the plane, its rect
	// is sizeDelta around the pivot.
	public class RectTransform : Transform {

		public Vector2 sizeDelta = new Vector2 (100, 100);
		public Vector2 pivot = new Vector2 (0.5f, 0.5f);

		public Vector2 anchoredPosition {
			get { return new Vector2 (localPosition.x, localPosition.y); }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}

		public Rect rect { get { return new Rect (-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}
}
