// Stand-in for Unity's Transform, written for HamsterX: a parent chain of position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Only local values are stored; world position and rotation are recomputed up the parent chain
	/// on each read.
	/// </summary>
	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value); }
		}

		// Keeps the world position and rotation, as Unity does.
		public void SetParent(Transform value) {
			Vector3 p = position;
			Quaternion r = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			// Unlike Unity, localScale stays as it is, so world scale may change, and nothing
			// refuses this transform or its child as the parent.
			parentTransform = value;
			if (value != null) value.children.Add(this);
			position = p;
			rotation = r;
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : parent.rotation.inverse * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		internal Vector3 TransformPoint(Vector3 p) {
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parent == null ? inParent : parent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 inParent = parent == null ? p : parent.InverseTransformPoint(p);
			Vector3 v = localRotation.inverse * (inParent - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformVector(Vector3 vector) { return InverseTransformPoint(position + vector); }
	}
}
