/*
 * Carries one Character reference in a UnityEngine.Object subclass, set by the constructor.
 */
using UnityEngine;

public class DALVIVAN_CharacterDataSender : Object
{
    public DALVIVAN_CharacterDataSender(Character Character)
    {
        this.Character = Character;
    }

    public Character Character { get; set; }
}
