// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and
// ScriptableObject, with Unity's null rule for destroyed objects and the lifecycle of PlayerLoop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            // A GameObject is queued and removed later, as in Unity at the end of the frame. An
            // object that is neither a GameObject nor a component counts as destroyed at once,
            // while Unity delays that until the frame's update is over as well.
            if (obj is GameObject go) PlayerLoop.destroyQueue.Add(go);
            else if (obj is Component c) PlayerLoop.DestroyComponent(c);
            else obj.destroyed = true;
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) PlayerLoop.DestroyNow(go);
            else if (obj is Component c) PlayerLoop.DestroyComponent(c);
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // This moves the root of the object's hierarchy. Unity applies DontDestroyOnLoad only
            // to root objects and warns for the others.
            PlayerLoop.MoveToScene(go.transform.root.gameObject, PlayerLoop.dontDestroyScene);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return PlayerLoop.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return PlayerLoop.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return PlayerLoop.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return PlayerLoop.Clone(original, parent, true, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal PlayerLoop.Scene scene;
        internal bool activeSelfValue = true;
        string _tag = "Untagged";

        public GameObject(string name) : this(name, PlayerLoop.activeScene) { }

        internal GameObject(string name, PlayerLoop.Scene scene)
        {
            this.name = name;
            // Every object gets a RectTransform here, while in Unity an object made by this
            // constructor gets a plain Transform.
            var t = new RectTransform();
            t._go = this;
            components.Add(t);
            this.scene = scene;
            scene?.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public string tag { get { return _tag; } set { _tag = value; } }

        internal bool activeSelf { get { return activeSelfValue; } }

        internal bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue || destroyed) return false;
                var p = transform._parent;
                if (p == null) return scene != null && !scene.loading;
                return p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            PlayerLoop.Refresh(this);
        }

        public bool CompareTag(string tag) { return _tag == tag; }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            // A missing component of a concrete Component type is added and returned here, while
            // Unity's GetComponent returns null, so null checks after such a call never fire in
            // this stub.
            var type = typeof(T);
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return default(T);
            return (T)(object)PlayerLoop.AddComponent(this, type);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)PlayerLoop.AddComponent(this, typeof(T));
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var scene in PlayerLoop.LoadedScenes())
                    foreach (var root in scene.roots.ToArray())
                    {
                        if (root.name != parts[0] || !root.activeInHierarchy) continue;
                        var t = root.transform.FindExisting(string.Join("/", parts, 1, parts.Length - 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (var go in PlayerLoop.AllObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in PlayerLoop.AllObjects())
                if (go._tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject { get { return _go; } }

        public Transform transform { get { return _go.transform; } }

        public override string name { get { return _go.name; } set { _go.name = value; } }

        public string tag { get { return _go.tag; } }

        public bool CompareTag(string tag) { return _go.CompareTag(tag); }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }

        public T GetComponentInChildren<T>()
        {
            foreach (var go in PlayerLoop.Subtree(_go, false))
                foreach (var c in go.components)
                    if (c is T t) return t;
            // This falls back to GetComponent, which here adds the component when it is missing,
            // while Unity's GetComponentInChildren returns null.
            return GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            GetComponentsInChildren(list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            foreach (var go in PlayerLoop.Subtree(_go, false))
                foreach (var c in go.components)
                    if (c is T t) results.Add(t);
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) PlayerLoop.RefreshBehaviour(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { PlayerLoop.invokes.RemoveAll(i => i.owner == this); }

        public void CancelInvoke(string methodName) { PlayerLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        public bool IsInvoking(string methodName) { return PlayerLoop.invokes.Exists(i => i.owner == this && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
    }
}
