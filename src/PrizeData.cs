/*
 * Bundle of rewards: currencies, tickets, object names, player and character experience, energy,
 * and a fragment name with its count. The default constructor zeroes the numbers and starts with
 * an empty object list. The copy constructor copies the values but shares the source's Objects
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PrizeData
{
    public int SoftCoin;
    public int HardCoin;
    public int Tickets;
    public List<string> Objects;

    public int PlayerExperience;
    public int CharacterExperience;
    public int Energy;

    public string Fragment;
    public int nFragments;

    public PrizeData()
    {
        SoftCoin = 0;
        HardCoin = 0;
        Tickets = 0;

        PlayerExperience = 0;
        CharacterExperience = 0;
        Energy = 0;

        Objects = new List<string>();
    }

    /// <summary>
    /// other must not be null. Objects is assigned by reference, so editing it on either prize
    /// changes both.
    /// </summary>
    public PrizeData(PrizeData other) {
        SoftCoin = other.SoftCoin;
        HardCoin = other.HardCoin;
        Tickets = other.Tickets;

        PlayerExperience = other.PlayerExperience;
        CharacterExperience = other.CharacterExperience;
        Energy = other.Energy;

        Objects = other.Objects;

        Fragment = other.Fragment;
        nFragments = other.nFragments;
    }
}
