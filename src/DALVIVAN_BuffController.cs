/*
 * Reports presses on a buff icon through the global event manager, with this component as the
 * sender. Pressing posts BUFF_ON_HOVER. Releasing or destroying the icon posts BUFF_ON_HOVER_END,
 * so an icon removed mid-press still sends the end event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DALVIVAN_BuffController : MonoBehaviour
{
    [HideInInspector]
    public DALVIVAN_PosturnInfo posturn;
    [HideInInspector]
    public DALVIVAN_CharacterController character;

    public void OnMouseDown()
    {
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.BUFF_ON_HOVER, this, null);
    }

    public void OnMouseUp()
    {
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.BUFF_ON_HOVER_END, this, null);
    }

    private void OnDestroy()
    {
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.BUFF_ON_HOVER_END, this, null);
    }
}
