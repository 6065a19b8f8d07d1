// Stand-in for Unity's runtime services: Time, Input (fed by the host), Screen (a portrait phone),
// Application, PlayerPrefs (kept in a file under persistentDataPath), Resources (prefabs the host
// registers, files under the game's Resources folder), SceneManager and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// In Unity this follows the real clock; here it advances only by the seconds the host
        /// passes to BeginFrame.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            realtimeSinceStartup += seconds;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        static bool s_Held, s_WasHeld;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Unity reports every mouse button; this stub tracks only button 0, so any other button
        /// always reads false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Held && !s_WasHeld;
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonUp(int button) => button == 0 && !s_Held && s_WasHeld;

        /// <summary>The host moves the pointer (screen pixels) and holds or releases button 0.</summary>
        public static void SetMouse(Vector3 screenPosition, bool held)
        {
            mousePosition = screenPosition;
            s_Held = held;
        }

        internal static void EndFrame() { s_WasHeld = s_Held; }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real display size; this stub always gives 1242 by 2688.
        /// </summary>
        public static int width => 1242;
        public static int height => 2688;
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Unity derives this path from the company and product names; this stub uses
                // PERSISTENT_DATA_PATH or a fixed folder under the user profile, creating it on
                // every read.
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "water-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Unity opens the URL; this stub only prints it to the console.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps prefs in platform storage; this stub keeps them in a JSON file that is
        /// written only on Save, Flush or Reload.
        /// </summary>
        static Dictionary<string, JsonElement> s_Values;
        static string s_Path;
        static bool s_Dirty;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values != null && path == s_Path) return s_Values;
                s_Path = path;
                s_Values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                    : new Dictionary<string, JsonElement>();
                return s_Values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            s_Dirty = true;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            s_Dirty = true;
            Flush();
        }

        internal static void Flush()
        {
            if (!s_Dirty || s_Values == null) return;
            s_Dirty = false;
            File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Values));
        }

        /// <summary>Forgets what is in memory; the next read loads the file again.</summary>
        internal static void Reload()
        {
            Flush();
            s_Values = null;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text => m_Text;
    }

    public class AsyncOperation : YieldInstruction { }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The host registers an asset (a prefab or other object) under a Resources path.</summary>
        public static void Register(string path, Object asset)
        {
            s_Assets[path] = asset;
            if (asset is GameObject go) Engine.MarkAsset(go, true);
        }

        public static T Load<T>(string path) where T : Object
        {
            if (s_Assets.TryGetValue(path, out var asset))
            {
                if (asset is T t) return t;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
                return null;
            }
            var file = FindFile(path);
            if (file == null) return null;
            if (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object))
            {
                if (IsImage(file)) return typeof(T) == typeof(Object) ? (T)(Object)LoadTexture(file) : null;
                return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            if (!IsImage(file)) return null;
            if (typeof(T) == typeof(Texture2D)) return (T)(Object)LoadTexture(file);
            if (typeof(T) == typeof(Sprite))
            {
                var tex = LoadTexture(file);
                return (T)(Object)Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            return null;
        }

        /// <summary>
        /// Unity frees unreferenced assets; this stub frees nothing and returns a new
        /// AsyncOperation.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static bool IsImage(string file) => file.EndsWith(".png", StringComparison.OrdinalIgnoreCase);

        static Texture2D LoadTexture(string file)
        {
            var tex = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
            tex.LoadImage(File.ReadAllBytes(file));
            return tex;
        }

        static string FindFile(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            var parts = path.Replace('\\', '/').Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir)) return null;
                bool last = i == parts.Length - 1;
                string next = null;
                if (last)
                {
                    foreach (var f in Directory.GetFiles(dir))
                        if (string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta")) { next = f; break; }
                }
                else
                {
                    foreach (var d in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                }
                if (next == null) return null;
                dir = next;
            }
            return dir;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Unity's JsonUtility fills public and [SerializeField] fields only; System.Text.Json here
        /// also sets public properties and leaves private [SerializeField] fields untouched.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_Options);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name => m_Name;

        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            if (m_Name == null) return roots.ToArray();
            foreach (var go in Engine.GameObjects)
                if (!go.m_IsAsset && go.transform.m_Parent == null) roots.Add(go);
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static string s_ActiveName;
        static string s_Pending;

        /// <summary>At the end of the frame, once the old objects are gone, the pending scene is built.</summary>
        internal static void LoadPending()
        {
            if (s_Pending == null) return;
            var name = s_Pending;
            s_Pending = null;
            Engine.Load(name, s_Scenes[name]);
        }

        public static Scene GetActiveScene() => new Scene { m_Name = s_ActiveName ?? "" };

        /// <summary>Destroys the scene's objects and builds the scene again.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var go in Engine.GameObjects.ToArray())
                if (!go.m_IsAsset && go.transform.m_Parent == null) Object.Destroy(go);
            s_Pending = sceneName;
        }
    }
}
