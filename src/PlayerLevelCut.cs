/*
 * Serializable record for one level cut: its ID, a starting level, and growth amounts for soft
 * coin, hard coin and energy.
 */
using UnityEngine;

[System.Serializable]
public class PlayerLevelCut
{
    public int ID;
    public int FirstLevel;
    public int GrowSoftCoin;
    public int GrowHardCoin;
    public int GrowEnergy;
    
    public PlayerLevelCut(int ID, int FirstLevel, int GrowSoftCoin, int GrowHardCoin, int GrowEnergy)
    {
        this.ID = ID;
        this.FirstLevel = FirstLevel;
        this.GrowSoftCoin = GrowSoftCoin;
        this.GrowHardCoin = GrowHardCoin;
        this.GrowEnergy = GrowEnergy;
    }
}
