// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine): a component's owner,
// enabled, and a script's coroutines and Invoke/InvokeRepeating. The callbacks themselves are called by Engine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null) Engine.RefreshScript(mb);
            }
        }

        /// <summary>
        /// Not part of Unity's Behaviour: it sets the flag without the OnEnable or OnDisable calls
        /// that the enabled setter can trigger.
        /// </summary>
        internal void SetEnabledQuiet(bool value) { m_Enabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        // engine state: Awake called, OnEnable called (and not yet OnDisable), Start called
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = (IEnumerator)Engine.CallMethod(this, methodName, null, true);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.coroutines.ToArray())
                if (co.owner == this && co.routine == routine)
                    co.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Engine.coroutines.ToArray())
                if (co.owner == this && co.methodName == methodName)
                    co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines.ToArray())
                if (co.owner == this)
                    co.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, methodName = methodName, due = Time.now + time, repeat = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, methodName = methodName, due = Time.now + time, repeat = repeatRate });
        }
    }
}
