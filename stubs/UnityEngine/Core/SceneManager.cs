// Engine stand-in: UnityEngine.SceneManagement. There are no scene files: a scene loaded by name holds what the code
// that loads it creates. A Single load destroys the objects not kept by DontDestroyOnLoad; loads run at the start of the
// next frame, and LoadSceneAsync's operation is done then.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal static readonly Scene None = new Scene();

        internal int handleValue;
        internal string nameValue;

        public int handle
        {
            get { return handleValue; }
        }

        public string name
        {
            get { return nameValue; }
        }

        public bool isLoaded
        {
            get { return handleValue != 0 && SceneManager.IsLoaded(this); }
        }

        public int buildIndex
        {
            get { return -1; }
        }

        public string path
        {
            get { return nameValue; }
        }

        public bool IsValid()
        {
            return handleValue != 0;
        }

        public GameObject[] GetRootGameObjects()
        {
            return Headless.RootObjects(this).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handleValue == b.handleValue;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handleValue != b.handleValue;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).handleValue == handleValue;
        }

        public override int GetHashCode()
        {
            return handleValue;
        }
    }

    public static class SceneManager
    {
        private class PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        private static readonly List<Scene> loaded = new List<Scene>();
        private static readonly List<PendingLoad> pending = new List<PendingLoad>();
        private static int nextHandle = 2;
        private static Scene active;

        internal static readonly Scene DontDestroyScene = new Scene { handleValue = -1, nameValue = "DontDestroyOnLoad" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            Reset();
        }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            active = new Scene { handleValue = 1, nameValue = "Boot" };
            loaded.Add(active);
        }

        internal static bool IsLoaded(Scene scene)
        {
            return scene.handleValue == -1 || loaded.Contains(scene);
        }

        public static int sceneCount
        {
            get { return loaded.Count; }
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!loaded.Contains(scene))
            {
                return false;
            }
            Scene previous = active;
            active = scene;
            if (activeSceneChanged != null)
            {
                activeSceneChanged(previous, scene);
            }
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            return loaded[index];
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (Scene scene in loaded)
            {
                if (scene.name == name)
                {
                    return scene;
                }
            }
            return Scene.None;
        }

        public static void LoadScene(string scene_name)
        {
            LoadScene(scene_name, LoadSceneMode.Single);
        }

        public static void LoadScene(string scene_name, LoadSceneMode mode)
        {
            pending.Add(new PendingLoad { name = scene_name, mode = mode, operation = new AsyncOperation() });
        }

        public static AsyncOperation LoadSceneAsync(string scene_name)
        {
            return LoadSceneAsync(scene_name, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string scene_name, LoadSceneMode mode)
        {
            PendingLoad load = new PendingLoad { name = scene_name, mode = mode, operation = new AsyncOperation() };
            pending.Add(load);
            return load.operation;
        }

        public static AsyncOperation UnloadSceneAsync(string scene_name)
        {
            AsyncOperation operation = new AsyncOperation();
            Unload(GetSceneByName(scene_name));
            operation.Complete();
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            AsyncOperation operation = new AsyncOperation();
            Unload(scene);
            operation.Complete();
            return operation;
        }

        private static void Unload(Scene scene)
        {
            if (!loaded.Contains(scene))
            {
                return;
            }
            Headless.DestroySceneObjects(scene);
            loaded.Remove(scene);
            if (active == scene && loaded.Count > 0)
            {
                active = loaded[0];
            }
            if (sceneUnloaded != null)
            {
                sceneUnloaded(scene);
            }
        }

        internal static void ProcessPendingLoads()
        {
            while (pending.Count > 0)
            {
                PendingLoad load = pending[0];
                if (!load.operation.allowSceneActivation)
                {
                    return;
                }
                pending.RemoveAt(0);
                Scene scene = new Scene { handleValue = nextHandle++, nameValue = load.name };
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (Scene old in loaded.ToArray())
                    {
                        Unload(old);
                    }
                    loaded.Clear();
                    loaded.Add(scene);
                    Scene previous = active;
                    active = scene;
                    Time.MarkLevelLoad();
                    if (activeSceneChanged != null)
                    {
                        activeSceneChanged(previous, scene);
                    }
                }
                else
                {
                    loaded.Add(scene);
                }
                if (sceneLoaded != null)
                {
                    UnityAction<Scene, LoadSceneMode> before = sceneLoaded;
                    before(scene, load.mode);
                    // The scene's objects, made by its loading code here, subscribe in their Awake, which Unity runs
                    // before this event: they hear this load too.
                    foreach (Delegate added in (sceneLoaded == null ? new Delegate[0] : sceneLoaded.GetInvocationList()).Except(before.GetInvocationList()))
                    {
                        ((UnityAction<Scene, LoadSceneMode>)added)(scene, load.mode);
                    }
                }
                load.operation.Complete();
            }
        }
    }
}
