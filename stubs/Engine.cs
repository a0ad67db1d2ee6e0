// Stand-in for the Unity engine (not rebuilt): objects, components, messages, the frame loop,
// coroutines, invokes, Instantiate, scenes and the host's own small API (class Engine).
// It runs the game's scripts as Unity would for what they rely on. Left out: rendering, the
// editor, asset loading, serialization beyond what Instantiate copies, and all of Unity the
// scripts do not call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objectName;
        [NonSerialized] internal readonly int id = ++lastId;
        static int lastId;

        public string name
        {
            get { return this is Component c && c.go is not null ? c.go.objectName : objectName; }
            set { if (this is Component c && c.go is not null) c.go.objectName = value; else objectName = value; }
        }

        /// <summary>
        /// A destroyed object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }
        public override bool Equals(object other) { return other is Object o ? this == o : other is null && destroyed; }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Gives the name alone, whereas Unity's ToString adds the type in parentheses, as in
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (g is not null)
                g.transform.root.go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (!g.activeInHierarchy)
                    continue;
                if (g is T t)
                    found.Add(t);
                foreach (Component c in g.components)
                    if (c is T ct && !c.destroyed)
                        found.Add(ct);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal bool isPrefab;
        [NonSerialized] internal bool dontDestroy;
        [NonSerialized] internal bool pendingAwake;

        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name, params Type[] components)
        {
            objectName = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.go = this;
            this.components.Add(transform);
            Engine.Register(this);
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.go.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds what [RequireComponent] asks for first; Awake and OnEnable follow at once on an
        /// active object outside a scene build.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.type) is null)
                    AddComponent(require.type);

            Component c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        /// <summary>
        /// Self first, then depth first; only objects active in the hierarchy are searched.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T own = GetComponent<T>();
            if (own is not null)
                return own;
            foreach (Transform child in transform.children.ToList())
            {
                T found = child.go.GetComponentInChildren<T>();
                if (found is not null)
                    return found;
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActivityChanged(this, was);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            // Matches whole names only, whereas Unity reads a name that contains '/' as a path
            // through the hierarchy.
            return Engine.SceneObjects().FirstOrDefault(g => g.objectName == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string tag) { return go.tag == tag; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    }

    /// <summary>
    /// Position and rotation relative to the parent; no scale.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] internal Vector3 localPos;
        [NonSerialized] internal Quaternion localRot = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool was = go.activeInHierarchy;
            if (parentTransform is not null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent is not null)
                newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Engine.ActivityChanged(go, was);
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPos : parentTransform.rotation * localPos + parentTransform.position; }
            set { localPos = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Rotates about the object's own axes by the given degrees.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            localRot = localRot * Quaternion.Euler(eulers);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Only sizeDelta exists in this stub; the anchors, pivot and rect that Unity's
        /// RectTransform has are absent.
        /// </summary>
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool live;
        internal bool enabledFlag = true;

        /// <summary>
        /// Turning it on or off sends OnEnable / OnDisable once the object is active and awake.
        /// </summary>
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (value)
                    Engine.EnableIfLive(this);
                else if (live)
                {
                    live = false;
                    EngineDisable();
                }
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && go.activeInHierarchy; } }

        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        internal override void EngineAwake() { Engine.Send(this, "Awake"); }
        internal override void EngineEnable() { Engine.Send(this, "OnEnable"); }
        internal override void EngineDisable() { Engine.Send(this, "OnDisable"); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, 0);
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal long yieldFrame;
        internal double resumeAt;
        internal bool stopped;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    /// <summary>
    /// The host's part: the build list, the frame loop and input. Also used by the tests.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static HashSet<KeyCode> keysNextFrame = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();
        static int deferDepth;
        static int pendingScene = -1;
        static double fixedTimeLeft;
        static bool quitting;

        internal static Scene activeScene;
        internal static long frame;

        /// <summary>
        /// Folder of Application.persistentDataPath, where PlayerPrefs keeps its file.
        /// </summary>
        public static string DataPath = Environment.CurrentDirectory;

        /// <summary>
        /// Addresses given to Application.OpenURL, in order.
        /// </summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        /// <summary>
        /// Exceptions thrown by the scripts' messages; logged and kept, as Unity goes on after them.
        /// </summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public double time;
            public float repeatRate;
        }

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>
        /// Launches the app: loads scene 0 at once.
        /// </summary>
        public static void Start()
        {
            quitting = false;
            LoadNow(0);
        }

        /// <summary>
        /// Runs frames of 1/60 s for the given scaled-independent real seconds.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames && !quitting; i++)
                Frame();
        }

        /// <summary>
        /// The key is reported released during the next frame (Escape is the phone's back key).
        /// </summary>
        public static void KeyUp(KeyCode key)
        {
            keysNextFrame.Add(key);
        }

        /// <summary>
        /// The app goes to the background (true) or comes back (false).
        /// </summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.destroyed && mb.awoken && !mb.go.isPrefab)
                    Send(mb, "OnApplicationPause", paused);
            if (paused)
                PlayerPrefs.Save();
        }

        /// <summary>
        /// Marks an object, built inside a scene builder, as an asset: no messages, no Find, kept
        /// across scene loads.
        /// </summary>
        public static void MakePrefab(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
            {
                g.isPrefab = true;
                g.pendingAwake = false;
                pending.Remove(g);
            }
        }

        /// <summary>
        /// For tests: everything destroyed; scenes, time, input, the prefs in memory and the
        /// outside services' stand-ins cleared (not the phone's notifications: they outlive the app).
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList())
                if (!g.destroyed && !g.isPrefab && g.transform.parent is null)
                    DestroyNow(g);
            foreach (GameObject g in objects)
                MarkDestroyed(g);
            objects.Clear();
            behaviours.Clear();
            pending.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            scenes.Clear();
            keysNextFrame.Clear();
            keysThisFrame.Clear();
            Physics.contacts.Clear();
            OpenedURLs.Clear();
            Exceptions.Clear();
            deferDepth = 0;
            pendingScene = -1;
            fixedTimeLeft = 0;
            quitting = false;
            frame = 0;
            activeScene = default(Scene);
            Time.Reset();
            SceneManager.ClearHandlers();
            PlayerPrefs.Unload();
            UnityEngine.Purchasing.UnityPurchasing.ResetStandIn();
            GooglePlayGames.PlayGamesPlatform.ResetStandIn();
            AdinCube.ResetStandIn();
            ZPlayerPrefs.ResetStandIn();
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.destroyed && mb.awoken && !mb.go.isPrefab)
                    Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            quitting = true;
        }

        internal static int SceneCount { get { return scenes.Count; } }

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.Key == name);
        }

        internal static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " is not in the build list");
                return;
            }
            pendingScene = index;
        }

        static void LoadNow(int index)
        {
            pendingScene = -1;
            foreach (GameObject g in objects.ToList())
                if (!g.destroyed && !g.isPrefab && !g.dontDestroy && g.transform.parent is null)
                    DestroyNow(g);
            Compact();

            activeScene = new Scene(scenes[index].Key, index);
            deferDepth++;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                deferDepth--;
            }
            AwakenPending();
            SceneManager.RaiseLoaded(activeScene);
        }

        static void Frame()
        {
            frame++;
            keysThisFrame = keysNextFrame;
            keysNextFrame = new HashSet<KeyCode>();
            Time.Advance(1f / 60f);

            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }

            fixedTimeLeft += Time.deltaTime;
            while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                FixedStep();
            }

            SendToStarted("Update");
            RunInvokes();
            RunCoroutines();
            foreach (GameObject g in SceneObjects().Where(g => g.activeInHierarchy).ToList())
                foreach (ParticleSystem particles in g.components.OfType<ParticleSystem>().ToList())
                    particles.Tick();
            SendToStarted("LateUpdate");

            while (toDestroy.Count > 0)
            {
                List<Object> list = toDestroy.ToList();
                toDestroy.Clear();
                foreach (Object o in list)
                    DestroyNow(o);
            }
            Compact();
            keysThisFrame.Clear();

            if (pendingScene >= 0)
                LoadNow(pendingScene);
        }

        static void FixedStep()
        {
            float frameDelta = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            SendToStarted("FixedUpdate");
            Physics.Step(SceneObjects().Where(g => g.activeInHierarchy).ToList());
            Time.deltaTime = frameDelta;
        }

        static void SendToStarted(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && Runs(mb))
                    Send(mb, message);
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabledFlag && !mb.go.isPrefab && mb.go.activeInHierarchy;
        }

        /// <summary>
        /// Live objects of the scenes (and those kept across loads), prefabs left out.
        /// </summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.ToList().Where(g => !g.destroyed && !g.isPrefab);
        }

        static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject g in Subtree(child.go))
                    yield return g;
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            if (deferDepth > 0)
            {
                g.pendingAwake = true;
                pending.Add(g);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
                behaviours.Add(mb);
            if (!c.go.pendingAwake && !c.go.isPrefab && c.go.activeInHierarchy)
                AwakeAndEnable(c);
        }

        /// <summary>
        /// Objects made while building a scene or a copy get Awake and OnEnable afterwards, in the
        /// order they were made.
        /// </summary>
        static void AwakenPending()
        {
            if (deferDepth > 0)
                return;
            while (pending.Count > 0)
            {
                List<GameObject> list = pending.ToList();
                pending.Clear();
                foreach (GameObject g in list)
                    g.pendingAwake = false;
                foreach (GameObject g in list)
                    if (!g.destroyed && !g.isPrefab && g.activeInHierarchy)
                        foreach (Component c in g.components.ToList())
                            AwakeAndEnable(c);
            }
        }

        static void AwakeAndEnable(Component c)
        {
            if (c is ParticleSystem particles)
                particles.Play();
            if (!(c is Behaviour b) || b.destroyed)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                b.EngineAwake();
            }
            EnableIfLive(b);
        }

        internal static void EnableIfLive(Behaviour b)
        {
            if (b.awoken && !b.live && b.enabledFlag && !b.destroyed && !b.go.pendingAwake && !b.go.isPrefab && b.go.activeInHierarchy)
            {
                b.live = true;
                b.EngineEnable();
            }
        }

        internal static void ActivityChanged(GameObject g, bool was)
        {
            if (g.pendingAwake || g.isPrefab || g.destroyed || was == g.activeInHierarchy)
                return;
            if (was)
                Deactivate(g);
            else
                Activate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToList())
                AwakeAndEnable(c);
            foreach (Transform child in g.transform.children.ToList())
                if (child.go.active && !child.go.pendingAwake && g.activeInHierarchy)
                    Activate(child.go);
        }

        /// <summary>
        /// OnDisable for what was enabled; coroutines of the object stop.
        /// </summary>
        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToList())
            {
                if (c is Behaviour b && b.live)
                {
                    b.live = false;
                    b.EngineDisable();
                }
                if (c is MonoBehaviour mb)
                    StopCoroutines(mb, null);
            }
            foreach (Transform child in g.transform.children.ToList())
                if (child.go.active)
                    Deactivate(child.go);
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !toDestroy.Contains(obj))
                toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy && !g.pendingAwake)
                    Deactivate(g);
                foreach (GameObject part in Subtree(g).ToList())
                    foreach (MonoBehaviour mb in part.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken)
                            Send(mb, "OnDestroy");
                if (g.transform.parent is not null)
                    g.transform.parent.children.Remove(g.transform);
                MarkDestroyed(g);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.live)
                {
                    b.live = false;
                    b.EngineDisable();
                }
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                    if (mb.awoken)
                        Send(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject root)
        {
            foreach (GameObject g in Subtree(root).ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                    c.destroyed = true;
            }
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.stopped);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        // ---- Messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            if (methods.TryGetValue(key, out MethodInfo cached))
                return cached;
            MethodInfo found = null;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// Calls the message if the script has it, private ones too. An exception is logged and
        /// kept, and the loop goes on.
        /// </summary>
        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), message, args.Length);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }

        // ---- Coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Exceptions.Add(e);
                Debug.LogError(e.ToString());
                more = false;
            }
            if (!more)
            {
                co.stopped = true;
                return;
            }
            co.yieldFrame = frame;
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, a Coroutine
            // included, resumes on the next frame, whereas Unity waits for a yielded Coroutine to
            // finish.
            co.resumeAt = co.routine.Current is WaitForSeconds wait ? Time.timeAsDouble + wait.seconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.stopped)
                    continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                    co.stopped = true;
                else if (frame > co.yieldFrame && Time.timeAsDouble >= co.resumeAt - 1e-9)
                    Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner && (methodName == null || co.methodName == methodName))
                    co.stopped = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, time = Time.timeAsDouble + time, repeatRate = repeatRate });
        }

        /// <summary>
        /// Invokes run on scaled time, also while the object is inactive, until it is destroyed.
        /// </summary>
        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToList())
            {
                if (!invokes.Contains(entry) || entry.owner.destroyed || entry.time > Time.timeAsDouble + 1e-9)
                    continue;
                if (entry.repeatRate > 0)
                    entry.time += entry.repeatRate;
                else
                    invokes.Remove(entry);
                // In this stub a method name the script lacks is skipped with no message; Unity
                // logs an error for it.
                Send(entry.owner, entry.methodName);
            }
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source is null)
                throw new ArgumentException("Only GameObjects and components can be instantiated here.");

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            deferDepth++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                copy.objectName = source.objectName + "(Clone)";
                if (position.HasValue)
                    copy.transform.position = position.Value;
                if (rotation.HasValue)
                    copy.transform.rotation = rotation.Value;
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, map);
            }
            finally
            {
                deferDepth--;
            }
            AwakenPending();
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            bool rect = source.transform is RectTransform;
            GameObject g = rect ? new GameObject(source.objectName, typeof(RectTransform)) : new GameObject(source.objectName);
            g.tag = source.tag;
            g.layer = source.layer;
            g.active = source.active;
            g.transform.localPos = source.transform.localPos;
            g.transform.localRot = source.transform.localRot;
            if (parent is not null)
            {
                g.transform.parentTransform = parent;
                parent.children.Add(g.transform);
            }
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType());
                cc.go = g;
                g.components.Add(cc);
                if (cc is MonoBehaviour mb)
                    behaviours.Add(mb);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.go, g.transform, map);
            return g;
        }

        /// <summary>
        /// Copies the fields Unity would serialize (for the scripts: public or [SerializeField];
        /// for the engine's own types: all but [NonSerialized]), with references to objects
        /// inside the original pointed at their copies.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly)
                        continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is UnityEventBase ev)
                return ev.Copy(target => target is Object t && map.TryGetValue(t, out Object mapped) ? mapped : target);
            // Other reference values, such as a List or an instance of a serializable class, come
            // back as the same object, so the copy and the original share it. Unity serializes
            // them and gives the copy its own.
            return value;
        }
    }
}
