// Stand-in for the Unity engine's player loop (no Unity here). It keeps the scene's root objects,
// sends the messages by name, runs frames, coroutines and invokes, loads the scenes that the host
// registers, and gives the host and the tests the calls they need: run a frame, press a key,
// register a scene or a resource, build an asset, start clean.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Pending
        {
            public MonoBehaviour owner;
            public string name;
            public float at;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public object wait;
            public float until;
            public int frame;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int building;
        internal static int assetMode;
        internal static int frame;
        internal static float realTime;
        internal static string activeScene = "";
        static string sceneToLoad;

        // Where Debug.Log, Application.OpenURL and the scene loads print.
        public static Action<string> Output = Console.WriteLine;
        // Exceptions thrown by the scripts' messages, logged and passed over as Unity does.
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested;
        public static string PrefsPath = "PlayerPrefs.txt";

        public static void Reset(int seed = 0)
        {
            foreach (GameObject go in roots.ToArray())
            {
                MarkDestroyed(go);
            }
            roots.Clear();
            routines.Clear();
            invokes.Clear();
            loads.Clear();
            scenes.Clear();
            resources.Clear();
            Errors.Clear();
            Physics2D.touching.Clear();
            Input.Clear();
            building = assetMode = frame = 0;
            realTime = Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            activeScene = "";
            sceneToLoad = null;
            QuitRequested = false;
            Screen.width = 1920;
            Screen.height = 1080;
            Random.generator = new System.Random(seed);
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        internal static Object LoadResource(string path)
        {
            resources.TryGetValue(path, out Object asset);
            return asset;
        }

        // Builds an asset (a prefab): it stays out of every scene and gets no messages.
        public static T BuildAsset<T>(Func<T> build)
        {
            assetMode++;
            try
            {
                return build();
            }
            finally
            {
                assetMode--;
            }
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void Press(KeyCode key)
        {
            Input.Queue(key, true);
        }

        public static void Release(KeyCode key)
        {
            Input.Queue(key, false);
        }

        public static void Type(char c)
        {
            Input.QueueChar(c);
        }

        public static IEnumerable<GameObject> SceneRoots
        {
            get { return roots.ToArray(); }
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root.transform, all);
            }
            return all;
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray())
            {
                Collect(child, all);
            }
        }

        internal static List<T> Live<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in AllObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is T t && c.live)
                    {
                        found.Add(t);
                    }
                }
            }
            return found;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in roots.ToArray())
            {
                if (!go.keep)
                {
                    Destroy(go);
                }
            }
            activeScene = name;
            building++;
            try
            {
                scenes[name]();
            }
            finally
            {
                building--;
            }
            foreach (GameObject go in roots.ToArray())
            {
                WakeTree(go);
            }
            Output("scene " + name);
        }

        internal static void RequestLoad(string name)
        {
            sceneToLoad = name;
        }

        public static void RunFrame(float seconds)
        {
            frame++;
            realTime += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            foreach (AsyncOperation op in loads)
            {
                // In this stub, progress jumps to 0.9 in the first frame after a load starts,
                // whereas Unity's rises as the scene loads.
                op.progress = 0.9f;
            }
            Physics2D.Step();
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.live && mb.enabled && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.live && mb.enabled && mb.started)
                {
                    Send(mb, "Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (Due(r))
                {
                    Step(r);
                }
            }
            foreach (Pending p in invokes.ToArray())
            {
                if (Time.time >= p.at && invokes.Remove(p))
                {
                    // A missing method makes Call throw MissingMethodException out of RunFrame.
                    // Unity's Invoke only logs an error for a method it can't find.
                    Call(p.owner, p.name);
                }
            }
            foreach (ParticleSystem system in Live<ParticleSystem>())
            {
                system.Run();
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.wait is WaitForEndOfFrame)
                {
                    Step(r);
                }
            }
            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.allowSceneActivation && op.progress >= 0.9f)
                {
                    loads.Remove(op);
                    sceneToLoad = op.sceneName;
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                // An inactive owner gets null with nothing logged, whereas Unity logs an error
                // when a coroutine is started on an inactive object.
                return null;
            }
            Routine r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        // In game time, in real time, or in a later frame; a WaitForEndOfFrame waits for the frame's end.
        static bool Due(Routine r)
        {
            if (r.wait is WaitForSeconds)
            {
                return Time.time >= r.until;
            }
            if (r.wait is WaitForSecondsRealtime)
            {
                return realTime >= r.until;
            }
            return !(r.wait is WaitForEndOfFrame) && frame > r.frame;
        }

        static void Step(Routine r)
        {
            if (!routines.Contains(r))
            {
                return;
            }
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Error(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.wait = r.body.Current;
            r.frame = frame;
            if (r.wait is WaitForSeconds w)
            {
                r.until = Time.time + w.seconds;
            }
            else if (r.wait is WaitForSecondsRealtime rt)
            {
                r.until = realTime + rt.seconds;
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        // Calls a message by name where the component declares it; an exception is logged.
        internal static object Send(Component c, string name, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException);
                return null;
            }
        }

        internal static object Call(MonoBehaviour owner, string name, params object[] args)
        {
            if (Method(owner.GetType(), name) == null)
            {
                throw new MissingMethodException(owner.GetType().Name, name);
            }
            return Send(owner, name, args);
        }

        static void Error(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        // Awake once, then OnEnable, for each component of an object that is now active.
        internal static void Wake(Component c)
        {
            if (c.destroyed || c.live || !c.go.activeInHierarchy)
            {
                return;
            }
            c.live = true;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour)
                {
                    Send(c, "Awake");
                }
            }
            if (c is Behaviour b && b.enabled && !b.enableSent && c.live)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
            if (c.live)
            {
                c.Activated();
            }
        }

        static void WakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    WakeTree(child.gameObject);
                }
            }
        }

        static void SleepTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!c.live)
                {
                    continue;
                }
                c.live = false;
                if (c is Behaviour b && b.enableSent)
                {
                    b.enableSent = false;
                    Send(b, "OnDisable");
                }
                routines.RemoveAll(r => r.owner == (object)c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SleepTree(child.gameObject);
            }
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            bool now = go.activeInHierarchy;
            if (building > 0 || now == before)
            {
                return;
            }
            if (now)
            {
                WakeTree(go);
            }
            else
            {
                SleepTree(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.live)
            {
                return;
            }
            if (b.enabled && !b.enableSent)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
            else if (!b.enabled && b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
        }

        // OnDisable of its enabled components, then it and its children are gone.
        internal static void Destroy(Object o)
        {
            if (o == null)
            {
                return;
            }
            GameObject go = o as GameObject;
            if (go == null)
            {
                // A destroyed component is only marked here: it gets no OnDisable or OnDestroy and
                // is not removed from its object. Unity sends both messages and removes the
                // component at the end of the frame.
                o.destroyed = true;
                return;
            }
            // The object leaves the scene at once, mid-frame, and gets no OnDestroy. Unity defers
            // the removal until the frame's update loop ends and sends OnDestroy.
            SleepTree(go);
            if (go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
            }
            roots.Remove(go);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                routines.RemoveAll(r => r.owner == (object)c);
                invokes.RemoveAll(p => p.owner == (object)c);
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }
}
