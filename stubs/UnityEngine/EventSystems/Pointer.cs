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

        // Whether the object itself takes presses: an enabled pointer handler on it (a selectable
        // only while interactable) or a script with OnMouseDown/OnMouseUp.
        public static bool CanPress(GameObject go)
        {
            if (Handlers<Component>(go).Exists(c => (c is IPointerDownHandler || c is IPointerUpHandler || c is IPointerClickHandler) && !(c is UI.Selectable && !((UI.Selectable)c).IsInteractable())))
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

        // Whether a touch cannot reach the object: a later active sibling of it or of one of its
        // parents is a UI graphic stretched over the whole parent, which lies over it.
        public static bool Covered(GameObject go)
        {
            for (Transform t = go.transform; t.parent != null; t = t.parent)
            {
                for (int i = t.GetSiblingIndex() + 1; i < t.parent.childCount; i++)
                {
                    RectTransform over = t.parent.GetChild(i) as RectTransform;
                    if (over != null && over.gameObject.activeInHierarchy && over.GetComponent<UI.Graphic>() != null && over.anchorMin.Equals(Vector2.zero) && over.anchorMax.Equals(new Vector2(1f, 1f)))
                    {
                        return true;
                    }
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
