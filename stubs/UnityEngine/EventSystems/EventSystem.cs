// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the scene's event system, reachable as current while enabled, keeping the selected object.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        [NonSerialized]
        private GameObject m_CurrentSelected;

        // The first enabled event system still alive.
        public static EventSystem current
        {
            get
            {
                foreach (EventSystem es in m_EventSystems)
                {
                    if (es != null)
                    {
                        return es;
                    }
                }
                return null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_CurrentSelected = selected;
        }

        protected virtual void OnEnable()
        {
            m_EventSystems.Add(this);
        }

        protected virtual void OnDisable()
        {
            m_EventSystems.Remove(this);
        }
    }
}
