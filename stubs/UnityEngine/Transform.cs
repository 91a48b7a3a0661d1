// Stand-in for Unity's Transform: the parent/child hierarchy with local and world position,
// rotation and scale, and the moves the game makes on it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// lossyScale here is a per-axis product of scales applied before the whole rotation. With a
	/// non-uniform parent scale and a rotated child, TransformPoint and position therefore differ
	/// from Unity, which applies each level's scale and rotation in turn.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> myChildren = new List<Transform>();
		Transform myParent;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return myParent; }
			set
			{
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (myParent != null) myParent.myChildren.Remove(this);
				myParent = value;
				if (value != null) value.myChildren.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform root { get { Transform t = this; while (t.myParent != null) t = t.myParent; return t; } }

		public Vector3 lossyScale
		{
			get { return myParent == null ? localScale : Vector3.Scale(myParent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return myParent == null ? localPosition : myParent.TransformPoint(localPosition); }
			set { localPosition = myParent == null ? value : myParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return myParent == null ? localRotation : myParent.rotation * localRotation; }
			set { localRotation = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void Translate(Vector3 translation) { position += TransformDirection(translation); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }

		/// <summary>Turns by angle degrees around a world axis through a world point.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		/// <summary>Unity 4's obsolete form: the angle is in radians, the axis local.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			localRotation = localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		/// <summary>Finds a child by name, or by a path of names joined by '/'.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.myChildren)
				{
					if (c.gameObject.name == part && !c.myDestroyed) { next = c; break; }
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return myChildren.ToArray().GetEnumerator(); }
	}
}
