// Headless stand-in for UnityEngine used to run SwimFish: the host (frame loop, lifecycle, coroutines, screen file), time, assets, prefs, log.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        static List<Coroutine> routines = new List<Coroutine>();
        static List<Object> toDestroy = new List<Object>();
        static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static List<string> clicks = new List<string>();
        static Dictionary<int, string> typed = new Dictionary<int, string>();
        static ConcurrentQueue<string> posted = new ConcurrentQueue<string>();
        static List<string> guiItems = new List<string>();
        static int frameCount;
        static float lastScreenWrite = -1;
        static bool quit;

        public static bool IsQuit { get { return quit; } }

        public static void AddPrefab(string path, params Type[] scripts)
        {
            GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
            prefab.scripts = scripts;
            prefabs[path] = prefab;
        }

        internal static GameObject Prefab(string path)
        {
            GameObject prefab;
            prefabs.TryGetValue(path, out prefab);
            return prefab;
        }

        public static void Post(string line) { posted.Enqueue(line); }
        public static void ClickButton(string caption) { clicks.Add(caption); }
        public static void TypeText(int index, string text) { typed[index] = text; }

        public static void Run(int fps = 30)
        {
            Stopwatch clock = Stopwatch.StartNew();
            for (long n = 1; ; n++)
            {
                string line;
                while (posted.TryDequeue(out line))
                {
                    if (line.StartsWith("click ")) ClickButton(line.Substring(6));
                    else if (line.StartsWith("type "))
                    {
                        string[] parts = line.Substring(5).Split(new char[] { ' ' }, 2);
                        int index;
                        if (int.TryParse(parts[0], out index)) TypeText(index, parts.Length > 1 ? parts[1] : string.Empty);
                    }
                }
                if (!Frame()) return;
                int wait = (int)(n * 1000 / fps - clock.ElapsedMilliseconds);
                if (wait > 0) Thread.Sleep(wait);
            }
        }

        /// <summary>
        /// A frame here sends Start, Update and OnGUI and steps coroutines, but it sends no
        /// LateUpdate or FixedUpdate, which Unity also calls.
        /// </summary>
        public static bool Frame()
        {
            if (quit) return false;
            frameCount++;
            Time.NextFrame();
            Coroutine[] waiting = routines.ToArray();

            // Start before the first Update, then Update
            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (!Live(b)) continue;
                // Start and Update are interleaved per behaviour, so a later behaviour's Start can
                // run after an earlier one's Update in the same frame, whereas Unity runs every
                // pending Start before any Update.
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                if (Live(b)) Call(b, "Update");
            }

            foreach (Coroutine r in waiting)
            {
                if (r.done) continue;
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy) Stop(r);
                else if (Time.time >= r.waitUntil) Step(r);
            }

            // OnGUI, with the clicks and typing the host part queued
            GUI.Items = new List<string>();
            GUI.Clicks = clicks;
            clicks = new List<string>();
            GUI.Typed = typed;
            typed = new Dictionary<int, string>();
            GUI.TextAreaCount = 0;
            // OnGUI runs once per frame here, whereas Unity can call it several times per frame,
            // once per GUI event.
            foreach (MonoBehaviour b in Behaviours.ToArray())
                if (b.started && Live(b)) Call(b, "OnGUI");
            guiItems = GUI.Items;

            foreach (Object o in toDestroy.ToArray())
                DestroyNow(o);
            toDestroy.Clear();

            WriteScreen();
            return !quit;
        }

        static bool Live(MonoBehaviour b)
        {
            // A disabled behaviour is not awakened here, whereas Unity calls Awake on a disabled
            // script as long as its GameObject is active.
            if (b == null || !b.enabled || !b.gameObject.activeInHierarchy) return false;
            if (b.awoken) return true;
            Awake(b);
            return Live(b);
        }

        internal static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
        }

        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        // runs a message method (public or private, also on base classes); an exception is logged as Unity does
        internal static void Call(MonoBehaviour b, string name)
        {
            string key = b.GetType().FullName + ":" + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine r = new Coroutine();
            r.owner = owner;
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return r;
        }

        // runs a coroutine to its next yield: null or a number waits a frame, WaitForSeconds waits scaled time, an IEnumerator nests
        static void Step(Coroutine r)
        {
            try
            {
                while (r.stack.Count > 0 && !r.done)
                {
                    IEnumerator top = r.stack.Peek();
                    if (!top.MoveNext())
                    {
                        r.stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator)
                    {
                        r.stack.Push((IEnumerator)top.Current);
                        continue;
                    }
                    WaitForSeconds w = top.Current as WaitForSeconds;
                    // Any other yielded value, a Coroutine included, waits one frame here, whereas
                    // Unity makes a yielded Coroutine wait until that coroutine ends.
                    r.waitUntil = w != null ? Time.time + w.seconds : 0;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            Stop(r);
        }

        static void Stop(Coroutine r)
        {
            r.done = true;
            routines.Remove(r);
        }

        internal static void StopInactiveRoutines()
        {
            foreach (Coroutine r in routines.ToArray())
                if (!r.owner.gameObject.activeInHierarchy) Stop(r);
        }

        internal static void Destroy(Object obj)
        {
            if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.gameObject.components.Remove(c);
                Destroyed(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            Objects.Remove(go);
            foreach (Component c in go.components)
                Destroyed(c);
            go.destroyed = true;
        }

        static void Destroyed(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                // OnDestroy comes here without a prior OnDisable, which Unity sends first to an
                // enabled script on an active object.
                if (b.awoken) Call(b, "OnDestroy");
                Behaviours.Remove(b);
                foreach (Coroutine r in routines.ToArray())
                    if (r.owner == b) Stop(r);
            }
            c.destroyed = true;
        }

        internal static void Quit()
        {
            if (quit) return;
            quit = true;
            foreach (MonoBehaviour b in Behaviours.ToArray())
                if (b != null) Call(b, "OnApplicationQuit");
        }

        // what a person would see: the resolution, the shown prefab copies (panels) and their blank marks, textured objects, text meshes, this frame's GUI, the sounds playing
        public static string ScreenText()
        {
            StringBuilder sb = new StringBuilder();
            List<AudioSource> sounds = new List<AudioSource>();
            sb.Append("frame " + frameCount + " screen=" + Screen.width + "x" + Screen.height + "\n");
            foreach (GameObject o in Objects.ToArray())
                if (o.transform.parent == null) Draw(o, o.name, sb, sounds);
            foreach (string item in guiItems)
                sb.Append(item + "\n");
            foreach (AudioSource a in sounds)
                sb.Append("[sound] " + (a.clip != null ? a.clip.name : string.Empty) + " volume=" + F(a.volume) + (a.loop ? " loop" : string.Empty) + "\n");
            return sb.ToString();
        }

        static void Draw(GameObject o, string path, StringBuilder sb, List<AudioSource> sounds)
        {
            if (!o.activeSelf) return;
            if (o.copyRoot) sb.Append(path + "\n");
            else if (o.inCopy && o.components.Count == 1 && o.transform.children.Count == 0)
                sb.Append(path + " pos=(" + F(o.transform.position.x) + "," + F(o.transform.position.y) + ")\n");
            foreach (Component c in o.components)
            {
                Renderer r = c as Renderer;
                if (r != null && r.enabled && r.mat != null && r.mat.mainTexture != null)
                    sb.Append(path + " texture=" + r.mat.mainTexture.name + " pos=(" + F(o.transform.position.x) + "," + F(o.transform.position.y) + ")\n");
                TextMesh t = c as TextMesh;
                if (t != null && !string.IsNullOrEmpty(t.text))
                    sb.Append(path + " text=\"" + t.text + "\"\n");
                Camera cam = c as Camera;
                if (cam != null && cam.enabled)
                    sb.Append("[camera] " + path + "\n");
                AudioSource a = c as AudioSource;
                if (a != null && a.isPlaying)
                    sounds.Add(a);
            }
            foreach (Transform child in o.transform.children.ToArray())
                Draw(child.gameObject, path + "/" + child.name, sb, sounds);
        }

        static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }

        static void WriteScreen()
        {
            string path = Environment.GetEnvironmentVariable("SWIMFISH_SCREEN");
            if (string.IsNullOrEmpty(path) || !quit && Time.realtimeSinceStartup < lastScreenWrite + 0.1f) return;
            lastScreenWrite = Time.realtimeSinceStartup;
            File.WriteAllText(path + ".tmp", ScreenText());
            File.Move(path + ".tmp", path, true);
        }
    }

    public static class Time
    {
        static Stopwatch clock = Stopwatch.StartNew();
        static float lastFrame = -1;
        static float scaled, delta;

        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        public static float time { get { return scaled; } }
        public static float deltaTime { get { return delta; } }
        public static float timeScale { get; set; } = 1f;

        internal static void NextFrame()
        {
            float now = realtimeSinceStartup;
            if (lastFrame < 0) lastFrame = now;
            // deltaTime is not capped here, whereas Unity clamps it to Time.maximumDeltaTime, a
            // third of a second by default, so after a long stall delta here can be several
            // seconds.
            delta = (now - lastFrame) * timeScale;
            lastFrame = now;
            scaled += delta;
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // a prefab of the asset table, else a blank placeholder named by its path
        public static Object Load(string path)
        {
            GameObject prefab = Host.Prefab(path);
            if (prefab != null) return prefab;
            Object asset;
            // Unity returns null for a path with no asset, whereas here every unknown path gets a
            // placeholder, cached so that repeat loads return the same object.
            if (!assets.TryGetValue(path, out asset))
            {
                asset = path.StartsWith("Audio/") ? (Object)new AudioClip() : new Texture2D();
                asset.name = path;
                assets[path] = asset;
            }
            return asset;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string FilePath { get { return Environment.GetEnvironmentVariable("SWIMFISH_PREFS") ?? "PlayerPrefs.txt"; } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                        if (line.IndexOf('=') > 0) prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                return prefs;
            }
        }

        static void Set(string key, string value)
        {
            Prefs[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in prefs)
                lines.Add(kv.Key + "=" + kv.Value);
            // Each set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or a normal quit writes them.
            File.WriteAllLines(FilePath, lines);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string s;
            int v;
            return Prefs.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string s;
            float v;
            return Prefs.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
    }

    public static class Application
    {
        public static void Quit() { Host.Quit(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }
}
