// Stand-in for Unity's Transform and RectTransform: the object tree (parent, children in sibling
// order, Find by path) and plain 2D placement. There is no rotation or scale in the maths:
// world position = parent's position + local position; anchoredPosition is the local x, y.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>Finds a descendant by a '/'-separated path of names, active or not; null if missing.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        /// <summary>Moves this object under parent (null: a scene root) as its last child, keeping its
        /// world position.</summary>
        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            Siblings()?.Remove(this);
            parentTransform = parent;
            Siblings()?.Add(this);
            position = world;
        }

        public int GetSiblingIndex() => Siblings()?.IndexOf(this) ?? 0;

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = Siblings();
            if (list == null)
                return;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        /// <summary>The list this object sits in: its parent's children, the scene roots, or none for a
        /// loaded prefab's root.</summary>
        List<Transform> Siblings() =>
            parent != null ? parent.children : gameObject.asset ? null : EngineLoop.roots;

        /// <summary>Links this object under p as its last child, as it is (no world-position keeping).</summary>
        internal void AttachTo(Transform p)
        {
            parentTransform = p;
            p.children.Add(this);
        }

        internal override Component CloneFor(GameObject owner)
        {
            var t = (Transform)base.CloneFor(owner);
            t.parentTransform = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
