// Stand-in for Unity's API (engine loop and the stand-in's hooks): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Runs what Unity's player runs: object lifecycles, the frame loop, coroutines, destroys and scene loads.
    public static class Engine
    {
        internal sealed class SceneData
        {
            public readonly string name;

            public SceneData(string name)
            {
                this.name = name;
            }
        }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, double due)> destroyQueue = new List<(Object, double)>();
        private static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static SceneData activeScene = new SceneData("");
        private static SceneData dontDestroyScene = new SceneData("DontDestroyOnLoad");
        private static SceneData building;
        private static List<GameObject> buildCreated;
        internal static GameObject constructingOwner;

        // ---- Public hooks ----

        // Live objects of the running scenes and DontDestroyOnLoad ones; never prefabs or destroyed ones.
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(g => !g.destroyed && !g.IsPrefab).ToList(); }
        }

        // One 0.02 s frame.
        public static void Frame()
        {
            Time.Advance();
            RunStarts();
            // FixedUpdate and the physics step run exactly once per frame here whenever timeScale
            // is above zero, while Unity runs them zero or more times per frame, as many times as
            // fixed timesteps fit into the scaled time that has passed.
            if (Time.timeScale > 0f)
            {
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            ProcessDestroys();
            ProcessAsyncLoads();
        }

        // Frames until that much unscaled time has passed.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.FrameSeconds - 1e-6);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // A prefab: kept out of the running scene, never updated, no messages. Children parented
        // under it are part of it. Instantiate makes live copies.
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.prefabRoot = true;
            return prefab;
        }

        // Destroys every object (OnDisable/OnDestroy run), forgets them, and starts again from time 0
        // with an empty scene. Scene registrations stay; sceneLoaded handlers are dropped.
        public static void Reset()
        {
            DestroyGameObject(objects.Where(g => !g.destroyed && !g.IsPrefab && g.transform.parentTransform is null).ToArray());
            objects.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            asyncLoads.Clear();
            building = null;
            buildCreated = null;
            activeScene = new SceneData("");
            dontDestroyScene = new SceneData("DontDestroyOnLoad");
            SceneManager.ClearSceneLoaded();
            Time.Reset();
            Application.isQuitting = false;
        }

        // Calls the named message with one argument (or none if the method takes none) on every
        // MonoBehaviour of go that declares it, enabled or not, as Unity sends physics messages.
        internal static void Send(GameObject go, string message, object arg)
        {
            if (go == null || go.IsPrefab || go.pending || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour behaviour && !behaviour.destroyed && behaviour.awoken)
                {
                    Call(behaviour, message, arg);
                }
            }
        }

        // ---- Objects and lifecycle ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.scene = building ?? activeScene;
            if (building != null)
            {
                go.pending = true;
                buildCreated.Add(go);
            }
        }

        internal static void Added(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            Refresh(behaviour);
        }

        // Brings a behaviour's messages in line with its state: Awake once when its object is first
        // active in the hierarchy, then OnEnable/OnDisable as enabled && activeInHierarchy changes.
        internal static void Refresh(MonoBehaviour b)
        {
            GameObject go = b.gameObject;
            if (b.destroyed || go.destroyed || go.destroying || go.pending || go.IsPrefab)
            {
                return;
            }
            if (!b.awoken && go.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            bool wanted = b.awoken && b.enabled && go.activeInHierarchy && !b.destroyed && !go.destroying;
            if (wanted && !b.onEnabled)
            {
                b.onEnabled = true;
                Call(b, "OnEnable", null);
                if (!b.started && !b.startQueued)
                {
                    b.startQueued = true;
                    pendingStarts.Add(b);
                }
            }
            else if (!wanted && b.onEnabled)
            {
                b.onEnabled = false;
                Call(b, "OnDisable", null);
            }
        }

        private static void RefreshHierarchy(GameObject root)
        {
            foreach (GameObject g in Hierarchy(root))
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour b)
                    {
                        Refresh(b);
                    }
                }
            }
        }

        // The object and all its descendants, parents first.
        private static List<GameObject> Hierarchy(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                list.Add(t.gameObject);
                for (int i = t.children.Count - 1; i >= 0; i--)
                {
                    stack.Push(t.children[i]);
                }
            }
            return list;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfValue == value)
            {
                return;
            }
            go.activeSelfValue = value;
            if (go.destroyed || go.pending || go.IsPrefab)
            {
                return;
            }
            RefreshHierarchy(go);
            if (!value)
            {
                // Deactivating an object stops the coroutines of everything now inactive under it.
                foreach (GameObject g in Hierarchy(go))
                {
                    if (!g.activeInHierarchy)
                    {
                        foreach (Component c in g.components)
                        {
                            if (c is MonoBehaviour b)
                            {
                                StopCoroutines(b);
                            }
                        }
                    }
                }
            }
        }

        internal static void Reparent(Transform child, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(child.parentTransform, parent))
            {
                return;
            }
            for (Transform t = parent; t is not null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, child))
                {
                    Debug.LogError("Cannot parent " + child.name + " under its own child.");
                    return;
                }
            }
            Vector3 worldPosition = child.position;
            float worldAngle = child.WorldAngle;
            child.parentTransform?.children.Remove(child);
            child.parentTransform = parent;
            if (parent is not null)
            {
                parent.children.Add(child);
                foreach (GameObject g in Hierarchy(child.gameObject))
                {
                    g.scene = parent.gameObject.scene;
                }
            }
            // Only the world position and the angle are kept here, while Unity's SetParent with
            // worldPositionStays also keeps the world scale.
            if (worldPositionStays)
            {
                child.position = worldPosition;
                child.localAngle = worldAngle - (parent is null ? 0f : parent.WorldAngle);
            }
            RefreshHierarchy(child.gameObject);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parentTransform is not null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            foreach (GameObject g in Hierarchy(go))
            {
                g.scene = dontDestroyScene;
            }
        }

        // ---- Messages ----

        // The method of that name on the most derived type declaring it (any visibility), taking
        // no argument or one.
        private static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            messages[(type, name)] = found;
            return found;
        }

        private static void Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = FindMessage(b.GetType(), name);
            if (m == null)
            {
                return;
            }
            ParameterInfo[] parameters = m.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
            {
                if (arg != null && !parameters[0].ParameterType.IsInstanceOfType(arg))
                {
                    return;
                }
                args = new[] { arg };
            }
            object result;
            try
            {
                result = m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return;
            }
            // A Start (or other message) written as a coroutine runs as one.
            if (result is IEnumerator routine)
            {
                StartCoroutine(b, routine);
            }
        }

        private static void Broadcast(string name)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.onEnabled && b.started)
                {
                    Call(b, name, null);
                }
            }
        }

        // Start runs once, before the first FixedUpdate/Update after the behaviour is enabled.
        private static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    b.startQueued = false;
                    if (b.destroyed || b.started || !b.onEnabled)
                    {
                        continue;   // queued again at its next OnEnable
                    }
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy || owner.gameObject.IsPrefab)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        // Runs the routine to its next yield and notes what it waits for.
        private static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.done)
            {
                return;
            }
            if (!more)
            {
                Finish(co);
                return;
            }
            object current = co.routine.Current;
            co.waitingOn = current;
            if (current is WaitForSeconds wait)
            {
                co.resumeAt = Time.timeValue + wait.seconds;
            }
            else if (current is IEnumerator nested && !(current is CustomYieldInstruction))
            {
                co.waitingOn = StartCoroutine(co.owner, nested);
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            // Whoever waits on this one goes on at once, if it has not run this frame.
            foreach (Coroutine waiter in coroutines.ToArray())
            {
                if (!waiter.done && ReferenceEquals(waiter.waitingOn, co) && waiter.lastFrame < Time.frameCount)
                {
                    Step(waiter);
                }
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.waitingOn)
            {
                case null:
                    return true;
                case WaitForSeconds _:
                    return Time.timeValue >= co.resumeAt - 1e-6;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine other:
                    return other.done;
                case AsyncOperation load:
                    return load.isDone;
                default:
                    return true;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.lastFrame >= Time.frameCount)
                {
                    continue;
                }
                bool ready;
                try
                {
                    ready = Ready(co);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    continue;
                }
                if (ready)
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(co => co.done);
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target == null)
            {
                return;
            }
            destroyQueue.Add((target, Time.timeValue + delay));
        }

        private static void ProcessDestroys()
        {
            // OnDestroy may destroy more; those go too if due.
            for (int round = 0; round < 100; round++)
            {
                List<(Object target, double due)> due = destroyQueue.Where(e => e.due <= Time.timeValue + 1e-6).ToList();
                if (due.Count == 0)
                {
                    break;
                }
                destroyQueue.RemoveAll(e => e.due <= Time.timeValue + 1e-6);
                foreach ((Object target, double _) in due)
                {
                    DestroyNow(target);
                }
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyNow(Object target)
        {
            if (target == null)
            {
                return;
            }
            switch (target)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject (" + t.name + ") instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    target.destroyed = true;
                    break;
            }
        }

        // OnDisable for the whole hierarchy, then OnDestroy, then all of it is gone. A scene's
        // roots go together, so no OnDisable finds another object of the scene already gone.
        private static void DestroyGameObject(params GameObject[] roots)
        {
            roots = roots.Where(root => !root.destroying && !root.destroyed).ToArray();
            List<GameObject> all = roots.SelectMany(Hierarchy).ToList();
            foreach (GameObject g in all)
            {
                g.destroying = true;
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.onEnabled)
                    {
                        b.onEnabled = false;
                        Call(b, "OnDisable", null);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                    {
                        Call(b, "OnDestroy", null);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour b)
                    {
                        StopCoroutines(b);
                    }
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
            foreach (GameObject root in roots)
            {
                root.transform.parentTransform?.children.Remove(root.transform);
                root.transform.parentTransform = null;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.onEnabled)
                {
                    b.onEnabled = false;
                    Call(b, "OnDisable", null);
                }
                if (b.awoken && !b.destroyed)
                {
                    Call(b, "OnDestroy", null);
                }
                StopCoroutines(b);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // ---- Scenes ----

        // Destroys the old scene's objects (not DontDestroyOnLoad ones), builds the new scene with
        // Awake/OnEnable held back until the builder returns, then wakes it object by object and
        // raises sceneLoaded. Starts run at the next frame.
        internal static void LoadScene(string name, Action build)
        {
            SceneData old = activeScene;
            DestroyGameObject(objects.Where(g => g.scene == old && !g.destroyed && !g.IsPrefab && g.transform.parentTransform is null).ToArray());
            objects.RemoveAll(g => g.destroyed || (g.scene == old && g.IsPrefab));
            behaviours.RemoveAll(b => b.destroyed);

            SceneData scene = new SceneData(name);
            activeScene = scene;
            List<GameObject> made = new List<GameObject>();
            building = scene;
            buildCreated = made;
            try
            {
                build();
            }
            finally
            {
                building = null;
                buildCreated = null;
            }
            Wake(made);
            Console.WriteLine("[Scene] Loaded " + name);
            SceneManager.RaiseSceneLoaded(scene);
            // As when Unity loads a scene within a frame: what the scene destroyed in Awake is gone
            // before any Start.
            ProcessDestroys();
        }

        // Lets held-back objects get their messages, object by object in the order they were made.
        internal static void Wake(List<GameObject> made)
        {
            foreach (GameObject g in made)
            {
                g.pending = false;
            }
            foreach (GameObject g in made)
            {
                if (g.destroyed)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour b)
                    {
                        Refresh(b);
                    }
                }
            }
        }

        internal static bool Building => building != null;

        internal static AsyncOperation StartAsyncLoad(string name)
        {
            AsyncOperation load = new AsyncOperation(name);
            asyncLoads.Add(load);
            return load;
        }

        // A load whose activation was allowed in an earlier frame is swapped in now.
        private static void ProcessAsyncLoads()
        {
            foreach (AsyncOperation load in asyncLoads.ToArray())
            {
                if (load.allowSceneActivation && load.activationFrame < Time.frameCount)
                {
                    asyncLoads.Remove(load);
                    LoadScene(load.sceneName, SceneManager.Builder(load.sceneName));
                    load.progress = 1f;
                    load.isDone = true;
                }
            }
        }
    }
}
