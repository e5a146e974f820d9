// Stand-in for the Unity engine: Transform and RectTransform (every transform is a RectTransform).
// Find makes a missing child as a blank placeholder, standing in for the editor's prefabs. World
// positions follow the parents' positions and rotations; scale is kept but not applied to them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A tree of transforms whose world position and rotation are worked out from the parent chain
    /// on every read. SetParent also moves the object between the active scene's root list and its
    /// new parent's children.
    /// </summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }

        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotationValue : Quaternion.Mul(_parent.rotation, localRotationValue); }
            set { localRotationValue = _parent == null ? value : Quaternion.Mul(_parent.rotation.Inverse(), value); }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPositionValue : _parent.position + _parent.rotation.Rotate(localPositionValue); }
            set { localPositionValue = _parent == null ? value : _parent.rotation.Inverse().Rotate(value - _parent.position); }
        }

        /// <summary>
        /// This is read-only here, unlike Unity, where eulerAngles, forward and parent can also be
        /// set.
        /// </summary>
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Vector3 forward { get { return rotation.Rotate(Vector3.forward); } }

        public Transform parent { get { return _parent; } }

        internal Transform root { get { return _parent == null ? this : _parent.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        internal void SetParent(Transform parent, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            if (_parent != null) _parent.children.Remove(this);
            else gameObject.scene?.roots.Remove(gameObject);
            _parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
                gameObject.scene = null;
            }
            else
            {
                gameObject.scene = PlayerLoop.activeScene;
                PlayerLoop.activeScene.roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            PlayerLoop.Refresh(gameObject);
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }

        /// <summary>The child at the path, made as a blank placeholder where it is missing.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                var next = t.Child(part);
                if (next == null)
                {
                    var go = new GameObject(part, null);
                    go.transform._parent = t;
                    t.children.Add(go.transform);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }

        /// <summary>The child at the path, or null: the lookup of GameObject.Find and the player.</summary>
        internal Transform FindExisting(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.Child(part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>A child by name, or by "name[n]" for the n-th child of that name.</summary>
        internal Transform Child(string part)
        {
            int index = 0;
            int open = part.IndexOf('[');
            if (open > 0 && part.EndsWith("]"))
            {
                index = int.Parse(part.Substring(open + 1, part.Length - open - 2));
                part = part.Substring(0, open);
            }
            foreach (var c in children)
                if (c.name == part && index-- == 0) return c;
            return null;
        }
    }

    public class RectTransform : Transform
    {
        internal Vector2 size = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionValue.x, localPositionValue.y); }
            set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
        }

        /// <summary>
        /// This rectangle is always centred on the pivot, unlike Unity, where its corner depends on
        /// the pivot. size starts at 100 by 100.
        /// </summary>
        public Rect rect { get { return new Rect(-size.x / 2, -size.y / 2, size.x, size.y); } }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point in the rectangle's local space (a screen-space canvas).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // cam, rotation and scale are ignored and the answer is always true, unlike Unity,
            // which projects through the camera onto the rectangle's plane and can return false.
            var p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }
}
