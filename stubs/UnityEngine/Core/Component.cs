// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke). The bases declare no Unity
// message: the engine finds Awake, Start, Update... on the game's classes by name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObjectRef.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return gameObjectRef.CompareTag(tag); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool _enabled = true;
        [NonSerialized] internal bool awoken, enableCalled, started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (value) Engine.CallOnEnable(this);
                else Engine.CallOnDisable(this);
            }
        }

        internal void SetEnabledFlag(bool value) { _enabled = value; }

        public bool isActiveAndEnabled { get { return _enabled && gameObjectRef.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Coroutines.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Messages.Find(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.Coroutines.Start(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.Coroutines.Stop(this, c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.Coroutines.Stop(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Engine.Coroutines.Stop(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Engine.Coroutines.Stop(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.Coroutines.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.Coroutines.CancelInvoke(this, methodName); }
    }
}
