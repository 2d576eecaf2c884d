// Stand-in for the Unity engine's events (UnityEngine.Events): listeners added at run time, called by Invoke.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Listeners added at run time belong to this event only: a copy made by Instantiate starts without them, as in Unity.
        static ConditionalWeakTable<UnityEventBase, List<Delegate>> all = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        internal List<Delegate> listeners { get { return all.GetValue(this, e => new List<Delegate>()); } }

        public void RemoveAllListeners() { listeners.Clear(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }

        // listeners added or removed by a listener take effect from the next Invoke
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}
