// Stand-in for the Unity engine (UnityEngine): plain .NET replacement so the game runs without Unity.
// Transform hierarchy with local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Transform keeps a parent link, its local position, rotation and scale, and an ordered child
    /// list, and derives world values by walking up the parents, so a re-parent that keeps the
    /// world pose rewrites the local values.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        internal Transform() { }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; t != null; t = t.parentTransform)
                if (t == this) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            bool was = gameObject.activeInHierarchy;
            Attach(p, worldPositionStays);
            bool now = gameObject.activeInHierarchy;
            if (!was && now) Host.Activate(gameObject);
            else if (was && !now) Host.Deactivate(gameObject);
        }

        // Re-parents without sending activation messages.
        internal void Attach(Transform p, bool worldPositionStays)
        {
            if (p != null && p.destroyed) p = null;
            Vector3 pos = position, scl = lossyScale;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; SetLossyScale(scl); }
        }

        internal void TakeOver(Transform old)
        {
            SetLocal(old.localPos, old.localRot, old.localScl);
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            foreach (var c in old.children) { c.parentTransform = this; children.Add(c); }
            old.children.Clear();
            old.destroyed = true;
        }

        internal void SetLocal(Vector3 pos, Quaternion rot, Vector3 scale) { localPos = pos; localRot = rot; localScl = scale; }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetAsFirstSibling()
        {
            // A root transform is left where it is in this stub, while Unity's SetAsFirstSibling
            // also moves a root object to the front of its scene's root objects.
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value.Normalized(); }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = (parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value).Normalized();
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        /// <summary>World scale, ignoring the shear that rotated non-uniform parents would give.</summary>
        public Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        private void SetLossyScale(Vector3 s)
        {
            var p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
            localScl = new Vector3(Div(s.x, p.x), Div(s.y, p.y), Div(s.z, p.z));
        }

        private static float Div(float a, float b) => b == 0 ? a : a / b;

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// World points here are position plus the rotated, lossy-scaled offset, so under a
        /// rotated, non-uniformly scaled parent they miss the shear that Unity's matrix-based
        /// TransformPoint gives.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
    }

    /// <summary>
    /// This RectTransform adds no anchors, pivot, size or rect to Transform, unlike Unity's.
    /// </summary>
    public class RectTransform : Transform
    {
        internal RectTransform() { }
    }
}
