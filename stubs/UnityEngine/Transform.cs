// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos = Vector3.zero;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;

		internal Transform() { }

		public bool hasChanged { get; set; }

		// swaps this transform for another kind (a RectTransform), keeping hierarchy and values
		internal void ReplaceWith(Transform other)
		{
			other.localPos = localPos;
			other.localRot = localRot;
			other.localScl = localScl;
			other.parentTr = parentTr;
			if (parentTr != null) parentTr.children[parentTr.children.IndexOf(this)] = other;
			foreach (Transform c in children) { c.parentTr = other; other.children.Add(c); }
			children.Clear();
			GameObject g = go;
			int i = g.components.IndexOf(this);
			g.components[i] = other;
			other.go = g;
			g.tr = other;
			destroyed = true;
		}

		internal virtual void CopyValuesFrom(Transform src)
		{
			localPos = src.localPos;
			localRot = src.localRot;
			localScl = src.localScl;
		}

		// --- hierarchy ---

		public Transform parent
		{
			get { return parentTr; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTr) return;
			for (Transform t = p; t != null; t = t.parentTr) if (t == this) return;
			bool wasActive = go.activeInHierarchy;
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			if (parentTr != null) parentTr.children.Remove(this);
			parentTr = p;
			if (p != null) p.children.Add(this);
			else go.sceneHandle = SceneManagement.SceneManager.ActiveHandle;
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
			}
			OnParentChanged();
			if (wasActive != go.activeInHierarchy) Engine.RefreshTree(go);
		}

		internal virtual void OnParentChanged() { }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTr != null) t = t.parentTr;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			// a placeholder holds the children the code counts on, as Find makes up those it names
			while (index >= children.Count && go.fromPlaceholder) AutoFill.Placeholder(children.Count.ToString()).transform.SetParent(this, false);
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				if (part == "..") next = cur.parentTr;
				else
					foreach (Transform c in cur.children)
						if (c.go.name == part && !c.destroyed && !c.go.destroyed) { next = c; break; }
				// Unlike Unity's Find, which returns null for a missing name, on a placeholder
				// object this stub creates and attaches a placeholder child with that name, unless
				// AutoFill.NamesCopy matches the part.
				if (next == null && cur.go.fromPlaceholder && !AutoFill.NamesCopy(part)) { GameObject child = AutoFill.Placeholder(part); child.transform.SetParent(cur, false); next = child.transform; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public Transform FindChild(string n) { return Find(n); }

		public int GetSiblingIndex()
		{
			if (parentTr != null) return parentTr.children.IndexOf(this);
			return Engine.RootSiblingIndex(this);
		}

		public void SetSiblingIndex(int index)
		{
			// Root transforms are left unmoved in this stub, while Unity also reorders root
			// objects within their scene.
			if (parentTr == null) return;
			List<Transform> list = parentTr.children;
			list.Remove(this);
			if (index < 0) index = 0;
			if (index > list.Count) index = list.Count;
			list.Insert(index, this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true;
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray()) c.SetParent(null);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// --- local values ---

		public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPosition(value); } }
		internal virtual Vector3 GetLocalPosition() { return localPos; }
		internal virtual void SetLocalPosition(Vector3 v) { localPos = v; hasChanged = true; }

		public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		// --- world values ---

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(GetLocalPosition(), localRot, localScl);
				return parentTr == null ? m : parentTr.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return parentTr == null ? GetLocalPosition() : parentTr.TransformPoint(GetLocalPosition()); }
			set { SetLocalPosition(parentTr == null ? value : parentTr.InverseTransformPoint(value)); }
		}

		public Quaternion rotation
		{
			get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
			set { localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { return localToWorldMatrix.MultiplyVector(v); }
		public Vector3 InverseTransformVector(Vector3 v) { return worldToLocalMatrix.MultiplyVector(v); }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World) position += translation;
			else position += TransformDirection(translation);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 translation, Transform relativeTo) { position += relativeTo == null ? translation : relativeTo.TransformDirection(translation); }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRot * q;
			else rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = localRot * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
	}

	public sealed class RectTransform : Transform
	{
		public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }

		Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
		Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
		Vector2 pivotValue = new Vector2(0.5f, 0.5f);
		Vector2 sizeDeltaValue = new Vector2(100f, 100f);
		Vector2 anchoredPositionValue;

		internal RectTransform() { }

		internal override void CopyValuesFrom(Transform src)
		{
			base.CopyValuesFrom(src);
			RectTransform r = src as RectTransform;
			if (r == null) return;
			anchorMinValue = r.anchorMinValue;
			anchorMaxValue = r.anchorMaxValue;
			pivotValue = r.pivotValue;
			sizeDeltaValue = r.sizeDeltaValue;
			anchoredPositionValue = r.anchoredPositionValue;
		}

		Rect ParentRect
		{
			get
			{
				RectTransform p = parentTr as RectTransform;
				if (p != null) return p.rect;
				// a root canvas fills the screen
				Canvas c = go == null ? null : (Canvas)go.FindComponent(typeof(Canvas));
				if (c != null && c.renderMode != RenderMode.WorldSpace) return new Rect(0f, 0f, Screen.width / c.scaleFactor, Screen.height / c.scaleFactor);
				return new Rect(0f, 0f, 0f, 0f);
			}
		}

		// where the pivot sits in the parent's space when anchoredPosition is zero
		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 a = new Vector2(Mathf.Lerp(anchorMinValue.x, anchorMaxValue.x, pivotValue.x), Mathf.Lerp(anchorMinValue.y, anchorMaxValue.y, pivotValue.y));
				return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
			}
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 r = AnchorReference;
			return new Vector3(r.x + anchoredPositionValue.x, r.y + anchoredPositionValue.y, localPos.z);
		}

		internal override void SetLocalPosition(Vector3 v)
		{
			Vector2 r = AnchorReference;
			anchoredPositionValue = new Vector2(v.x - r.x, v.y - r.y);
			localPos = v;
			hasChanged = true;
		}

		public Vector2 anchorMin { get { return anchorMinValue; } set { anchorMinValue = value; } }
		public Vector2 anchorMax { get { return anchorMaxValue; } set { anchorMaxValue = value; } }
		public Vector2 pivot { get { return pivotValue; } set { pivotValue = value; } }
		public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }
		public Vector2 anchoredPosition { get { return anchoredPositionValue; } set { anchoredPositionValue = value; } }

		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(anchoredPositionValue.x, anchoredPositionValue.y, localPos.z); }
			set { anchoredPositionValue = new Vector2(value.x, value.y); localPos.z = value.z; }
		}

		public Vector2 offsetMin
		{
			get { return anchoredPositionValue - Vector2.Scale(sizeDeltaValue, pivotValue); }
			set
			{
				Vector2 offset = value - offsetMin;
				sizeDeltaValue -= offset;
				anchoredPositionValue += Vector2.Scale(offset, Vector2.one - pivotValue);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPositionValue + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue); }
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDeltaValue += offset;
				anchoredPositionValue += Vector2.Scale(offset, pivotValue);
			}
		}

		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 size = new Vector2((anchorMaxValue.x - anchorMinValue.x) * pr.width + sizeDeltaValue.x, (anchorMaxValue.y - anchorMinValue.y) * pr.height + sizeDeltaValue.y);
				// a root canvas is sized by the screen, whatever its anchors say
				if (!(parentTr is RectTransform) && pr.width > 0f) size = pr.size;
				return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect pr = ParentRect;
			int i = (int)axis;
			Vector2 sd = sizeDeltaValue;
			float parentSize = i == 0 ? pr.width : pr.height;
			sd[i] = size - parentSize * (anchorMaxValue[i] - anchorMinValue[i]);
			sizeDeltaValue = sd;
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			float a = end ? 1f : 0f;
			Vector2 min = anchorMinValue, max = anchorMaxValue, sd = sizeDeltaValue, ap = anchoredPositionValue;
			min[axis] = a;
			max[axis] = a;
			sd[axis] = size;
			ap[axis] = end ? -inset - size * (1f - pivotValue[axis]) : inset + size * pivotValue[axis];
			anchorMinValue = min;
			anchorMaxValue = max;
			sizeDeltaValue = sd;
			anchoredPositionValue = ap;
		}

		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			Matrix4x4 m = localToWorldMatrix;
			for (int i = 0; i < 4; i++) fourCornersArray[i] = m.MultiplyPoint(fourCornersArray[i]);
		}

		/// <summary>
		/// Empty in this stub: the rect and local position here are computed from the anchors on
		/// every read, so there is no cached layout to refresh, unlike Unity, which recomputes its
		/// rect transforms here.
		/// </summary>
		public void ForceUpdateRectTransforms() { }
	}
}
