// Stand-in for Unity's player services: Time (a fixed 1/60 s a frame), Input (keys and the
// pointer, fed by the host), Debug (to standard error), PlayerPrefs (one JSON file in the
// GAME_SAVE_DIR folder), Application (reachability from the GAME_ONLINE setting; OpenURL logs
// the page and sends the app to the background, and back on the next frame) and the serialization
// attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            // deltaTime is the step the host passes in, not measured time as in Unity, so each
            // frame advances by exactly that amount.
            deltaTime = step;
            time += step;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these seven keys exist here, unlike Unity's KeyCode, which names every key and
        /// mouse button.
        /// </summary>
        None, Escape, Space, Alpha1, Alpha2, LeftShift, Mouse0
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static bool pointerHeld, pointerQueued, pointerWasHeld;

        /// <summary>The pointer in screen pixels, set by the host.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>The host presses a key; GetKeyDown sees it during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            queued.Add(key);
        }

        /// <summary>The host holds or releases the pointer (a finger on the screen).</summary>
        public static void SetPointer(bool held)
        {
            pointerQueued = held;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && pointerHeld && !pointerWasHeld;
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is ever held here; Unity also reports buttons 1 and 2.
            return button == 0 && pointerHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !pointerHeld && pointerWasHeld;
        }

        internal static void BeginFrame()
        {
            down.UnionWith(queued);
            queued.Clear();
            pointerHeld = pointerQueued;
        }

        internal static void EndFrame()
        {
            down.Clear();
            pointerWasHeld = pointerHeld;
        }

        internal static void Reset()
        {
            queued.Clear();
            down.Clear();
            pointerHeld = pointerQueued = pointerWasHeld = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Messages go to standard error rather than to Unity's console and player log.
            Console.Error.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            // Unlike Unity, each error is also kept in Engine.Errors, which the tests assert to be
            // empty.
            Engine.Errors.Add(Convert.ToString(message));
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            LogError(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> store;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        static Dictionary<string, object> Store
        {
            get
            {
                if (store == null)
                {
                    // Prefs live in a JSON file under persistentDataPath, where Unity uses the
                    // platform's own prefs storage; JSON numbers come back as long or double,
                    // which is why the setters widen to those types.
                    store = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return store;
            }
        }

        /// <summary>Forgets what is in memory, so the next read comes from the file again.</summary>
        public static void Reload()
        {
            store = null;
        }

        public static void SetInt(string key, int value) { Store[key] = (long)value; }
        public static void SetFloat(string key, float value) { Store[key] = (double)value; }
        public static void SetString(string key, string value) { Store[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Store.TryGetValue(key, out value) && (value is long || value is double) ? Convert.ToInt32(value) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return Store.TryGetValue(key, out value) && (value is long || value is double) ? Convert.ToSingle(value) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Store.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void DeleteKey(string key) { Store.Remove(key); }
        public static void DeleteAll() { Store.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Store, Formatting.Indented));
        }
    }

    public enum NetworkReachability
    {
        NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
    }

    public enum RuntimePlatform
    {
        Android
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        public static string version
        {
            get { return Engine.Setting("GAME_VERSION", "1.0.0"); }
        }

        public static RuntimePlatform platform
        {
            // Fixed to Android on any machine, where Unity reports the platform actually running.
            get { return RuntimePlatform.Android; }
        }

        /// <summary>The folder of saves and files this machine keeps for the game.</summary>
        public static string persistentDataPath
        {
            get { return Engine.Setting("GAME_SAVE_DIR", Path.Combine(AppContext.BaseDirectory, "save")); }
        }

        /// <summary>The game's assets (the data folder).</summary>
        public static string dataPath
        {
            get { return Engine.Setting("GAME_ASSETS_DIR", Path.Combine(AppContext.BaseDirectory, "data")); }
        }

        /// <summary>Online unless the GAME_ONLINE setting is 0.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                return Engine.Setting("GAME_ONLINE", "1") == "0"
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        /// <summary>The page opens in the browser: the app goes to the background and comes back on a later frame.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            Engine.SetFocus(false);
            Action back = null;
            back = () =>
            {
                Engine.LateTick -= back;
                Engine.SetFocus(true);
            };
            Engine.LateTick += back;
        }

        /// <summary>Saves the prefs and stops the host's loop, as quitting the player does.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Always done here, where Unity reports a load that is still running as not done.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
