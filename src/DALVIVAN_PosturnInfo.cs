/*
 * Describes a character controller with an enter flag, plus either an attribute boost or a status
 * effect with its value.
 */
using UnityEngine;

public class DALVIVAN_PosturnInfo : Object
{
    public DALVIVAN_CharacterController character;
    public bool enter;

    /// <summary>
    /// False after SetBoost and true after SetStatus, telling which of attribute or status holds
    /// the current entry.
    /// </summary>
    public bool type;

    public Hability.AttributtesEnum attribute;
    public Hability.StatesEnum status;

    public int value;

    public DALVIVAN_PosturnInfo(DALVIVAN_CharacterController character, bool enter)
    {
        this.character = character;
        this.enter = enter;
    }

    public void SetBoost(Hability.AttributtesEnum attribute, int value)
    {
        this.attribute = attribute;
        this.value = value;
        this.type = false;
    }

    public void SetStatus(Hability.StatesEnum status, int value)
    {
        this.status = status;
        this.value = value;
        this.type = true;
    }
}
