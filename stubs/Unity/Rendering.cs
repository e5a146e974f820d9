// Stand-in for the Unity engine: Camera (plain perspective projection onto the portrait screen),
// MeshRenderer, Material, Sprite, Animator, AudioSource and AudioClip. Nothing is drawn; sound
// output prints what it is asked to play.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = transform.rotation.Inverse().Rotate(position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float aspect = (float)Screen.width / Screen.height;
            float depth = local.z == 0 ? 1e-6f : local.z;
            return new Vector3(0.5f + local.x / (depth * tan * aspect) / 2, 0.5f + local.y / (depth * tan) / 2, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            // The screen point is ignored and an empty ray comes back, where Unity gives the ray
            // from the camera through that point.
            return new Ray();
        }
    }

    public class Material : Object
    {
        /// <summary>
        /// Does nothing here; Unity copies the other material's shader and its properties onto this
        /// one.
        /// </summary>
        public void CopyPropertiesFromMaterial(Material mat) { }
    }

    public class MeshRenderer : Component
    {
        public Material[] materials { get; } = { new Material() };
    }

    public class Sprite : Object
    {
    }

    public class Animator : Behaviour
    {
        /// <summary>Nothing is animated.</summary>
        public void Play(string stateName) { }
    }

    public class AudioClip : Object
    {
        internal float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get { return playing && (loop || Time.time - started < (clip == null ? 0 : clip.length)); } }
        bool playing;
        float started;

        public void Play() { playing = true; started = Time.time; Console.WriteLine("[sound] play " + (clip == null ? "nothing" : clip.name) + (loop ? " (loop)" : "")); }
        public void Stop() { playing = false; Console.WriteLine("[sound] stop " + clip?.name); }
        /// <summary>
        /// Pause only prints and leaves playing as it was, so isPlaying stays true; Unity reports
        /// false while a source is paused.
        /// </summary>
        public void Pause() { Console.WriteLine("[sound] pause " + clip?.name); }
        public void UnPause() { Console.WriteLine("[sound] resume " + clip?.name); }
    }

    public class AndroidJavaObject
    {
        internal readonly string javaName;

        internal AndroidJavaObject(string javaName, bool internalOnly) { this.javaName = javaName; }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("[java] " + javaName + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(javaName, true) : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(javaName + "." + fieldName, true) : default(T);
        }

        public override string ToString() { return javaName; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    namespace Serialization
    {
        public class FormerlySerializedAsAttribute : Attribute
        {
            public FormerlySerializedAsAttribute(string oldName) { }
        }
    }
}
