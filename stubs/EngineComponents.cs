// Stand-in for the Unity engine (not rebuilt): time, input, log, application, PlayerPrefs and the
// built-in components the scripts use. Physics is plain: axis-aligned boxes at the objects'
// positions (no rotation or scale), trigger enter/stay/exit, CheckSphere, and rigid bodies that
// move by their velocity with drag. No gravity and no collision response. Audio, animation and
// particles keep their values and play state; nothing is heard or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static double now;

        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)now; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        internal static double timeAsDouble { get { return now; } }

        internal static void Advance(float realDelta)
        {
            frameCount++;
            deltaTime = realDelta * timeScale;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        /// <summary>
        /// True during the one frame after the host's Engine.KeyUp.
        /// </summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return Engine.keysThisFrame.Contains(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>
        /// The app's package name; a placeholder, as the build settings are not here.
        /// </summary>
        public static string identifier { get { return "com.yourcompany.yourgame"; } }

        public static string persistentDataPath { get { return Engine.DataPath; } }

        /// <summary>
        /// Recorded in Engine.OpenedURLs and printed; no browser opens.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.OpenedURLs.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>
        /// Sends OnApplicationQuit, saves PlayerPrefs and stops the loop.
        /// </summary>
        public static void Quit()
        {
            Engine.Quit();
        }
    }

    /// <summary>
    /// Kept in memory; read from and written to one plain file, PlayerPrefs.txt, in
    /// persistentDataPath (written on Save, on pause and on quit).
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    Load();
                return values;
            }
        }

        static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                if (parts[0] == "int")
                    values[key] = int.Parse(value);
                else if (parts[0] == "float")
                    values[key] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else
                    values[key] = value;
            }
        }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string value = pair.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : pair.Value.ToString();
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, text.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        }

        static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    result.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]);
                }
                else
                    result.Append(s[i]);
            }
            return result.ToString();
        }

        /// <summary>
        /// Forgets the values in memory, so the next read loads the file again.
        /// </summary>
        internal static void Unload()
        {
            values = null;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public sealed class AudioClip : Object
    {
        public AudioClip() { }
    }

    public sealed class Sprite : Object
    {
        public Sprite() { }
    }

    /// <summary>
    /// Keeps whether it plays; an enabled source with playOnAwake starts playing, a disabled one
    /// stops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        bool playing;
        bool paused;

        public bool isPlaying { get { return playing && !paused && isActiveAndEnabled; } }

        /// <summary>
        /// Without a clip nothing plays.
        /// </summary>
        public void Play()
        {
            if (clip == null)
                return;
            playing = true;
            paused = false;
        }

        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }

        internal override void EngineEnable()
        {
            if (playOnAwake)
                Play();
        }

        internal override void EngineDisable()
        {
            playing = false;
        }
    }

    /// <summary>
    /// Keeps its parameters; runs no clips, so animation events are the host's to call.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
    }

    public enum ParticleSystemStopAction
    {
        None,
        Disable
    }

    /// <summary>
    /// Plays from the moment its object turns active, for main.duration seconds of scaled time;
    /// then its stop action may turn the object off, as Unity does.
    /// </summary>
    public class ParticleSystem : Component
    {
        internal MinMaxGradient startColor = new MinMaxGradient(Color.white);
        internal float duration = 5f;
        internal ParticleSystemStopAction stopAction;
        [NonSerialized] double playedAt = -1;

        public MainModule main { get { return new MainModule(this); } }

        internal void Play()
        {
            playedAt = Time.timeAsDouble;
        }

        internal void Tick()
        {
            if (playedAt < 0 || Time.timeAsDouble < playedAt + duration)
                return;
            playedAt = -1;
            if (stopAction == ParticleSystemStopAction.Disable)
                gameObject.SetActive(false);
        }

        /// <summary>
        /// A struct whose setters write through to its particle system, as in Unity.
        /// </summary>
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }

            public ParticleSystemStopAction stopAction
            {
                get { return system.stopAction; }
                set { system.stopAction = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotation = 112
    }

    /// <summary>
    /// Moves by its velocity each fixed step unless kinematic; drag slows it; frozen position
    /// axes do not move. Forces change the velocity (force / mass * step). No gravity.
    /// </summary>
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
                velocity += force / mass * Time.fixedDeltaTime;
        }

        public void AddRelativeForce(Vector3 force)
        {
            AddForce(transform.rotation * force);
        }

        internal void Move(float step)
        {
            if (isKinematic)
                return;
            velocity *= Mathf.Clamp01(1f - drag * step);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            transform.position += velocity * step;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 Min { get { return transform.position; } }
        internal virtual Vector3 Max { get { return transform.position; } }

        /// <summary>
        /// The Rigidbody on this object or a parent.
        /// </summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parent)
                {
                    Rigidbody body = t.go.GetComponent<Rigidbody>();
                    if (body is not null)
                        return body;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// An axis-aligned box at the object's position (rotation ignored).
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Min { get { return transform.position + center - size / 2; } }
        internal override Vector3 Max { get { return transform.position + center + size / 2; } }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Whether an enabled collider of an active object on a layer in the mask touches the
        /// sphere.
        /// </summary>
        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in Colliders(Engine.SceneObjects().Where(g => g.activeInHierarchy)))
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Vector3 min = c.Min, max = c.Max;
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                if ((closest - position).sqrMagnitude <= radius * radius)
                    return true;
            }
            return false;
        }

        static IEnumerable<Collider> Colliders(IEnumerable<GameObject> active)
        {
            return active.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed);
        }

        /// <summary>
        /// One fixed step: bodies move, then triggers that overlap a collider (one of the two with
        /// a Rigidbody) send OnTriggerEnter, OnTriggerStay and OnTriggerExit to both objects.
        /// </summary>
        internal static void Step(List<GameObject> active)
        {
            foreach (Rigidbody body in active.SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                body.Move(Time.fixedDeltaTime);

            List<Collider> colliders = Colliders(active).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger))
                        continue;
                    if (a.attachedRigidbody is null && b.attachedRigidbody is null)
                        continue;
                    if (Overlap(a, b))
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            }

            foreach ((Collider, Collider) pair in now)
                Notify(pair, contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach ((Collider, Collider) pair in contacts.ToList())
                if (!now.Contains(pair))
                    Notify(pair, "OnTriggerExit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        static void Notify((Collider, Collider) pair, string message)
        {
            Send(pair.Item1, pair.Item2, message);
            Send(pair.Item2, pair.Item1, message);
        }

        static void Send(Collider self, Collider other, string message)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy)
                return;
            foreach (MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed)
                    Engine.Send(mb, message, other);
        }
    }
}
