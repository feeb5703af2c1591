// Stand-in for the Unity engine: Transform (parent/child tree with local and world pose).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
		/// <summary>
		/// Read-only here, unlike Unity, where setting right turns the transform.
		/// </summary>
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

		public Vector3 InverseTransformPoint(Vector3 point) { return Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale); }

		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		/// <summary>Setting the parent keeps the world pose.</summary>
		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		public Transform root { get { var x = this; while (x.parentT != null) x = x.parentT; return x; } }

		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException here, where Unity throws
		/// UnityException.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == (object)parentT || (parent != null && parent.IsChildOf(this)))
				return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			bool was = go.activeInHierarchy;
			Attach(parent);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				ls = parent == null ? s : Divide(s, parent.lossyScale);
			}
			if (go.inScene && was != go.activeInHierarchy)
				EngineHost.ActivationChanged(go, !was);
		}

		internal void Attach(Transform parent)
		{
			if (parentT != null)
				parentT.children.RemoveAll(t => (object)t == this);
			parentT = parent;
			if (parent != null)
				parent.children.Add(this);
		}

		internal void CopyPose(Transform other)
		{
			lp = other.lp;
			lr = other.lr;
			ls = other.ls;
		}

		public bool IsChildOf(Transform parent)
		{
			for (var x = this; x != null; x = x.parentT)
				if (x == parent)
					return true;
			return false;
		}

		/// <summary>A descendant by a path of child names ("Child/Sub"), inactive ones included.</summary>
		public Transform Find(string name)
		{
			var x = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var child in x.children)
					if (child.name == part)
					{
						next = child;
						break;
					}
				if (next == null)
					return null;
				x = next;
			}
			return x;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
