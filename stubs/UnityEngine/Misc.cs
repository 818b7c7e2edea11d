// Stand-in for the rest of the Unity engine that src/ calls: Time, Animator, audio, particles,
// sprites, camera and screen, gizmos, logging, PlayerPrefs, Application, WWW and attributes.
// Own code written from the callers; not Unity. There is no network here: WWW reads file:// only.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>Keeps its triggers, bools and the state played, for the tests to read.</summary>
    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string currentState { get; private set; }

        /// <summary>
        /// A trigger stays set until ResetTrigger, since no state machine here consumes it as a
        /// transition in Unity would.
        /// </summary>
        public void SetTrigger(string triggerName) { triggers.Add(triggerName); }
        public void ResetTrigger(string triggerName) { triggers.Remove(triggerName); }
        public bool HasTrigger(string triggerName) { return triggers.Contains(triggerName); }
        public void SetBool(string boolName, bool value) { bools[boolName] = value; }
        public bool GetBool(string boolName) { return bools.TryGetValue(boolName, out bool value) && value; }
        /// <summary>
        /// Play only records the name; the layer is ignored and no state machine runs, unlike
        /// Unity.
        /// </summary>
        public void Play(string stateName, int layer = -1) { currentState = stateName; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1;
        public float startSpeed = 5;
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored and the sprite takes the texture's name, whereas
            // Unity cuts the sprite from that rect of the texture around that pivot.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // The first camera found on an active object counts, with no tag check; Unity's
            // Camera.main is the first enabled camera tagged MainCamera.
            get { return Object.FindObjectOfType<Camera>(); }
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Saved preferences, kept in memory for the session.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "standin-persistent")).FullName; }
        }
    }

    /// <summary>A download: a file:// address reads the file at once; any other answers an error.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : null;
            if (path != null && File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
            else
            {
                error = path == null ? "Cannot resolve destination host" : "Cannot find file " + path;
            }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        /// <summary>A texture of the downloaded image, sized from a PNG header when there is one.</summary>
        public Texture2D texture
        {
            get
            {
                // Only PNG sizes are read, from the big-endian width and height at bytes 16 to 23;
                // JPEG data gives 8 by 8 here, while Unity decodes JPEG images and their sizes
                // too.
                bool png = bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                int w = png ? bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19] : 8;
                int h = png ? bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23] : 8;
                return new Texture2D(w, h) { name = url };
            }
        }

        /// <summary>Releases the downloaded data.</summary>
        public void Dispose()
        {
            bytes = null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
