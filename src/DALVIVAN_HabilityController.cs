/*
 * Turns a press on one ability slot into events by timing it. Pointer down starts Click, which
 * adds unscaled time each frame until pointer up; past 0.5 seconds it posts HABILITY_ON_HOVER on
 * every frame. On release, a short press on an interactable, non-passive slot posts
 * CHARACTER_HABILITY_EXECUTE, and anything else posts HABILITY_ON_HOVER_END. Each button also
 * listens for that execute event and locks itself, so one execution locks every slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DALVIVAN_HabilityController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IListener
{
    #region privates

    [SerializeField]
    private DALVIVAN_HabilitiesPanelController habilityPanel;
    [SerializeField] private int index;
    private bool interactable, pasive, isPressed;
    #endregion

    #region EventSystem methods
    private void Start()
    {
        if (habilityPanel == null)
        {
            // Fallback when the panel is not set in the Inspector; it needs an active object named
            // Habilities that carries the panel component.
            habilityPanel = GameObject.Find("Habilities").GetComponent<DALVIVAN_HabilitiesPanelController>();
        }
        interactable = false;
        Pasive = false;
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_HABILITY_EXECUTE, this);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        StartCoroutine(Click());
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;
    }

    private IEnumerator Click()
    {
        float delta = 0;
        isPressed = true;
        while (isPressed) {
            // Unscaled time keeps the 0.5-second hold threshold in real seconds when the time
            // scale is lowered.
            delta += Time.unscaledDeltaTime;
            yield return null;
            if (delta > .5f) {
                DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.HABILITY_ON_HOVER,this);
            }
        }
        // Released after 0.3 seconds on an interactable active slot, the press executes; released
        // after 0.7, it only ends the hover.
        if (interactable && !Pasive && delta <= .5f)
        {
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHARACTER_HABILITY_EXECUTE, this);
        }
        else
        {
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.HABILITY_ON_HOVER_END, this);
        }
    }

    public int GetIndex() {
        return index;
    }

    public Hability GetHability() {
        // Reads the panel's shared list and returns null past its end.
        if (index < habilityPanel.GetHabilities().Count)
        {
            return habilityPanel.GetHabilities()[index];
        }
        return null;
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.CHARACTER_HABILITY_EXECUTE:
                interactable = false;
                break;
            default:
                break;
        }
    }
    #endregion

    #region gets and sets
    public bool Interactable {
        get {
            return interactable;
        }
        set {
            interactable = value;
        }
    }

    public bool Pasive { get => pasive; set => pasive = value; }
    #endregion
}
