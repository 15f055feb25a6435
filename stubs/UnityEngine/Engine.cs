// Stand-in for Unity's player loop: the world of objects, frames, coroutines, scene loads and messages.
// Engine is not a Unity type: it is what the host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> world = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool loading;
        static int? pendingScene;
        static int frameCount;

        /// <summary>Builds the objects of scene N; the host sets it.</summary>
        public static Action<int> SceneBuilder;
        /// <summary>Scene names by build index, for LoadScene(string).</summary>
        public static string[] SceneNames = new string[0];
        public static int CurrentScene = -1;
        public static bool Quitting;

        public static IReadOnlyList<GameObject> World
        {
            get { return world; }
        }

        internal static void Register(GameObject go)
        {
            go.inWorld = true;
            world.Add(go);
        }

        /// <summary>Takes a built object and its children out of the world, to serve as a prefab.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (GameObject go in Hierarchy(root))
            {
                go.inWorld = false;
                world.Remove(go);
            }
            return root;
        }

        public static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject go in Hierarchy(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<T> Active<T>()
        {
            return world.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());
        }

        /// <summary>Sets what Unity's serializer gives a component loaded from a scene.</summary>
        internal static void SetSceneDefaults(object target)
        {
            foreach (FieldInfo f in Serialized(target.GetType()))
            {
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                Type t = f.FieldType;
                if (t == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(target, Activator.CreateInstance(t));
                }
                else if (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(t);
                    SetSceneDefaults(value);
                    f.SetValue(target, value);
                }
            }
        }

        static IEnumerable<FieldInfo> Serialized(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static void Added(Component c)
        {
            if (!loading && c.gameObject.inWorld && c.gameObject.activeInHierarchy)
            {
                Awake(c);
            }
        }

        internal static void Awaken(GameObject root)
        {
            if (loading || !root.inWorld)
            {
                return;
            }
            foreach (GameObject go in Hierarchy(root).Where(g => g.activeInHierarchy).ToList())
            {
                foreach (Component c in go.components.ToList())
                {
                    Awake(c);
                }
            }
        }

        static void Awake(Component c)
        {
            if (c is Behaviour b && !b.awoken)
            {
                b.awoken = true;
                // Only Awake is sent here. Unity follows it with OnEnable, and sends OnEnable and
                // OnDisable whenever objects or components turn on and off, which this stub never
                // does.
                Send(b, "Awake");
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    foreach (FieldInfo f in Serialized(source.GetType()))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(source), map));
                    }
                }
            }
            copy.transform.SetParent(parent);
            Awaken(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps its source's exact name, whereas Unity's Instantiate appends
            // "(Clone)" to the name of the new root object.
            GameObject copy = new GameObject(source.name);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)Activator.CreateInstance(c.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array && !(value is string))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is not null)
            {
                doomed.Add((obj, Time.time + t));
            }
        }

        /// <summary>
        /// Objects and components are removed without any message, whereas Unity sends OnDisable
        /// and OnDestroy to the scripts it destroys.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is GameObject root)
            {
                root.transform.parent?.children.Remove(root.transform);
                foreach (GameObject go in Hierarchy(root).ToList())
                {
                    go.destroyed = true;
                    go.components.ForEach(c => c.destroyed = true);
                    world.Remove(go);
                }
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (Step(c))
            {
                coroutines.Add(c);
            }
            return c;
        }

        static bool Step(Coroutine c)
        {
            c.frame = frameCount;
            try
            {
                if (!c.routine.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Report(e);
                return false;
            }
            // Only WaitForSeconds delays the next step. Any other yielded value, a Coroutine from
            // StartCoroutine included, resumes on the next frame, whereas Unity waits for a
            // yielded coroutine to finish.
            c.wakeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
            return true;
        }

        /// <summary>Calls a message method (Start, Update, OnMouseDown...) as Unity does, whatever its access.</summary>
        public static void Send(object target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
                }
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static void Report(Exception e)
        {
            Console.Error.WriteLine(e);
        }

        static List<Behaviour> Running()
        {
            return Active<Behaviour>().Where(b => b.enabled && !b.destroyed).ToList();
        }

        /// <summary>Runs one frame of dt seconds: Start, FixedUpdate, Update, coroutines, destroys, a pending scene load.</summary>
        public static void Frame(float dt)
        {
            frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Starts();
            // FixedUpdate runs exactly once per frame, just before Update, whatever dt is. Unity
            // runs it on its own fixed step, zero or several times a frame, and also sends
            // LateUpdate after Update, which this stub never does.
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (Behaviour b in Running().Where(b => b.started))
                {
                    if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                    {
                        Send(b, message);
                    }
                }
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                }
                else if (c.frame < frameCount && Time.time >= c.wakeAt && !Step(c))
                {
                    coroutines.Remove(c);
                }
            }
            keysDown.Clear();
            foreach ((Object obj, float at) in doomed.Where(d => d.at <= Time.time).ToList())
            {
                doomed.Remove((obj, at));
                DestroyNow(obj);
            }
            if (pendingScene != null)
            {
                int index = pendingScene.Value;
                pendingScene = null;
                LoadNow(index);
            }
        }

        static void Starts()
        {
            foreach (Behaviour b in Running().Where(b => !b.started))
            {
                b.started = true;
                // A Start written as an IEnumerator is only called here, and the returned
                // enumerator is dropped, so its body never runs. Unity runs such a Start as a
                // coroutine.
                Send(b, "Start");
            }
        }

        internal static void RequestScene(int index)
        {
            pendingScene = index;
        }

        /// <summary>Replaces every object that DontDestroyOnLoad did not keep with the objects of scene N, which start at once.</summary>
        public static void LoadNow(int index)
        {
            foreach (GameObject go in world.Where(g => g.transform.parent == null && !g.kept).ToList())
            {
                DestroyNow(go);
            }
            coroutines.RemoveAll(c => !c.owner);
            CurrentScene = index;
            loading = true;
            try
            {
                SceneBuilder(index);
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in world.Where(g => g.transform.parent == null).ToList())
            {
                Awaken(go);
            }
            Starts();
        }

        /// <summary>The back key or another key, down for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (Behaviour b in Running())
            {
                Send(b, "OnApplicationPause", paused);
            }
        }

        internal static void Quit()
        {
            foreach (Behaviour b in Running())
            {
                Send(b, "OnApplicationQuit");
            }
            Quitting = true;
        }

        /// <summary>Empties the world, for a fresh start.</summary>
        public static void Reset()
        {
            world.Clear();
            coroutines.Clear();
            doomed.Clear();
            keysDown.Clear();
            pendingScene = null;
            Quitting = false;
            Time.timeScale = 1;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Quit();
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestScene(index);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestScene(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            // An unknown name gives index -1, so the next frame still clears the scene and calls
            // SceneBuilder(-1). Unity instead logs an error and loads nothing.
            Engine.RequestScene(Array.IndexOf(Engine.SceneNames, sceneName));
        }
    }
}
