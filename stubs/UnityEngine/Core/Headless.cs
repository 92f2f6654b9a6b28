// Engine stand-in: the headless player loop. Headless is the one name Unity does not have: the start and the tests
// drive frames, keys and folders through it. It sends the messages (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy), runs the BeforeSceneLoad methods before the first object, runs coroutines, advances time, destroys objects at the end of the frame and
// loads scenes by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the player's state in static lists shared with GameObject: each new GameObject
    /// registers itself here, and the first registration runs the before-scene-load methods, which
    /// Reset lets happen again. Lifecycle messages are found by reflection, cached per type, name
    /// and argument count, and sent as objects are added, activated, enabled or destroyed. Unlike
    /// Unity, the default persistent data folder is one fixed folder under the system temp path,
    /// not one per company and product.
    /// </summary>
    public static class Headless
    {
        private class RoutineState
        {
            public MonoBehaviour owner;
            public IEnumerator root;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object waitFor;
            public float resumeTime;
            public bool endOfFrame;
            public int lastStepFrame = -1;
            public Coroutine handle;
        }

        private struct PendingDestroy
        {
            public Object target;
            public float time;
        }

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Object> assets = new List<Object>();
        private static readonly List<RoutineState> routines = new List<RoutineState>();
        private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        private static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        private static bool inFrame;
        private static bool bootSceneStarted;

        public const float DefaultFrameTime = 1f / 60f;

        /// <summary>Folder whose files Resources.Load reads (Assets/Resources).</summary>
        public static string ResourcesPath = FindResourcesPath();

        /// <summary>The folder behind Application.persistentDataPath.</summary>
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "headless-player");

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Returns the first Assets/Resources folder found walking up from the working directory,
        /// then from the app base folder, else that path under the working directory even if it is
        /// missing; Unity instead merges every folder named Resources anywhere under Assets.
        /// </summary>
        private static string FindResourcesPath()
        {
            foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                DirectoryInfo directory = new DirectoryInfo(start);
                while (directory != null)
                {
                    string candidate = Path.Combine(directory.FullName, "Assets", "Resources");
                    if (Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                    directory = directory.Parent;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
        }

        /// <summary>Runs one frame of delta_time seconds (scaled by Time.timeScale).</summary>
        public static void Frame(float delta_time = DefaultFrameTime)
        {
            inFrame = true;
            Time.Advance(delta_time);
            Input.BeginFrame();
            SceneManager.ProcessPendingLoads();
            foreach (MonoBehaviour behaviour in RunningBehaviours())
            {
                if (!behaviour.started && IsRunning(behaviour))
                {
                    behaviour.started = true;
                    object result = InvokeMessage(behaviour, "Start", null);
                    if (result is IEnumerator)
                    {
                        StartCoroutine(behaviour, (IEnumerator)result);
                    }
                }
            }
            // FixedUpdate runs once per Frame whatever delta_time is, unlike Unity, which runs it
            // as many times as Time.fixedDeltaTime steps fit into the elapsed time, which can be
            // zero or several.
            foreach (MonoBehaviour behaviour in RunningBehaviours())
            {
                BindMessages(behaviour);
                if (behaviour.fixedUpdateMessage != null && behaviour.started && IsRunning(behaviour))
                {
                    Call(behaviour.fixedUpdateMessage);
                }
            }
            Triggers.Step();
            foreach (MonoBehaviour behaviour in RunningBehaviours())
            {
                if (behaviour.updateMessage != null && behaviour.started && IsRunning(behaviour))
                {
                    Call(behaviour.updateMessage);
                }
            }
            StepRoutines(false);
            foreach (MonoBehaviour behaviour in RunningBehaviours())
            {
                if (behaviour.lateUpdateMessage != null && behaviour.started && IsRunning(behaviour))
                {
                    Call(behaviour.lateUpdateMessage);
                }
            }
            // OnGUI is called once per frame here, unlike Unity, which calls it several times per
            // frame, once for each GUI event such as layout, repaint and input.
            foreach (MonoBehaviour behaviour in RunningBehaviours())
            {
                if (behaviour.started && IsRunning(behaviour) && FindMessage(behaviour.GetType(), "OnGUI", 0) != null)
                {
                    GUILayout.textFieldCount = 0;
                    InvokeMessage(behaviour, "OnGUI", null);
                }
            }
            GUILayout.typedFields.Clear();
            GUILayout.clickedButtons.Clear();
            StepRoutines(true);
            ProcessDestroys();
            inFrame = false;
        }

        /// <summary>Runs count frames.</summary>
        public static void Frames(int count, float delta_time = DefaultFrameTime)
        {
            for (int i = 0; i < count; i++)
            {
                Frame(delta_time);
            }
        }

        /// <summary>Runs frames until the condition holds or max_frames pass; returns whether it held.</summary>
        public static bool FramesUntil(Func<bool> condition, int max_frames, float delta_time = DefaultFrameTime)
        {
            for (int i = 0; i < max_frames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frame(delta_time);
            }
            return condition();
        }

        /// <summary>Holds a key down from the next frame on, until Release.</summary>
        public static void Press(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>Lets a key go from the next frame on.</summary>
        public static void Release(KeyCode key)
        {
            Input.Release(key);
        }

        /// <summary>Types text: Input.inputString holds it in the next frame.</summary>
        public static void Type(string text)
        {
            Input.QueueText(text);
        }

        /// <summary>Types text into a GUILayout text field (numbered in the order OnGUI lays them out) for the next frame.</summary>
        public static void TypeInGUIField(int field, string text)
        {
            GUILayout.typedFields[field] = text;
        }

        /// <summary>Clicks the GUILayout button of that text in the next frame.</summary>
        public static void ClickGUIButton(string text)
        {
            GUILayout.clickedButtons.Add(text);
        }

        /// <summary>Moves the mouse pointer.</summary>
        public static void SetMousePosition(Vector3 position)
        {
            Input.mousePositionValue = position;
        }

        /// <summary>Destroys every object, forgets scenes, time, keys and loaded assets: a fresh player.</summary>
        public static void Reset()
        {
            foreach (GameObject game_object in gameObjects.ToArray())
            {
                if (!game_object.isDestroyed && game_object.transform.parent == null)
                {
                    DestroyNow(game_object);
                }
            }
            gameObjects.Clear();
            assets.Clear();
            routines.Clear();
            pendingDestroys.Clear();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Resources.ClearCache();
            Triggers.Reset();
            QuitRequested = false;
            bootSceneStarted = false;
            GUILayout.typedFields.Clear();
            GUILayout.clickedButtons.Clear();
            Application.ResetPlatform();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        internal static void Register(GameObject game_object)
        {
            if (!bootSceneStarted)
            {
                bootSceneStarted = true;
                RunBeforeSceneLoadMethods();
            }
            gameObjects.Add(game_object);
        }

        /// <summary>
        /// As the player does before its first scene loads: runs the scripts' static methods marked
        /// [RuntimeInitializeOnLoadMethod(BeforeSceneLoad)].
        /// </summary>
        private static void RunBeforeSceneLoadMethods()
        {
            try
            {
                Assembly.Load("Assembly-CSharp");
            }
            catch (IOException)
            {
            }
            // Only the assembly named Assembly-CSharp is searched, unlike Unity, which also runs
            // such methods from other loaded script assemblies, such as those of assembly
            // definitions and packages.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetName().Name != "Assembly-CSharp")
                {
                    continue;
                }
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attribute != null && attribute.loadType == RuntimeInitializeLoadType.BeforeSceneLoad)
                        {
                            method.Invoke(null, null);
                        }
                    }
                }
            }
        }

        internal static void RegisterAsset(Object asset)
        {
            assets.Add(asset);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject game_object in gameObjects.ToArray())
            {
                if (!game_object.isDestroyed && IsInScene(game_object))
                {
                    yield return game_object;
                }
            }
        }

        internal static bool IsInScene(GameObject game_object)
        {
            return game_object.scene.handle != 0;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool include_inactive)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject game_object in LiveGameObjects())
                {
                    if (include_inactive || game_object.activeInHierarchy)
                    {
                        yield return game_object;
                    }
                }
                yield break;
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
            {
                foreach (GameObject game_object in LiveGameObjects())
                {
                    if (!include_inactive && !game_object.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component component in game_object.components.ToArray())
                    {
                        if (!component.isDestroyed && type.IsInstanceOfType(component))
                        {
                            yield return component;
                        }
                    }
                }
            }
            foreach (Object asset in assets.ToArray())
            {
                if (!asset.isDestroyed && type.IsInstanceOfType(asset))
                {
                    yield return asset;
                }
            }
        }

        private static List<MonoBehaviour> RunningBehaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            int live = 0;
            for (int i = 0; i < gameObjects.Count; i++)
            {
                GameObject game_object = gameObjects[i];
                if (game_object.isDestroyed)
                {
                    continue;
                }
                gameObjects[live++] = game_object;
                if (!IsInScene(game_object) || !game_object.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in game_object.components)
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.enabled)
                    {
                        result.Add(behaviour);
                    }
                }
            }
            gameObjects.RemoveRange(live, gameObjects.Count - live);
            return result;
        }

        private static bool IsRunning(MonoBehaviour behaviour)
        {
            return !behaviour.isDestroyed && behaviour.enabled && behaviour.gameObject != null && behaviour.gameObject.activeInHierarchy;
        }

        private static void Call(Action message)
        {
            try
            {
                message();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        private static MethodInfo FindMessage(Type type, string method_name, int parameter_count)
        {
            string key = type.FullName + ":" + method_name + ":" + parameter_count;
            MethodInfo found;
            if (messageCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type current = type; current != null && current != typeof(MonoBehaviour) && current != typeof(object); current = current.BaseType)
            {
                foreach (MethodInfo method in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == method_name && method.GetParameters().Length == parameter_count && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            messageCache[key] = found;
            return found;
        }

        private static void BindMessages(MonoBehaviour behaviour)
        {
            if (behaviour.messagesBound)
            {
                return;
            }
            behaviour.messagesBound = true;
            behaviour.updateMessage = BindMessage(behaviour, "Update");
            behaviour.lateUpdateMessage = BindMessage(behaviour, "LateUpdate");
            behaviour.fixedUpdateMessage = BindMessage(behaviour, "FixedUpdate");
        }

        private static Action BindMessage(MonoBehaviour behaviour, string method_name)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), method_name, 0);
            if (method == null)
            {
                return null;
            }
            if (method.ReturnType == typeof(void))
            {
                return (Action)method.CreateDelegate(typeof(Action), behaviour);
            }
            return delegate { method.Invoke(behaviour, null); };
        }

        /// <summary>Calls a message method by name on a behaviour; exceptions are logged, as in Unity.</summary>
        internal static object InvokeMessage(Component component, string method_name, object value)
        {
            MethodInfo method = FindMessage(component.GetType(), method_name, 0);
            object[] arguments = null;
            if (value != null || method == null)
            {
                MethodInfo with_argument = FindMessage(component.GetType(), method_name, 1);
                if (with_argument != null)
                {
                    method = with_argument;
                    arguments = new object[] { value };
                }
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(component, arguments);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException ?? exception);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
            return null;
        }

        internal static bool SendMessage(Component component, string method_name, object value)
        {
            if (FindMessage(component.GetType(), method_name, 0) == null && FindMessage(component.GetType(), method_name, 1) == null)
            {
                return false;
            }
            InvokeMessage(component, method_name, value);
            return true;
        }

        private static void Awake(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                InvokeMessage(behaviour, "Awake", null);
            }
        }

        private static void Enable(Behaviour behaviour)
        {
            if (!behaviour.enabledSent && !behaviour.isDestroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enabledSent = true;
                InvokeMessage(behaviour, "OnEnable", null);
            }
        }

        private static void Disable(Behaviour behaviour)
        {
            if (behaviour.enabledSent)
            {
                behaviour.enabledSent = false;
                InvokeMessage(behaviour, "OnDisable", null);
            }
        }

        internal static void OnComponentAdded(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && IsInScene(component.gameObject) && component.gameObject.activeInHierarchy)
            {
                Awake(behaviour);
                Enable(behaviour);
            }
        }

        internal static void SendAwakeAndEnable(GameObject game_object)
        {
            if (!IsInScene(game_object) || !game_object.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in game_object.components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isDestroyed && game_object.activeInHierarchy)
                {
                    Awake(behaviour);
                    Enable(behaviour);
                }
            }
            foreach (Transform child in game_object.transform.children.ToArray())
            {
                SendAwakeAndEnable(child.gameObject);
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject game_object, bool active)
        {
            if (!IsInScene(game_object))
            {
                return;
            }
            if (active)
            {
                SendAwakeAndEnable(game_object);
            }
            else
            {
                SendDisable(game_object);
            }
        }

        private static void SendDisable(GameObject game_object)
        {
            foreach (Component component in game_object.components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                {
                    Disable(behaviour);
                    if (behaviour is MonoBehaviour)
                    {
                        StopAllCoroutines((MonoBehaviour)behaviour);
                    }
                }
            }
            foreach (Transform child in game_object.transform.children.ToArray())
            {
                SendDisable(child.gameObject);
            }
        }

        internal static void OnBehaviourEnabledChanged(Behaviour behaviour, bool enabled)
        {
            Behaviour mono = behaviour;
            if (!IsInScene(behaviour.gameObject))
            {
                return;
            }
            if (enabled)
            {
                Awake(mono);
                Enable(mono);
            }
            else
            {
                Disable(mono);
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            pendingDestroys.Add(new PendingDestroy { target = target, time = Time.time + delay });
        }

        private static void ProcessDestroys()
        {
            if (pendingDestroys.Count == 0)
            {
                return;
            }
            List<PendingDestroy> due = pendingDestroys.FindAll(pending => pending.time <= Time.time);
            pendingDestroys.RemoveAll(pending => pending.time <= Time.time);
            foreach (PendingDestroy pending in due)
            {
                if (!pending.target.isDestroyed)
                {
                    DestroyNow(pending.target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            GameObject game_object = target as GameObject;
            if (game_object != null)
            {
                if (game_object.activeInHierarchy)
                {
                    SendDisable(game_object);
                }
                SendDestroy(game_object);
                game_object.transform.DetachFromParent();
                return;
            }
            Component component = target as Component;
            if (component != null)
            {
                if (component is Transform)
                {
                    DestroyNow(component.gameObject);
                    return;
                }
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    Disable(behaviour);
                    StopAllCoroutines(behaviour);
                    if (behaviour.awoken)
                    {
                        InvokeMessage(behaviour, "OnDestroy", null);
                    }
                }
                component.isDestroyed = true;
                if (component.gameObject != null)
                {
                    component.gameObject.RemoveComponent(component);
                }
                return;
            }
            if (target is ScriptableObject)
            {
                InvokeMessage(null, target, "OnDisable");
                InvokeMessage(null, target, "OnDestroy");
            }
            target.isDestroyed = true;
            assets.Remove(target);
        }

        internal static void InvokeAssetMessage(Object target, string method_name)
        {
            InvokeMessage(null, target, method_name);
        }

        private static void InvokeMessage(object unused, Object target, string method_name)
        {
            MethodInfo method = FindMessage(target.GetType(), method_name, 0);
            if (method != null)
            {
                try
                {
                    method.Invoke(target, null);
                }
                catch (TargetInvocationException exception)
                {
                    Debug.LogException(exception.InnerException ?? exception);
                }
            }
        }

        private static void SendDestroy(GameObject game_object)
        {
            foreach (Transform child in game_object.transform.children.ToArray())
            {
                SendDestroy(child.gameObject);
            }
            foreach (Component component in game_object.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    StopAllCoroutines(behaviour);
                    if (behaviour.awoken && IsInScene(game_object))
                    {
                        InvokeMessage(behaviour, "OnDestroy", null);
                    }
                }
                component.isDestroyed = true;
            }
            game_object.isDestroyed = true;
        }

        internal static void DestroySceneObjects(Scene scene)
        {
            foreach (GameObject game_object in gameObjects.ToArray())
            {
                if (!game_object.isDestroyed && game_object.transform.parent == null && game_object.sceneOf.handle == scene.handle)
                {
                    DestroyNow(game_object);
                }
            }
        }

        internal static List<GameObject> RootObjects(Scene scene)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject game_object in gameObjects)
            {
                if (!game_object.isDestroyed && game_object.transform.parent == null && game_object.sceneOf.handle == scene.handle)
                {
                    result.Add(game_object);
                }
            }
            return result;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "null" : owner.name) + "' is inactive!");
                return null;
            }
            RoutineState state = new RoutineState();
            state.owner = owner;
            state.root = routine;
            state.stack.Push(routine);
            state.handle = new Coroutine();
            state.lastStepFrame = Time.frameCount;
            routines.Add(state);
            Step(state);
            return state.handle;
        }

        internal static IEnumerator InvokeLater(MonoBehaviour owner, string method_name, float time, float repeat_rate)
        {
            yield return new WaitForSeconds(time);
            InvokeMessage(owner, method_name, null);
            while (repeat_rate >= 0)
            {
                yield return new WaitForSeconds(repeat_rate);
                InvokeMessage(owner, method_name, null);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (RoutineState state in routines.ToArray())
            {
                if (state.owner == owner && state.root == routine)
                {
                    Finish(state);
                }
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            foreach (RoutineState state in routines.ToArray())
            {
                if (state.handle == routine && routine != null)
                {
                    Finish(state);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (RoutineState state in routines.ToArray())
            {
                if (ReferenceEquals(state.owner, owner))
                {
                    Finish(state);
                }
            }
        }

        private static void Finish(RoutineState state)
        {
            state.handle.isDone = true;
            routines.Remove(state);
        }

        private static bool IsReady(RoutineState state, bool end_of_frame)
        {
            if (state.endOfFrame != end_of_frame)
            {
                return false;
            }
            object wait = state.waitFor;
            if (wait == null)
            {
                return true;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= state.resumeTime;
            }
            if (wait is WaitForSecondsRealtime)
            {
                return Time.realtimeSinceStartup >= state.resumeTime;
            }
            if (wait is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)wait).keepWaiting;
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).isDone;
            }
            if (wait is AsyncOperation)
            {
                return ((AsyncOperation)wait).isDone;
            }
            // A yielded WaitForFixedUpdate is not singled out, so it resumes like null after the
            // next Update, unlike Unity, which resumes it after the fixed step.
            return true;
        }

        private static void StepRoutines(bool end_of_frame)
        {
            foreach (RoutineState state in routines.ToArray())
            {
                if (!routines.Contains(state) || state.lastStepFrame == Time.frameCount && !end_of_frame)
                {
                    continue;
                }
                if (state.owner == null || !state.owner.gameObject.activeInHierarchy)
                {
                    Finish(state);
                    continue;
                }
                if (IsReady(state, end_of_frame))
                {
                    state.lastStepFrame = Time.frameCount;
                    Step(state);
                }
            }
        }

        private static void Step(RoutineState state)
        {
            state.waitFor = null;
            state.endOfFrame = false;
            while (state.stack.Count > 0)
            {
                IEnumerator top = state.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    Finish(state);
                    return;
                }
                if (!routines.Contains(state))
                {
                    return;
                }
                if (!more)
                {
                    state.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    state.stack.Push((IEnumerator)current);
                    continue;
                }
                state.waitFor = current;
                if (current is WaitForSeconds)
                {
                    state.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                }
                else if (current is WaitForSecondsRealtime)
                {
                    state.resumeTime = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)current).waitTime;
                }
                else if (current is WaitForEndOfFrame)
                {
                    state.endOfFrame = inFrame;
                }
                return;
            }
            Finish(state);
        }
    }
}
