// Stand-in for Unity's Transform and RectTransform (UnityEngine is not available here): hierarchy and local/world pose.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds only the hierarchy, pose and lookup members below; Unity's Transform also has
    /// Translate, LookAt, eulerAngles and others, which do not exist here.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 position
        {
            get => parentField == null ? _localPosition : parentField.TransformPoint(_localPosition);
            set => _localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? _localRotation : parentField.rotation * _localRotation;
            set => _localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        // Like Unity's, an approximation that ignores rotation between the scales.
        public Vector3 lossyScale => parentField == null ? _localScale : Vector3.Scale(parentField.lossyScale, _localScale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
            return parentField == null ? q : parentField.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentField != null) p = parentField.InverseTransformPoint(p);
            Vector3 q = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return new Vector3(Div(q.x, _localScale.x), Div(q.y, _localScale.y), Div(q.z, _localScale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Rotate(Vector3 eulers) => _localRotation = _localRotation * Quaternion.Euler(eulers);

        public Transform parent { get => parentField; set => SetParent(value, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            if (!SetParentQuiet(parent, worldPositionStays)) return;
            bool now = gameObject.activeInHierarchy;
            if (was && !now) Engine.DeactivateTree(gameObject);
            else if (!was && now) Engine.ActivateTree(gameObject);
        }

        // Re-parents without life-cycle calls.
        internal bool SetParentQuiet(Transform parent, bool worldPositionStays)
        {
            if (parent == parentField) return false;
            for (Transform t = parent; t != null; t = t.parentField)
                if (t == this)
                {
                    Debug.LogError("Cannot make " + name + " a child of its own descendant.");
                    return false;
                }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool keep = RootOf(this).gameObject.dontDestroyOnLoad;
            parentField?.children.Remove(this);
            parentField = parent;
            parent?.children.Add(this);
            if (parent == null) gameObject.dontDestroyOnLoad = keep;
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            return true;
        }

        static Transform RootOf(Transform t)
        {
            while (t.parentField != null) t = t.parentField;
            return t;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // A direct child by name ("a/b" walks down), inactive ones included.
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.children)
                    if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }
    }

    /// <summary>
    /// Carries only sizeDelta; Unity's RectTransform also has anchors, pivot, anchoredPosition and
    /// rect, none of which exist in this stub.
    /// </summary>
    public class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; }
    }
}
