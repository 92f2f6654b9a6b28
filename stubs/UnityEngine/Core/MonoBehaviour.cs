// Engine stand-in: UnityEngine.MonoBehaviour and ScriptableObject, plain and headless. Messages and coroutines run in Headless's frame loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Headless.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string method_name)
        {
            return StartCoroutine(method_name, null);
        }

        public Coroutine StartCoroutine(string method_name, object value)
        {
            IEnumerator routine = Headless.InvokeMessage(this, method_name, value) as IEnumerator;
            return routine == null ? null : StartCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Headless.StopCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Headless.StopCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Headless.StopAllCoroutines(this);
        }

        public void Invoke(string method_name, float time)
        {
            Headless.StartCoroutine(this, Headless.InvokeLater(this, method_name, time, -1f));
        }

        public void InvokeRepeating(string method_name, float time, float repeat_rate)
        {
            Headless.StartCoroutine(this, Headless.InvokeLater(this, method_name, time, repeat_rate));
        }

        /// <summary>
        /// Stops every coroutine on this behaviour, not only pending Invoke calls as Unity's
        /// CancelInvoke does, so routines started with StartCoroutine end too.
        /// </summary>
        public void CancelInvoke()
        {
            Headless.StopAllCoroutines(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(System.Type type)
        {
            ScriptableObject instance = (ScriptableObject)System.Activator.CreateInstance(type, true);
            Headless.RegisterAsset(instance);
            // As in Unity, a new ScriptableObject gets Awake and OnEnable.
            Headless.InvokeAssetMessage(instance, "Awake");
            Headless.InvokeAssetMessage(instance, "OnEnable");
            return instance;
        }
    }
}
