// Stand-in for Unity's player loop. The host program calls Engine.Load to build a scene (its objects
// wake up together once it is built, as a loaded scene does) and Engine.Frame to run one frame:
// fixed steps with physics, Start, Update, coroutines, tweens, end of frame, pending destroys.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), (MethodInfo, bool)> s_Messages = new Dictionary<(Type, string), (MethodInfo, bool)>();
        static int s_Loading;
        static float s_FixedAccumulator;

        /// <summary>Exceptions the scripts threw; the engine logs them and goes on, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Builds a scene: objects made inside build wake up (Awake, OnEnable) once it returns.</summary>
        public static void Load(string sceneName, Action build)
        {
            SceneManagement.SceneManager.s_Scenes[sceneName] = build;
            SceneManagement.SceneManager.s_ActiveName = sceneName;
            s_Loading++;
            try { build(); }
            finally { s_Loading--; }
            foreach (var mb in Behaviours.ToArray())
                if (!mb.m_Destroyed && !mb.gameObject.m_IsAsset && mb.gameObject.activeInHierarchy) Send(mb, "OnValidate");
            foreach (var mb in Behaviours.ToArray()) Wake(mb);
        }

        /// <summary>Builds assets (prefabs) that Resources serves; nothing in them wakes up.</summary>
        public static void LoadAssets(Action build)
        {
            int first = GameObjects.Count;
            s_Loading++;
            try { build(); }
            finally { s_Loading--; }
            foreach (var go in GameObjects.GetRange(first, GameObjects.Count - first))
                if (go.m_Transform.m_Parent == null) MarkAsset(go, true);
        }

        /// <summary>Destroys every object and clears the clock, input, tweens and registered assets.</summary>
        public static void Reset()
        {
            foreach (var go in GameObjects.ToArray())
                if (go.m_Transform.m_Parent == null) DestroyNow(go);
            GameObjects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            s_PendingDestroy.Clear();
            Exceptions.Clear();
            s_FixedAccumulator = 0;
            Time.Reset();
            Input.SetMouse(Vector3.zero, false);
            Input.EndFrame();
            Resources.s_Assets.Clear();
            DG.Tweening.DOTween.KillAllInternal();
            Physics2D.maxTranslationSpeed = 100;
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.s_Scenes.Clear();
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Frame(float seconds)
        {
            Time.BeginFrame(seconds);

            s_FixedAccumulator += Time.deltaTime;
            int steps = 0;
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f && steps < 10)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                steps++;
                // Only scripts that already had Start get FixedUpdate, and Start runs after these
                // steps, so a new script misses the fixed steps of its first frame; Unity calls
                // Start before a script's first FixedUpdate.
                foreach (var mb in Behaviours.ToArray()) if (Runs(mb)) Send(mb, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Resume(Coroutine.Wait.Fixed);
            }
            // At most ten fixed steps run per frame and any time left over is dropped; Unity
            // instead caps a frame's time with Time.maximumDeltaTime and runs the steps that time
            // allows.
            if (steps == 10) s_FixedAccumulator = 0;

            bool started;
            do
            {
                started = false;
                foreach (var mb in Behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.m_Started = true;
                    started = true;
                    Send(mb, "Start");
                }
            } while (started);

            // Only Update is sent, never LateUpdate; Unity calls LateUpdate on every running
            // script after Update and after the coroutines that yielded null.
            foreach (var mb in Behaviours.ToArray()) if (Runs(mb)) Send(mb, "Update");
            Resume(Coroutine.Wait.Frame);
            DG.Tweening.DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            Resume(Coroutine.Wait.EndOfFrame);

            FlushDestroy();
            SceneManagement.SceneManager.LoadPending();
            Input.EndFrame();
            PlayerPrefs.Flush();
        }

        static bool Runs(MonoBehaviour mb) => mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void Resume(Coroutine.Wait phase)
        {
            Coroutines.RemoveAll(c => c.m_Done);
            foreach (var co in Coroutines.ToArray()) if (co.Ready(phase)) co.Advance();
        }

        internal static void Register(GameObject go)
        {
            GameObjects.Add(go);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) Behaviours.Add(mb);
        }

        /// <summary>A component just added by AddComponent wakes up now when its object is live.</summary>
        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (s_Loading > 0 || mb.m_Awoken || mb.m_Destroyed || mb.gameObject.m_IsAsset || !mb.gameObject.activeInHierarchy) return;
            mb.m_Awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb) Wake(mb);
            foreach (var child in go.m_Transform.m_Children.ToArray()) WakeTree(child.gameObject);
        }

        internal static void MarkAsset(GameObject go, bool asset)
        {
            go.m_IsAsset = asset;
            foreach (var child in go.m_Transform.m_Children) MarkAsset(child.gameObject, asset);
        }

        /// <summary>Called when an object's activeInHierarchy flips.</summary>
        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (s_Loading > 0 || go.m_IsAsset) return;
            if (active)
            {
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (!mb.m_Awoken) Wake(mb);
                    else if (mb.enabled) Send(mb, "OnEnable");
                }
                foreach (var child in go.m_Transform.m_Children.ToArray())
                    if (child.gameObject.m_ActiveSelf) ActiveChanged(child.gameObject, true);
            }
            else
            {
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    mb.StopAllCoroutines();
                    if (mb.m_Awoken && mb.enabled) Send(mb, "OnDisable");
                }
                foreach (var child in go.m_Transform.m_Children.ToArray())
                    if (child.gameObject.m_ActiveSelf) ActiveChanged(child.gameObject, false);
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        static void FlushDestroy()
        {
            while (s_PendingDestroy.Count > 0)
            {
                var batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy && !go.m_IsAsset) ActiveChanged(go, false);
                    DestroyTree(go);
                    go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                    break;
                // Destroying a Transform here destroys its whole GameObject; Unity refuses to
                // destroy a Transform and logs an error instead.
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        mb.StopAllCoroutines();
                        if (mb.m_Awoken && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                        if (mb.m_Awoken) Send(mb, "OnDestroy");
                        Behaviours.Remove(mb);
                    }
                    c.gameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                    Behaviours.Remove(mb);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            GameObjects.Remove(go);
        }

        /// <summary>Calls a message method (Awake, Update, OnCollisionEnter2D ...) the script declares,
        /// at any access level; a thrown exception is logged and the loop goes on.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            var (method, takesArg) = Find(mb.GetType(), message);
            if (method == null) return;
            try
            {
                var result = method.Invoke(mb, takesArg ? new[] { arg } : null);
                if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>The message method and whether it takes the argument, looked up once per type.</summary>
        static (MethodInfo, bool) Find(Type type, string message)
        {
            if (s_Messages.TryGetValue((type, message), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found.Item1 == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != message || m.GetParameters().Length > 1) continue;
                    found = (m, m.GetParameters().Length == 1);
                    break;
                }
            }
            return s_Messages[(type, message)] = found;
        }

        internal static bool Loading => s_Loading > 0;
        internal static void BeginLoad() { s_Loading++; }
        internal static void EndLoad() { s_Loading--; }
    }
}
