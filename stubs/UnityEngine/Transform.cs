// Stand-in for Unity: Transform (hierarchy, local and world pose) and RectTransform (stored UI geometry).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 position
        {
            get => parentTransform == null
                ? _localPosition
                : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, _localPosition);
            set
            {
                if (parentTransform == null) { _localPosition = value; return; }
                Vector3 v = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                Vector3 s = parentTransform.lossyScale;
                _localPosition = new Vector3(Divide(v.x, s.x), Divide(v.y, s.y), Divide(v.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? _localRotation : parentTransform.rotation * _localRotation;
            set => _localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale =>
            parentTransform == null ? _localScale : Vector3.Scale(parentTransform.lossyScale, _localScale);

        public Vector3 up => rotation * Vector3.up;

        public void Rotate(Vector3 axis, float angle) =>
            _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                    if (child.owner.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            for (Transform t = p; t != null; t = t.parentTransform)
                if (t == this) return; // would make a cycle
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = owner.activeInHierarchy;

            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);

            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
            }
            if (p != null) Engine.SetSceneOfTree(owner, p.owner.scene);
            Engine.OnActiveChanged(owner, wasActive);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal void CopyPoseFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        public Vector2 sizeDelta { get; set; }

        // As in Unity when the anchors meet at the parent's pivot: the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// Writes the size straight into sizeDelta and ignores the anchors; Unity gives this result
        /// only when the anchors on that axis meet, since otherwise it takes the anchored span of
        /// the parent into account.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = sizeDelta;
            if (axis == Axis.Horizontal) s.x = size; else s.y = size;
            sizeDelta = s;
        }

        internal void CopyRectFrom(RectTransform other)
        {
            sizeDelta = other.sizeDelta;
        }
    }
}
