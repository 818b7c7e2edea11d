// Stand-in for the Unity engine's player loop, scene and prefab handling. Engine is a stand-in-only
// class: the example and the tests call it to build the objects a scene would hold and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;

        /// <summary>Empties the scene and puts time, saved prefs, the network and the screen back.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            pendingDestroy.Clear();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = fixedTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            PlayerPrefs.DeleteAll();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Screen.width = 1920;
            Screen.height = 1080;
        }

        /// <summary>Runs frames of the given length until that much unscaled time has passed.</summary>
        public static void Run(float seconds, float dt = 1 / 60f)
        {
            for (float t = 0; t < seconds - dt / 2; t += dt)
            {
                Frame(dt);
            }
        }

        /// <summary>One frame: Start, FixedUpdate steps, Update, coroutines, end of frame, destroys.</summary>
        public static void Frame(float dt = 1 / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Running().Where(b => !b.started).ToList())
            {
                b.started = true;
                Send(b, "Start");
            }
            float frameDelta = Time.deltaTime;
            // Unlike Unity, which caps the time one frame can add with Time.maximumDeltaTime,
            // nothing limits the steps here: a 1 s frame with fixedDeltaTime 0.02 runs FixedUpdate
            // 50 times.
            for (fixedTime += frameDelta; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                ForEachRunning("FixedUpdate");
            }
            Time.deltaTime = frameDelta;
            ForEachRunning("Update");
            ForEachRunning("LateUpdate");
            // Coroutines waiting on null or WaitForSeconds resume here, after LateUpdate, whereas
            // Unity resumes them after Update and before LateUpdate.
            foreach (Coroutine c in Behaviours().SelectMany(b => b.coroutines).ToList())
            {
                c.Tick(false);
            }
            foreach (Coroutine c in Behaviours().SelectMany(b => b.coroutines).ToList())
            {
                c.Tick(true);
            }
            List<Object> doomed = pendingDestroy.ToList();
            pendingDestroy.Clear();
            doomed.ForEach(DestroyNow);
        }

        static void ForEachRunning(string message)
        {
            foreach (MonoBehaviour b in Running().Where(b => b.started).ToList())
            {
                if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    Send(b, message);
                }
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().Where(g => g.inScene).SelectMany(g => g.components.OfType<MonoBehaviour>());
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Behaviours().Where(b => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy);
        }

        internal static IEnumerable<T> Find<T>()
        {
            if (typeof(T) == typeof(GameObject))
            {
                return objects.Where(g => g.inScene && g.activeInHierarchy).Cast<T>().ToList();
            }
            return objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => !c.destroyed).OfType<T>().ToList();
        }

        /// <summary>The object and all its descendants, parents first.</summary>
        internal static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject> { root };
            for (int i = 0; i < tree.Count; i++)
            {
                tree.AddRange(tree[i].transform.children.Select(t => t.gameObject));
            }
            return tree;
        }

        /// <summary>Makes a change, then sends Awake, OnEnable or OnDisable where it changed activation.</summary>
        internal static void ChangeActivation(GameObject root, Action change)
        {
            List<GameObject> tree = Tree(root);
            List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                if (!go.inScene || go.activeInHierarchy == before[i])
                {
                    continue;
                }
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (go.activeInHierarchy)
                    {
                        Wake(b);
                    }
                    else
                    {
                        b.StopAllCoroutines();
                        if (b.enabled && b.awake)
                        {
                            Send(b, "OnDisable");
                        }
                    }
                }
            }
        }

        /// <summary>Awake the first time the behaviour's object is active, then OnEnable when enabled.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awake)
            {
                b.awake = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy)
            {
                Send(b, "OnEnable");
            }
        }

        internal static void Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method != null)
            {
                try
                {
                    object result = method.Invoke(b, null);
                    if (result is IEnumerator routine)
                    {
                        b.StartCoroutine(routine);
                    }
                }
                catch (TargetInvocationException e)
                {
                    // The exception goes up to whoever called Frame or Send and stops the rest of
                    // that pass; Unity logs an exception thrown in a message and goes on with the
                    // other behaviours.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.SetActive(false);
                foreach (GameObject g in Tree(go))
                {
                    // OnDestroy goes to every MonoBehaviour in the tree, even one never woken
                    // because its object was never active; Unity calls OnDestroy only on objects
                    // that have been active.
                    g.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnDestroy"));
                    g.components.ForEach(c => c.destroyed = true);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.enabled && b.awake && c.gameObject.activeInHierarchy)
                {
                    // A destroyed component gets OnDisable but never OnDestroy here, whereas Unity
                    // also calls OnDestroy on an awakened MonoBehaviour removed with Destroy.
                    Send(b, "OnDisable");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>A new object with T, its unset public object fields filled; active=false lets the caller set fields first.</summary>
        public static T Build<T>(string name = null, bool active = true) where T : Component
        {
            GameObject go = new GameObject(name ?? typeof(T).Name);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            Fill(component);
            go.SetActive(active);
            return component;
        }

        /// <summary>Gives each unset public GameObject or Component field a fresh child object of that type.</summary>
        public static void Fill(Component component)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                bool isObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
                if (!isObject || field.GetValue(component) as Object != null)
                {
                    continue;
                }
                GameObject child = new GameObject(field.Name);
                child.transform.SetParent(component.transform, false);
                object value = type == typeof(GameObject) ? child
                    : type == typeof(Transform) ? child.transform
                    : (object)child.AddComponent(type);
                field.SetValue(component, value);
            }
        }

        /// <summary>An object kept out of the scene, for Instantiate to copy.</summary>
        public static T Prefab<T>(string name = null) where T : Component
        {
            T component = Build<T>(name, false);
            Tree(component.gameObject).ForEach(g => g.inScene = false);
            component.gameObject.SetActive(true);
            return component;
        }

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> sources = Tree(source);
            foreach (GameObject g in sources)
            {
                GameObject copy = new GameObject(g == source ? g.name + "(Clone)" : g.name);
                copy.inScene = false;
                copy.layer = g.layer;
                copy.SetActive(g.activeSelf);
                map[g] = copy;
                map[g.transform] = copy.transform;
                copy.transform.localScale = g.transform.localScale;
                copy.transform.localEulerAngles = g.transform.localEulerAngles;
                if (g != source)
                {
                    copy.transform.SetParent((Transform)map[g.transform.parent], false);
                }
                copy.transform.localPosition = g.transform.localPosition;
                foreach (Component c in g.components.Where(c => !(c is Transform)))
                {
                    Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                    made.gameObject = copy;
                    made.name = copy.name;
                    copy.components.Add(made);
                    map[c] = made;
                    if (c is Behaviour behaviour)
                    {
                        ((Behaviour)made).enabled = behaviour.enabled;
                    }
                }
            }
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            GameObject root = (GameObject)map[source];
            Tree(root).ForEach(g => g.inScene = true);
            foreach (GameObject g in Tree(root).Where(g => g.activeInHierarchy))
            {
                g.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToList().ForEach(Wake);
            }
            return (T)map[original];
        }

        /// <summary>Copies what Unity would serialize: every field of the engine's own types, public fields of the rest.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace == "TMPro");
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType || field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is Events.UnityEventBase)
            {
                // UnityEvent fields come out new and empty in a clone, whereas Unity's Instantiate
                // copies their serialized persistent listeners.
                return Activator.CreateInstance(value.GetType());
            }
            if (value is IEnumerable && !(value is string))
            {
                try
                {
                    return Activator.CreateInstance(value.GetType(), value);
                }
                catch (MissingMethodException)
                {
                }
            }
            return value;
        }
    }
}
