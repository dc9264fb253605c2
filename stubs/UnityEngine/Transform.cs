// Plain stand-in for the Unity engine: Transform, the parent/child tree with position, rotation and scale values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Place in the tree and the local position/rotation/scale values. World position is the parent's
    /// position plus the local one (rotation and scale of parents are not applied).
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform mParent;

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value); }
        }

        /// <summary>Moves under the new parent keeping the world position and rotation.</summary>
        internal void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            SetParentRaw(p);
            position = pos;
            rotation = rot;
            EngineHost.Sync(gameObject);
        }

        internal void SetParentRaw(Transform p)
        {
            if (ReferenceEquals(p, mParent)) return;
            if (mParent != null) mParent.children.Remove(this);
            else EngineHost.RemoveRoot(gameObject);
            mParent = p;
            if (p != null) p.children.Add(this);
            else EngineHost.AddRoot(gameObject);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.mParent != null) t = t.mParent;
                return t;
            }
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + localPosition; }
            set { localPosition = mParent == null ? value : value - mParent.position; }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public int childCount { get { return children.Count; } }

        public int GetChildCount() { return children.Count; }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        /// <summary>A child by name, or a descendant by path "a/b"; inactive ones too.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (!c.destroyed && c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void Translate(Vector3 translation)
        {
            // The translation is added to the local position as given, while Unity's Translate
            // with one argument moves along the object's own rotated axes.
            localPosition += translation;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 forward = worldPosition - position;
            if (forward.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(forward, Vector3.up);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            // Only the world position is subtracted, so the object's rotation and scale are
            // ignored, unlike Unity, which also undoes both when turning a point into local space.
            return p - position;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
