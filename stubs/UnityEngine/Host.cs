// Stand-in for the Unity player itself: the scene, the frame loop (input, Start and Update, coroutines,
// tweens, end-of-frame destroys, scene loads), messages by reflection, and the hooks the host
// (example/ and tests/) uses to register scenes and prefabs, feed input, run frames and read the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Action<GameObject>> prefabFills = new Dictionary<string, Action<GameObject>>();
        static readonly List<KeyValuePair<Type, string>> leftEmpty = new List<KeyValuePair<Type, string>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static int buildingPrefab;
        internal static string pendingScene;
        static int frameCount;
        static double clock;   // Time.time, summed without float drift

        // Input for the next frame.
        static readonly List<KeyCode> pressed = new List<KeyCode>();
        static readonly HashSet<KeyCode> holding = new HashSet<KeyCode>();
        static bool[] mouseNext = new bool[3];
        static Vector3 mouseNextPosition;
        static float scrollNext;
        static Touch[] touchesNext;

        public static string activeScene = "";
        public static float step = 0.1f;
        public static bool quit;

        // Exceptions thrown by the game's messages and coroutines (logged and swallowed, as Unity does).
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string path, Action<GameObject> fill)
        {
            prefabFills[path] = fill;
            prefabs.Remove(path);
        }

        // A serialized field that the scene leaves empty: it is not filled with a blank object.
        public static void LeaveEmpty(Type type, string field) => leftEmpty.Add(new KeyValuePair<Type, string>(type, field));

        internal static bool IsLeftEmpty(Type owner, FieldInfo field) => leftEmpty.Any(e => e.Value == field.Name && (e.Key == field.DeclaringType || e.Key.IsAssignableFrom(owner)));

        // Destroys everything at once and clears the stand-in's state; registrations are kept.
        public static void Reset()
        {
            DestroyAll();
            DG.Tweening.DOTween.KillAll();
            foreach (var prefab in prefabs.Values) DestroyNow(prefab);
            prefabs.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            exceptions.Clear();
            Cloner.filling.Clear();
            buildingPrefab = 0;
            pendingScene = null;
            activeScene = "";
            quit = false;
            frameCount = 0;
            clock = 0;
            Time.time = 0f;
            PlayerPrefs.values.Clear();
            pressed.Clear();
            holding.Clear();
            mouseNext = new bool[3];
            mouseNextPosition = Vector3.zero;
            scrollNext = 0f;
            touchesNext = null;
            ApplyInput();   // twice: nothing held, then nothing let go either
            ApplyInput();
            Input.touchesGiven = false;
        }

        static void DestroyAll()
        {
            // OnDestroy may make new objects; those go too.
            for (int pass = 0; pass < 3 && roots.Count > 0; pass++)
            {
                foreach (var go in roots.ToArray()) DestroyNow(go);
            }
            coroutines.RemoveAll(c => c.owner == null);
        }

        // Destroys every scene object, then builds the named scene with its registered builder.
        public static void LoadScene(string name)
        {
            pendingScene = null;
            DestroyAll();
            activeScene = name;
            if (scenes.TryGetValue(name, out var build)) build();
            else Debug.LogError("Scene '" + name + "' is not registered");
        }

        public static void Frame()
        {
            RunDestroys();   // what a call between frames (a tap, the host) destroyed goes first, as at the end of its frame
            frameCount++;
            clock += Time.deltaTime;
            Time.time = (float)clock;
            ApplyInput();
            var behaviours = SceneObjects(false).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in behaviours)
            {
                if (mb.isOn && !mb.destroyed && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (var mb in behaviours)
            {
                if (mb.isOn && !mb.destroyed && mb.started) Call(mb, "Update");
            }
            RunCoroutines();
            DG.Tweening.DOTween.Step(Time.deltaTime);
            RunDestroys();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        static void RunDestroys()
        {
            for (int i; (i = destroyQueue.FindIndex(e => e.Value <= Time.time + 1e-4f)) >= 0;)
            {
                var obj = destroyQueue[i].Key;
                destroyQueue.RemoveAt(i);
                DestroyNow(obj);
            }
        }

        // Runs frames for the given time (stops early when the game quits).
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / step - 1e-3);
            for (int i = 0; i < frames && !quit; i++) Frame();
        }

        // Down on the next frame (held during it), up on the frame after.
        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static void HoldKey(KeyCode key, bool held)
        {
            if (held) holding.Add(key);
            else holding.Remove(key);
        }

        public static void Mouse(int button, bool held, Vector3 position)
        {
            mouseNext[button] = held;
            mouseNextPosition = position;
        }

        public static void Scroll(float amount) => scrollNext = amount;

        public static void Touches(params Touch[] touches)
        {
            touchesNext = touches;
            Input.touchesGiven = true;
        }

        static void ApplyInput()
        {
            var now = new HashSet<KeyCode>(holding);
            foreach (var key in pressed.ToArray())
            {
                // A key still down from the last press is let up first; its next press comes a frame later.
                if (!Input.held.Contains(key) && now.Add(key)) pressed.Remove(key);
            }
            Input.down = new HashSet<KeyCode>(now.Except(Input.held));
            Input.up = new HashSet<KeyCode>(Input.held.Except(now));
            Input.held = now;
            for (int b = 0; b < 3; b++)
            {
                Input.mouseDown[b] = mouseNext[b] && !Input.mouseHeld[b];
                Input.mouseUp[b] = !mouseNext[b] && Input.mouseHeld[b];
                Input.mouseHeld[b] = mouseNext[b];
            }
            Input.mouse = mouseNextPosition;
            Input.scroll = scrollNext;
            scrollNext = 0f;
            Input.touches = touchesNext ?? new Touch[0];
            touchesNext = null;
        }

        // The scene's objects depth first (only active ones when asked).
        internal static List<GameObject> SceneObjects(bool activeOnly)
        {
            var list = new List<GameObject>();
            void Walk(GameObject go)
            {
                if (go.destroyed || (activeOnly && !go.activeSelfFlag)) return;
                list.Add(go);
                foreach (var child in go.transform.children) Walk(child.gameObject);
            }
            foreach (var root in roots) Walk(root);
            return list;
        }

        // The text of every enabled text component on an active object, in hierarchy order, empty ones left out.
        public static List<string> ScreenText()
        {
            var texts = new List<string>();
            foreach (var go in SceneObjects(true))
            {
                foreach (var c in go.components)
                {
                    if (c is ScreenTextComponent shown && shown.enabledFlag)
                    {
                        var text = shown.text;
                        if (!string.IsNullOrEmpty(text)) texts.Add(text);
                    }
                }
            }
            return texts;
        }

        // The names of the buttons (2D Toolkit items) on active objects, in hierarchy order.
        public static List<string> Buttons() => SceneObjects(true).Where(go => go.GetComponent<tk2dUIItem>() != null).Select(go => go.name).ToList();

        // A tap on the named active object: its button's click, or the given message.
        public static bool Tap(string objectName, string message)
        {
            var go = GameObject.Find(objectName);
            if (go == null)
            {
                Console.WriteLine("no object " + objectName);
                return false;
            }
            if (!string.IsNullOrEmpty(message)) return go.Send(message);
            var item = go.GetComponent<tk2dUIItem>();
            if (item == null)
            {
                Console.WriteLine("no button on " + objectName);
                return false;
            }
            try
            {
                item.SimulateClick();
            }
            catch (Exception e)
            {
                Report(e);
                return false;
            }
            return true;
        }

        internal static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out var go) && go != null) return go;
            buildingPrefab++;
            try
            {
                go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                prefabs[path] = go;
                if (prefabFills.TryGetValue(path, out var fill)) fill(go);
            }
            finally
            {
                buildingPrefab--;
            }
            return go;
        }

        internal static void SetPrefab(GameObject go, bool prefab)
        {
            go.prefab = prefab;
            foreach (var child in go.transform.children) SetPrefab(child.gameObject, prefab);
        }

        // Brings the messages of a subtree up to date after a change of activity, place or enabling.
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray()) RefreshComponent(c);
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        // Awake once the object is active in the scene, then OnEnable / OnDisable as it turns on or off.
        internal static void RefreshComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if ((object)mb == null || mb.destroyed) return;
            var go = mb.gameObject;
            if (!mb.awoken && go.inScene && go.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool on = mb.awoken && !mb.destroyed && go.inScene && go.activeInHierarchy && mb.enabledFlag;
            if (on && !mb.isOn)
            {
                mb.isOn = true;
                Call(mb, "OnEnable");
            }
            else if (!on && mb.isOn)
            {
                mb.isOn = false;
                Call(mb, "OnDisable");
                if (!go.inScene || !go.activeInHierarchy) StopCoroutines(mb);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying a Transform is not allowed: " + obj.name);
                return;
            }
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                void Collect(GameObject g)
                {
                    all.Add(g);
                    foreach (var child in g.transform.children) Collect(child.gameObject);
                }
                Collect(go);
                var behaviours = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (var mb in behaviours)
                {
                    if (mb.isOn)
                    {
                        mb.isOn = false;
                        Call(mb, "OnDisable");
                    }
                }
                foreach (var mb in behaviours)
                {
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                go.transform.Detach();
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.isOn)
                    {
                        mb.isOn = false;
                        Call(mb, "OnDisable");
                    }
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // The most-derived instance method of that name without parameters, public or private.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (methods.TryGetValue(key, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
            }
            methods[key] = found;
            return found;
        }

        // Calls a message if the component has it (false if not); its exceptions are logged, as Unity does.
        internal static bool Call(Component c, string name)
        {
            var method = FindMethod(c.GetType(), name);
            if (method == null) return false;
            try
            {
                var result = method.Invoke(c, null);
                if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogError(e);
        }

        // Runs a coroutine up to its next yield and notes what it waits for.
        internal static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    // Whoever waits for this one goes on at once.
                    foreach (var waiting in coroutines.ToArray())
                    {
                        if (!waiting.done && ReferenceEquals(waiting.waitFor, co)) Step(waiting);
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Report(e);
                return;
            }
            var current = co.routine.Current;
            co.yieldFrame = frameCount;
            if (current is System.Collections.IEnumerator nested) current = co.owner.StartCoroutine(nested);
            if (current is WaitForSeconds wait) co.waitUntil = Time.time + wait.seconds;
            co.waitFor = current;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WWW www:
                    return frameCount > co.yieldFrame && www.Finish();   // the next frame, once the answer is in
                case Coroutine other:
                    return other.done;
                case WaitForSeconds _:
                    return frameCount > co.yieldFrame && Time.time >= co.waitUntil - 1e-4f;
                default:
                    return frameCount > co.yieldFrame;
            }
        }

        static void RunCoroutines()
        {
            for (int i = 0; i < coroutines.Count; i++)
            {
                var co = coroutines[i];
                if (co.done) continue;
                var go = co.owner.gameObject;
                if (co.owner == null || !go.inScene || !go.activeInHierarchy) co.done = true;
                else if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines)
            {
                if (ReferenceEquals(co.owner, mb)) co.done = true;
            }
        }
    }
}
