// Plain stand-in for the Unity engine (UnityEngine): time, saved preferences, logging, layers and the
// components the scripts set. The physics components hold plain values and simulate nothing; the
// camera and the audio source keep their settings and play state, with nothing drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host sets these each frame; deltaTime is also the step inside FixedUpdate.</summary>
    public static class Time
    {
        public static float deltaTime { get; set; }
        public static float unscaledDeltaTime { get; set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>Kept in PlayerPrefs.txt in the working folder; Save writes it there.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FileName)
                        ? File.ReadAllLines(FileName).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static float GetFloat(string key, float defaultValue = 0f) { return HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        /// <summary>
        /// A float with a fraction stored under the key makes int.Parse throw; Unity returns the
        /// default for a key of the other type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        /// <summary>
        /// Nothing is written unless Save or DeleteAll runs; Unity also saves the preferences when
        /// the application quits.
        /// </summary>
        public static void Save() { File.WriteAllLines(FileName, Values.Select(p => p.Key + "\t" + p.Value)); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public struct LayerMask
    {
        static readonly List<string> Names = new List<string> { "Default" };

        /// <summary>One number per layer name, the same name always the same.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name gets the next free number, where Unity returns -1 for a layer that
            // is not defined.
            if (!Names.Contains(layerName))
            {
                Names.Add(layerName);
            }
            return Names.IndexOf(layerName);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 centerOfMass { get; set; }
        public Vector3 position { get { return transform.position; } }
        public Quaternion rotation { get { return transform.rotation; } }
    }

    public class Camera : Behaviour
    {
        public float farClipPlane { get; set; } = 1000f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float fieldOfView { get; set; } = 60f;
    }

    public class AudioSource : Behaviour
    {
        bool paused;

        public bool isPlaying { get; private set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = false; paused = false; }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || paused;
            paused = false;
        }
    }

    public class Collider : Component
    {
    }

    public class WheelCollider : Collider
    {
    }

    public class Collision
    {
        public Collider collider { get; set; }
    }

    public enum ConfigurableJointMotion
    {
        Locked,
        Limited,
        Free
    }

    public enum JointProjectionMode
    {
        None,
        PositionAndRotation
    }

    public struct SoftJointLimit
    {
        public float limit { get; set; }
    }

    /// <summary>Holds its settings only; the host decides when a force breaks it.</summary>
    public class ConfigurableJoint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 axis { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; }
        /// <summary>
        /// Each motion starts Locked, the enum's first value, where a joint added in Unity starts
        /// Free.
        /// </summary>
        public ConfigurableJointMotion xMotion { get; set; }
        public ConfigurableJointMotion yMotion { get; set; }
        public ConfigurableJointMotion zMotion { get; set; }
        public ConfigurableJointMotion angularXMotion { get; set; }
        public ConfigurableJointMotion angularYMotion { get; set; }
        public ConfigurableJointMotion angularZMotion { get; set; }
        public JointProjectionMode projectionMode { get; set; }
        public bool configuredInWorldSpace { get; set; }
        public SoftJointLimit lowAngularXLimit { get; set; }
        public SoftJointLimit highAngularXLimit { get; set; }
        public SoftJointLimit angularYLimit { get; set; }
        public float connectedMassScale { get; set; } = 1f;
        public bool enablePreprocessing { get; set; } = true;
        public float breakForce { get; set; } = float.PositiveInfinity;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenuAttribute : Attribute
    {
        public ContextMenuAttribute(string itemName) { }
    }
}

// CameraManager names this namespace and uses nothing of it; the enum only lets the namespace exist.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
