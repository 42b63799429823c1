// Stand-in for a finger on the touch screen, as Unity's input module and mouse messages deliver it: presses an object, sending pointer down, up and click to its handlers and OnMouseDown/OnMouseUp to its scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class Pointer
    {
        private static PointerEventData eventData;
        // The object that took the press (the first in the parents that handles pointer down, or
        // else handles click) and the one that got OnMouseDown.
        private static GameObject pressed;
        private static GameObject mouseDownTarget;

        public static void Down(GameObject go)
        {
            pressed = null;
            mouseDownTarget = null;
            eventData = new PointerEventData(EventSystem.current);
            if (!go.activeInHierarchy)
            {
                return;
            }
            pressed = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(eventData));
            if (pressed == null)
            {
                pressed = GetEventHandler<IPointerClickHandler>(go);
            }
            if (SendMouse(go, "OnMouseDown"))
            {
                mouseDownTarget = go;
            }
        }

        // Releases over go: pointer up goes to the object that took the press, and the click too
        // when go's click handler is that same object.
        public static void Up(GameObject go)
        {
            if (pressed != null)
            {
                Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(eventData));
            }
            if (mouseDownTarget != null)
            {
                SendMouse(mouseDownTarget, "OnMouseUp");
            }
            if (pressed != null && go != null && GetEventHandler<IPointerClickHandler>(go) == pressed)
            {
                Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(eventData));
            }
            pressed = null;
            mouseDownTarget = null;
            eventData = null;
        }

        // Whether the object itself takes presses: an enabled pointer handler on it or a script
        // with OnMouseDown/OnMouseUp.
        public static bool CanPress(GameObject go)
        {
            if (Handlers<IPointerDownHandler>(go).Count > 0 || Handlers<IPointerUpHandler>(go).Count > 0 || Handlers<IPointerClickHandler>(go).Count > 0)
            {
                return true;
            }
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (Engine.FindMethod(mb.GetType(), "OnMouseDown") != null || Engine.FindMethod(mb.GetType(), "OnMouseUp") != null)
                {
                    return true;
                }
            }
            return false;
        }

        // The enabled components of an active object that handle T, in component order.
        private static List<T> Handlers<T>(GameObject go)
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return list;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled))
                {
                    list.Add((T)(object)c);
                }
            }
            return list;
        }

        // Sends the event to every handler on the object; one that throws is logged and the others
        // still get it.
        private static bool Execute<T>(GameObject go, Action<T> send)
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers)
            {
                try
                {
                    send(h);
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
            return handlers.Count > 0;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> send)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, send))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static GameObject GetEventHandler<T>(GameObject go)
        {
            if (go == null)
            {
                return null;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // Sends the mouse message to the object's scripts; true when one of them has it.
        private static bool SendMouse(GameObject go, string message)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            bool found = false;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (Engine.FindMethod(mb.GetType(), message) != null)
                {
                    found = true;
                }
            }
            if (found)
            {
                go.SendMessage(message);
            }
            return found;
        }
    }
}
