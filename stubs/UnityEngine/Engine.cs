// Stand-in for the Unity player loop. Not a Unity API: it is what the host calls to play
// Unity's part. It keeps every live GameObject, sends the lifecycle messages (Awake, OnEnable,
// Start, Update, OnDisable, OnDestroy, OnApplicationFocus/Pause) by name as Unity does, runs one
// frame of 1/60 s at a time, destroys objects at the end of the frame, loads scenes by name from
// the builders the host registers, and clones object trees for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances game time by exactly this amount. In Unity, the time between frames
        /// follows the real frame rate.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, KeyValuePair<int, Action>> scenes = new Dictionary<string, KeyValuePair<int, Action>>();
        static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        static int suspended;
        static string sceneToLoad;

        /// <summary>Errors and exceptions logged since the last Reset, for the host and tests.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Runs after the Update messages of every frame (the tween engine).</summary>
        public static event Action LateTick;

        /// <summary>Raised by Reset, so the plug-in stand-ins drop what they were running.</summary>
        public static event Action Cleared;

        public static string ActiveSceneName { get; private set; }
        public static int ActiveSceneIndex { get; private set; }
        public static bool QuitRequested { get; internal set; }

        /// <summary>Every live GameObject, in creation order.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.ToArray(); }
        }

        /// <summary>Reads a setting: an environment variable, or the fallback.</summary>
        public static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static void RegisterScene(string name, int buildIndex, Action builder)
        {
            scenes[name] = new KeyValuePair<int, Action>(buildIndex, builder);
        }

        internal static bool HasScene(string name)
        {
            return scenes.ContainsKey(name);
        }

        /// <summary>Destroys every object, the kept ones too, and starts from nothing.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            sceneToLoad = null;
            suspended = 0;
            Errors.Clear();
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            if (Cleared != null)
            {
                Cleared();
            }
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadFirstScene(string name)
        {
            sceneToLoad = name;
            LoadPendingScene();
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            RunPendingStarts();
            // Frame itself sends only Start and Update to behaviours. Unity also sends FixedUpdate
            // and LateUpdate each frame, and this loop sends neither.
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || b.destroyed || !b.enabledNotified)
                    {
                        continue;
                    }
                    if (!b.started)
                    {
                        b.started = true;
                        SendMessage(b, "Start");
                    }
                    if (b.enabledNotified && !b.destroyed)
                    {
                        SendMessage(b, "Update");
                    }
                }
            }
            if (LateTick != null)
            {
                try
                {
                    LateTick();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given game seconds.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameTime - 0.0001f);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        /// <summary>Sends OnApplicationFocus and OnApplicationPause to every active behaviour.</summary>
        public static void SetFocus(bool focused)
        {
            foreach (Behaviour b in ActiveBehaviours())
            {
                SendMessage(b, "OnApplicationFocus", focused);
                SendMessage(b, "OnApplicationPause", !focused);
            }
        }

        static List<Behaviour> ActiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components)
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.enabledNotified && !b.destroyed)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        static void RunPendingStarts()
        {
            for (int pass = 0; pass < 8 && pendingStart.Count > 0; pass++)
            {
                Behaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Behaviour b in batch)
                {
                    if (!b.started && b.enabledNotified && !b.destroyed)
                    {
                        b.started = true;
                        SendMessage(b, "Start");
                    }
                }
            }
        }

        static void EndOfFrame()
        {
            for (int pass = 0; pass < 8 && destroyQueue.Count > 0; pass++)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            if (sceneToLoad != null)
            {
                LoadPendingScene();
            }
        }

        static void LoadPendingScene()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            KeyValuePair<int, Action> scene;
            if (!scenes.TryGetValue(name, out scene))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keptOnLoad && !go.destroyed)
                {
                    DestroyNow(go);
                }
            }
            ActiveSceneName = name;
            ActiveSceneIndex = scene.Key;
            BuildScene(scene.Value);
        }

        /// <summary>
        /// Runs a builder with the lifecycle held back, then wakes what it made, as a scene load
        /// does: every object exists and holds its references before any Awake runs.
        /// </summary>
        public static void BuildScene(Action builder)
        {
            suspended++;
            try
            {
                builder();
            }
            finally
            {
                suspended--;
            }
            if (suspended == 0)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.transform.parent == null)
                    {
                        RefreshTree(go);
                    }
                }
            }
        }

        internal static void RequestSceneLoad(string name)
        {
            sceneToLoad = name;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                RefreshBehaviour(b);
            }
        }

        /// <summary>Brings the messages of every behaviour under this object up to date.</summary>
        internal static void RefreshTree(GameObject go)
        {
            if (suspended > 0)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    RefreshBehaviour(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (suspended > 0 || b.destroyed || b.owner == null)
            {
                return;
            }
            bool active = b.owner.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                SendMessage(b, "Awake");
            }
            bool shouldRun = b.owner.activeInHierarchy && b.enabled && !b.destroyed;
            if (shouldRun && !b.enabledNotified)
            {
                b.enabledNotified = true;
                SendMessage(b, "OnEnable");
                if (!b.started)
                {
                    pendingStart.Add(b);
                }
            }
            else if (!shouldRun && b.enabledNotified)
            {
                b.enabledNotified = false;
                SendMessage(b, "OnDisable");
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.destroyed = true;
                objects.Remove(go);
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                return;
            }
            Component component = obj as Component;
            if (component != null && !(component is Transform))
            {
                DestroyComponent(component);
                component.owner.components.Remove(component);
                return;
            }
            // A Transform passed to Destroy reaches this line and is only flagged as destroyed. No
            // error is logged, and it stays on its object. Unity refuses to destroy a Transform
            // and logs an error instead.
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (b.enabledNotified)
                {
                    b.enabledNotified = false;
                    SendMessage(b, "OnDisable");
                }
                if (b.awoken)
                {
                    SendMessage(b, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        /// <summary>Sends a message by name, as Unity does, to any method of that name.</summary>
        public static void SendMessage(object target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            string key = type.FullName + ":" + message + ":" + argCount;
            MethodInfo method;
            if (messageCache.TryGetValue(key, out method))
            {
                return method;
            }
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length == argCount)
                    {
                        method = m;
                        break;
                    }
                }
                if (method != null)
                {
                    break;
                }
            }
            messageCache[key] = method;
            return method;
        }

        // ---- Instantiate: a deep clone of the object tree with its components' serialized
        // fields; references inside the tree point at the clones.

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original is ScriptableObject)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                SendMessage(copy, "OnEnable");
                return (T)(Object)copy;
            }
            GameObject source = original as GameObject;
            if (source == null)
            {
                source = ((Component)(Object)original).gameObject;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            RefreshTree(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            Type[] rect = source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
            suspended++;
            GameObject clone = new GameObject(source.name, rect);
            suspended--;
            clone.SetActiveSilently(source.activeSelf);
            clone.transform.CopyLocal(source.transform);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = clone.AddComponentSilently(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParentSilently(clone.transform);
            }
            return clone;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
                    }
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            // Any struct counts as serialized here, and arrays or lists nested inside arrays or
            // lists are copied too. Unity copies a custom struct only when it is marked
            // Serializable, and it does not serialize nested arrays or lists.
            return type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : value;
            }
            Type actual = value.GetType();
            if (actual.IsPrimitive || actual.IsEnum || value is string)
            {
                return value;
            }
            if (actual.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(actual.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), actual.GetElementType(), map), i);
                }
                return copy;
            }
            if (value is IList)
            {
                IList copy = (IList)Activator.CreateInstance(actual);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, null, map));
                }
                return copy;
            }
            object result = actual.IsValueType ? value : Activator.CreateInstance(actual, true);
            CopyFields(value, result, map);
            return result;
        }
    }
}
