// Engine stand-in: UnityEngine.Component, plain and headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Headless Component: every lookup and message is passed on to the owning GameObject.
    /// </summary>
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        internal bool started;
        internal bool enabledSent;
        internal System.Action updateMessage;
        internal System.Action lateUpdateMessage;
        internal System.Action fixedUpdateMessage;
        internal bool messagesBound;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner == null ? null : owner.transform; }
        }

        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set
            {
                if (owner != null)
                {
                    owner.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        /// <summary>
        /// This is a plain string comparison, whereas Unity reports an error when the tag is not
        /// defined.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return owner.tag == tag;
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            return owner.TryGetComponent(out component);
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return owner.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool include_inactive)
        {
            return owner.GetComponentInChildren<T>(include_inactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return owner.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool include_inactive)
        {
            return owner.GetComponentsInChildren<T>(include_inactive);
        }

        public void GetComponentsInChildren<T>(List<T> result)
        {
            owner.GetComponentsInChildren<T>(result);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>()
        {
            return owner.GetComponentsInParent<T>();
        }

        public T[] GetComponentsInParent<T>(bool include_inactive)
        {
            return owner.GetComponentsInParent<T>(include_inactive);
        }

        public void SendMessage(string method_name)
        {
            owner.SendMessage(method_name);
        }

        public void SendMessage(string method_name, object value)
        {
            owner.SendMessage(method_name, value);
        }

        public void SendMessage(string method_name, SendMessageOptions options)
        {
            owner.SendMessage(method_name, options);
        }

        public void SendMessage(string method_name, object value, SendMessageOptions options)
        {
            owner.SendMessage(method_name, value, options);
        }

        public void BroadcastMessage(string method_name, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            owner.BroadcastMessage(method_name, value, options);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (owner != null && !isDestroyed && owner.activeInHierarchy)
                {
                    Headless.OnBehaviourEnabledChanged(this, value);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledValue && owner != null && owner.activeInHierarchy; }
        }
    }
}
