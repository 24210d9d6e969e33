// Stand-in for Unity's UnityEngine.Transform and RectTransform: the hierarchy, local and world position, rotation and scale,
// and the RectTransform's anchors, pivot, size and rect (anchoredPosition is kept, as Unity keeps it, and localPosition follows).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentRef;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        internal virtual Vector3 LocalPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Vector3 localPosition { get { return LocalPosition; } set { LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentRef == null ? LocalPosition : parentRef.TransformPoint(LocalPosition); }
            set { LocalPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentRef == null ? m_LocalRotation : parentRef.rotation * m_LocalRotation; }
            set { m_LocalRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>
        /// This is the component-wise product of local scales and ignores rotation, while Unity
        /// derives it from the world matrix. The two differ when a parent with non-uniform scale is
        /// rotated.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return parentRef == null ? m_LocalScale : Vector3.Scale(parentRef.lossyScale, m_LocalScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return parentRef == null ? local : parentRef.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = parentRef == null ? point : parentRef.InverseTransformPoint(point);
            return Vector3.Scale(Inverse(m_LocalScale), Quaternion.Inverse(m_LocalRotation) * (local - LocalPosition));
        }

        static Vector3 Inverse(Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction);
        }

        public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }

        #region Hierarchy
        public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetSiblingIndex(int index)
        {
            // A root object is left where it is in this stub, unlike Unity, where a root's sibling
            // index reorders the scene's root objects.
            if (parentRef == null) return;
            parentRef.children.Remove(this);
            parentRef.children.Insert(Math.Max(0, Math.Min(index, parentRef.children.Count)), this);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentRef) return;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            Attach(p);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScale = parentRef == null ? worldScale : Vector3.Scale(worldScale, Inverse(parentRef.lossyScale));
            }
            Engine.Sync(gameObject);
        }

        /// <summary>Links this transform under p (or makes it a root), keeping its local values.</summary>
        internal void Attach(Transform p)
        {
            parentRef?.children.Remove(this);
            parentRef = p;
            p?.children.Add(this);
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        /// <summary>This transform's objects, depth first, self first.</summary>
        internal IEnumerable<GameObject> Subtree()
        {
            yield return gameObject;
            foreach (Transform child in children.ToList())
                foreach (GameObject go in child.Subtree())
                    yield return go;
        }

        internal T FindInChildren<T>(bool includeInactive)
        {
            return FindAllInChildren<T>(includeInactive).FirstOrDefault();
        }

        internal IEnumerable<T> FindAllInChildren<T>(bool includeInactive)
        {
            return Subtree().Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.components).Where(c => !c.destroyed).OfType<T>();
        }

        internal T FindInParent<T>()
        {
            for (Transform t = this; t != null; t = t.parentRef)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>Takes the place of another transform on the same object (a Transform turned RectTransform).</summary>
        internal void TakeOver(Transform old)
        {
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
            parentRef = old.parentRef;
            LocalPosition = old.LocalPosition;
            if (parentRef != null) parentRef.children[parentRef.children.IndexOf(old)] = this;
            children = old.children;
            foreach (Transform child in children) child.parentRef = this;
        }
        #endregion
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchoredPosition;
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] float m_PositionZ;

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        /// <summary>The parent's rect in the parent's own space; a root canvas spans the screen.</summary>
        Rect ParentRect
        {
            get
            {
                var p = parentRef as RectTransform;
                return p != null ? p.rect : new Rect(0, 0, 0, 0);
            }
        }

        Vector2 AnchorReference
        {
            get
            {
                Rect p = ParentRect;
                return new Vector2(
                    p.x + p.width * Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                    p.y + p.height * Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            }
        }

        internal override Vector3 LocalPosition
        {
            get
            {
                if (parentRef == null && GetComponent<Canvas>() != null)
                    return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                Vector2 p = AnchorReference + m_AnchoredPosition;
                return new Vector3(p.x, p.y, m_PositionZ);
            }
            set
            {
                m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorReference;
                m_PositionZ = value.z;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = parentRef == null && GetComponent<Canvas>() != null
                    ? new Vector2(Screen.width, Screen.height)
                    : m_SizeDelta + Vector2.Scale(ParentRect.size, m_AnchorMax - m_AnchorMin);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentRect.size;
            if (axis == Axis.Horizontal) m_SizeDelta.x = size - parentSize.x * (m_AnchorMax.x - m_AnchorMin.x);
            else m_SizeDelta.y = size - parentSize.y * (m_AnchorMax.y - m_AnchorMin.y);
        }

        /// <summary>The rect's corners in world space: bottom left, top left, top right, bottom right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // A null array or one shorter than four throws here, unlike Unity, which logs an error
            // and returns.
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }
}
