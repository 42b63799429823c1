using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes game events from senders to the IListeners registered for them. Lives for the whole
/// session; listeners are never removed by hand, a destroyed one is dropped when an event reaches it.
/// </summary>
public class DALVIVAN_EventManager : MonoBehaviour
{
    public static DALVIVAN_EventManager Instance { get; private set; }

    private Dictionary<EVENT_TYPE, List<IListener>> listeners = new Dictionary<EVENT_TYPE, List<IListener>>();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(transform.root.gameObject);
        }
        else
        {
            DestroyImmediate(this);
        }
    }

    public void AddListener(EVENT_TYPE Event_Type, IListener Listener)
    {
        List<IListener> listenList;
        if (!listeners.TryGetValue(Event_Type, out listenList))
        {
            listenList = new List<IListener>();
            listeners.Add(Event_Type, listenList);
        }
        listenList.Add(Listener);
    }

    /// <summary>
    /// Calls the listeners in the order they registered. A handler may post other events or load a
    /// scene, so the list is walked over a copy.
    /// </summary>
    public void PostNotification(EVENT_TYPE Event_Type, Component Sender = null, Object Param = null)
    {
        List<IListener> listenList;
        if (!listeners.TryGetValue(Event_Type, out listenList))
        {
            return;
        }

        foreach (IListener listener in listenList.ToArray())
        {
            // A destroyed component compares equal to null only through UnityEngine.Object.
            if (listener == null || (listener is Object && (Object)listener == null))
            {
                listenList.Remove(listener);
                continue;
            }
            listener.OnEvent(Event_Type, Sender, Param);
        }
    }
}
