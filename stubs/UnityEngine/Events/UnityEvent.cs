// Stand-in for Unity's UnityEventBase, UnityEvent and UnityEvent<T0> (UnityEngine.Events): keeps the persistent calls a scene wires and the listeners the game adds, and calls them in that order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added while a scene or prefab is being built stand for the persistent calls a
        // scene file holds: Instantiate copies them (pointed at the copies) and RemoveAllListeners
        // leaves them.
        private List<Delegate> m_PersistentCalls = new List<Delegate>();

        // Listeners the game adds at run time: not copied by Instantiate.
        [NonSerialized]
        private List<Delegate> m_RuntimeCalls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (Engine.building != null)
            {
                m_PersistentCalls.Add(call);
            }
            else
            {
                m_RuntimeCalls.Add(call);
            }
        }

        public void RemoveAllListeners()
        {
            m_RuntimeCalls.Clear();
        }

        // The calls to make now: persistent first, then run-time, skipping those whose target
        // object was destroyed. Listeners added or removed during the call take effect next time.
        protected List<Delegate> PrepareInvoke()
        {
            List<Delegate> calls = new List<Delegate>();
            foreach (Delegate d in m_PersistentCalls)
            {
                if (AllowInvoke(d))
                {
                    calls.Add(d);
                }
            }
            foreach (Delegate d in m_RuntimeCalls)
            {
                if (AllowInvoke(d))
                {
                    calls.Add(d);
                }
            }
            return calls;
        }

        private static bool AllowInvoke(Delegate d)
        {
            Object target = d.Target as Object;
            return ReferenceEquals(target, null) || target != null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in PrepareInvoke())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in PrepareInvoke())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
