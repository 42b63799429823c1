/*
 * Event receiver contract taking an EVENT_TYPE, the sending Component and an optional
 * UnityEngine.Object that defaults to null.
 */
using UnityEngine;

public interface IListener
{
    void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null);
}
