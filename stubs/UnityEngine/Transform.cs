// Plain stand-in for the Unity engine: Transform, placed through its parent chain (translation, rotation and scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentRef; set => SetParent(value, true); }
        public Transform root => parentRef is null ? this : parentRef.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parentRef is null ? localPosition : parentRef.TransformPoint(localPosition);
            set => localPosition = parentRef is null ? value : parentRef.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentRef is null ? localRotation : parentRef.rotation * localRotation;
            set => localRotation = parentRef is null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentRef is null ? localScale : Vector3.Scale(parentRef.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentRef is null ? inParent : parentRef.TransformPoint(inParent);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentRef is null ? p : parentRef.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));
        }
        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>
        /// Unlike Unity, which refuses with an error to make a transform a child of itself or of
        /// one of its descendants, this stub has no such check.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRef)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentRef?.children.Remove(this);
            parentRef = p;
            if (!(p is null))
            {
                p.children.Add(this);
                gameObject.MoveToScene(p.gameObject.sceneData);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
            }
            if (p != null && !gameObject.destroyed) gameObject.Activated();
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.SetParent(null, true);
        }

        public bool IsChildOf(Transform t)
        {
            for (Transform x = this; x != null; x = x.parentRef)
                if (ReferenceEquals(x, t)) return true;
            return false;
        }
    }
}
