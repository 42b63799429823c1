using UnityEngine;

/// <summary>
/// Carries a character and the HasFragmentsAgain flag in a UnityEngine.Object subclass, both set by
/// the constructor.
/// </summary>
public class DALVIVAN_IGN_UpgradeSubRaritySender : Object
{
    public DALVIVAN_IGN_UpgradeSubRaritySender(Character Character, bool HasFragmentsAgain)
    {
        this.Character = Character;
        this.HasFragmentsAgain = HasFragmentsAgain;
    }
    public Character Character { get; set; }
    public bool HasFragmentsAgain { get; set; }
}
