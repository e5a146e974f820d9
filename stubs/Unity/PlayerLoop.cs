// Stand-in for the Unity engine's player loop: scenes, the lifecycle messages (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), Invoke by name on scaled time,
// SendMessage-style calls of private methods, Instantiate and Destroy. The player steps it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal class Scene
        {
            public string name;
            public bool loading;
            public readonly List<GameObject> roots = new List<GameObject>();
        }

        internal class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
        }

        internal static Scene activeScene = new Scene { name = "Untitled" };
        internal static Scene dontDestroyScene = new Scene { name = "DontDestroyOnLoad" };
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly HashSet<ParticleSystem> particleSystems = new HashSet<ParticleSystem>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static AsyncOperation pendingLoad;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<Scene> LoadedScenes()
        {
            yield return activeScene;
            yield return dontDestroyScene;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeSelf) yield break;
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var g in Subtree(child.gameObject, includeInactive))
                    yield return g;
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (var scene in LoadedScenes())
                foreach (var root in scene.roots.ToArray())
                    foreach (var go in Subtree(root, true))
                        yield return go;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Call(Component c, string name, object arg = null)
        {
            var m = Method(c.GetType(), name);
            if (m == null || c.destroyed) return false;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("[exception] " + c.GetType().Name + "." + name + ": " + e.InnerException);
            }
            return true;
        }

        /// <summary>Sends a message to every MonoBehaviour of the object, as SendMessage does.</summary>
        internal static void Send(GameObject go, string name, object arg = null)
        {
            // An object with no method of that name gets nothing here, while Unity's SendMessage
            // with its default options logs an error.
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour) Call(c, name, arg);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c._go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                RefreshBehaviour(mb);
            }
            return c;
        }

        internal static void RefreshBehaviour(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (b.gameObject.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            bool on = b.gameObject.activeInHierarchy && b.enabled && !b.destroyed;
            if (on && !b.onEnabled)
            {
                b.onEnabled = true;
                Call(b, "OnEnable");
            }
            else if (!on && b.onEnabled)
            {
                b.onEnabled = false;
                Call(b, "OnDisable");
            }
        }

        /// <summary>Brings every behaviour under the object in line with its activity.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            foreach (var child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        internal static void MoveToScene(GameObject root, Scene scene)
        {
            if (root.scene == scene) return;
            root.scene?.roots.Remove(root);
            root.scene = scene;
            scene.roots.Add(root);
        }

        internal static T Clone<T>(T original, Transform parent, bool world, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            var copy = CloneTree(source);
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                MoveToScene(copy, activeScene);
            }
            if (world)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            Refresh(copy);
            if (original is Component)
                return (T)(object)copy.components[source.components.IndexOf((Component)(object)original)];
            return (T)(object)copy;
        }

        static GameObject CloneTree(GameObject source)
        {
            var copy = new GameObject(source.name, null);
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelf;
            var st = (RectTransform)source.transform;
            var ct = (RectTransform)copy.transform;
            ct.localPositionValue = st.localPositionValue;
            ct.localRotationValue = st.localRotationValue;
            ct.localScale = st.localScale;
            ct.size = st.size;
            for (int i = 1; i < source.components.Count; i++)
            {
                // Each component is a fresh instance, so only tag, activity, local transform, size
                // and enabled state carry over; Unity's Instantiate also copies every serialized
                // field of each component.
                var c = (Component)Activator.CreateInstance(source.components[i].GetType());
                c._go = copy;
                copy.components.Add(c);
                if (c is MonoBehaviour mb)
                {
                    mb.enabled = ((Behaviour)source.components[i]).enabled;
                    behaviours.Add(mb);
                }
            }
            foreach (var child in source.transform.children)
            {
                var cc = CloneTree(child.gameObject);
                cc.transform._parent = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour) DestroyComponent(c);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            var p = go.transform._parent;
            if (p != null) p.children.Remove(go.transform);
            go.scene?.roots.Remove(go);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, rate = rate });
        }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        internal static void Frame(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            if (pendingLoad != null && pendingLoad.allowSceneActivation) ActivateScene();

            foreach (var b in behaviours.ToArray())
                if (b.onEnabled && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per frame, between Start and Update, whatever the
            // frame's length; Unity runs it on a fixed timestep, which can mean zero or several
            // times in one frame.
            Run("FixedUpdate");
            Run("Update");
            foreach (var entry in invokes.ToArray())
            {
                if (!invokes.Contains(entry) || entry.due > Time.time) continue;
                if (entry.rate > 0) entry.due += entry.rate;
                else invokes.Remove(entry);
                Call(entry.owner, entry.method);
            }
            foreach (var ps in new List<ParticleSystem>(particleSystems)) ps.Tick(Time.deltaTime);
            Run("LateUpdate");
            foreach (var go in destroyQueue.ToArray()) DestroyNow(go);
            destroyQueue.Clear();
        }

        static void Run(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.onEnabled && !b.destroyed && b.started) Call(b, message);
        }

        static void ActivateScene()
        {
            string name = pendingLoad.sceneName;
            pendingLoad = null;
            foreach (var root in activeScene.roots.ToArray()) DestroyNow(root);
            activeScene = new Scene { name = name, loading = true };
            sceneBuilders[name]();
            activeScene.loading = false;
            foreach (var root in activeScene.roots.ToArray()) Refresh(root);
        }
    }
}
