// Stand-in for the Unity engine (UnityEngine): Transform, with a real parent hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal List<Transform> mChildren = new List<Transform>();
		Transform mParent;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

		public Vector3 position
		{
			get { return mParent != null ? mParent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = mParent != null ? mParent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return mParent != null ? mParent.rotation * localRotation : localRotation; }
			set { localRotation = mParent != null ? Inverse(mParent.rotation) * value : value; }
		}

		/// <summary>
		/// Multiplies the scales axis by axis and ignores every parent's rotation, so this matches
		/// Unity's lossyScale only while no parent is rotated.
		/// </summary>
		public Vector3 lossyScale { get { return mParent != null ? Scale(mParent.lossyScale, localScale) : localScale; } }

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }

		public Transform root { get { return mParent != null ? mParent.root : this; } }

		internal void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (mParent != null)
				mParent.mChildren.Remove(this);
			mParent = parent;
			if (parent != null)
				parent.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = parent != null ? Divide(scale, parent.lossyScale) : scale;
			}
			if (wasActive != gameObject.activeInHierarchy)
				Engine.SetHierarchyActive(gameObject, !wasActive);
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.mChildren.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 v = localPosition + localRotation * Scale(localScale, position);
			return mParent != null ? mParent.TransformPoint(v) : v;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 v = mParent != null ? mParent.InverseTransformPoint(position) : position;
			return Divide(Inverse(localRotation) * (v - localPosition), localScale);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Inverse(rotation) * direction; }

		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
	}
}
