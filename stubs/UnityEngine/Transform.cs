// Stand-in for Unity's Transform: the place of a GameObject in the hierarchy (parent, ordered children)
// and its position. Plain: position = parent's position + localPosition; rotation and scale are only stored.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only World is defined here, while Unity's Space also has Self, so code that passes
    /// Space.Self cannot compile against this stub.
    /// </summary>
    public enum Space
    {
        World
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            for (var t = newParent; t != null; t = t.parentTransform)
            {
                if (t == this)
                {
                    Debug.LogError("SetParent: " + name + " cannot go under itself");
                    return;
                }
            }
            var world = position;
            Detach();
            Attach(newParent);
            if (worldPositionStays) position = world;
            Host.Refresh(gameObject);
        }

        internal void Detach()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Host.roots.Remove(gameObject);
            parentTransform = null;
        }

        // Puts a detached object under newParent (or among the scene roots) and takes on its place in or out of the scene.
        internal void Attach(Transform newParent)
        {
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                Host.SetPrefab(gameObject, newParent.gameObject.prefab);
            }
            else if (!gameObject.prefab)
            {
                Host.roots.Add(gameObject);
            }
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            localPosition += translation;
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list in this stub,
        /// where Unity throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
