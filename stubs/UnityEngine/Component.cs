// Plain stand-in for the Unity engine: Component (a part of a GameObject) and Behaviour (a component that can be enabled).
using System;

namespace UnityEngine
{
    /// <summary>A part of a GameObject; its name is the object's name.</summary>
    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject
        {
            get { return mGameObject; }
            internal set { mGameObject = value; }
        }

        public Transform transform { get { return mGameObject == null ? null : mGameObject.transform; } }

        internal override string GetName() { return mGameObject == null ? null : mGameObject.name; }
        internal override void SetName(string value) { if (mGameObject != null) mGameObject.name = value; }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }

        public Animation animation { get { return gameObject.animation; } }
        public Collider collider { get { return gameObject.collider; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Camera camera { get { return gameObject.camera; } }
    }

    /// <summary>A component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        /// <summary>Switching a MonoBehaviour on or off on an active object calls OnEnable / OnDisable.</summary>
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                MonoBehaviour mb = this as MonoBehaviour;
                // Only a MonoBehaviour gets OnEnable / OnDisable here, through a re-sync of every
                // component on its object; any other Behaviour just keeps the flag, whereas in
                // Unity a disabled built-in behaviour such as a Camera stops working.
                if (mb != null && gameObject != null) EngineHost.SyncComponents(gameObject);
            }
        }
    }
}
