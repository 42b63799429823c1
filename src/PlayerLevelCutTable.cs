/*
 * Serializable row that stores soft coin, hard coin and energy amounts together with the level cut
 * ID it was built for.
 */
using UnityEngine;

[System.Serializable]
public class PlayerLevelCutTable
{   
    public int SoftCoin;
    public int HardCoin;
    public int Energy;

    public int LevelCutID;
    
    public PlayerLevelCutTable(int ID, int SoftCoin, int HardCoin, int Energy)
    {
        this.LevelCutID = ID;
        this.Energy = Energy;

        this.SoftCoin = SoftCoin;
        this.HardCoin = HardCoin;
    }
}
