/*
 * Bundles a character, the HasObjectsAgain flag and a HabilityIndex into a UnityEngine.Object
 * subclass, all three set by the constructor.
 */
using UnityEngine;

public class DALVIVAN_IGN_UpgradeHabilitySender : Object
{
    public DALVIVAN_IGN_UpgradeHabilitySender(Character character, bool hasObjectsAgain, int habilityIndex)
    {
        this.Character = character;
        this.HasObjectsAgain = hasObjectsAgain;
        this.HabilityIndex = habilityIndex;
    }
    public Character Character { get; set; }
    public bool HasObjectsAgain { get; set; }
    public int HabilityIndex { get; set; }
}
