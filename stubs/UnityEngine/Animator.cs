// Stand-in for Unity's Animator and StateMachineBehaviour: it keeps the parameters it is given, and a trigger enters the state of that name, calling OnStateEnter on the behaviours the prefab gave that state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        [Serializable]
        private sealed class State
        {
            public string name;
            public StateMachineBehaviour[] behaviours;
        }

        [SerializeField]
        private List<State> states = new List<State>();
        [NonSerialized]
        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        // The controller's states, as the prefab sets them up.
        public void AddState(string name, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, behaviours = behaviours });
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            State state = states.Find(s => s.name == name);
            if (state != null && gameObject.activeInHierarchy)
            {
                parameters[name] = false;
                foreach (StateMachineBehaviour behaviour in state.behaviours)
                {
                    behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
                }
            }
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }
    }
}
