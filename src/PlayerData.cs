/*
 * Holds a player's profile, currencies and owned objects, fragments and characters, along with
 * lookups over the character list that match characters by Name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public string Name;
    public int Level;
    public int ExpToLevelUp;
    public int Energy;
    public int Experience;
    public int SoftCoin;
    public int HardCoin;
    public int Tickets;

    public PlayerObjectCollection Objects;

    public PlayerFragmentCollection Fragments;

    public List<Character> Characters;

    public ObjectFrameSprite ObjectFrames;

    public PlayerData(string Name = "Sample Player Name", int Level = 1, int Energy = 10, int Experience = 0, int SoftCoin = 0, int HardCoin = 0, int Tickets = 0)
    {
        this.Name = Name;
        this.Level = Level;
        this.Energy = Energy;
        this.Experience = Experience;

        // Always starts at 10, whatever Level is passed in.
        ExpToLevelUp = 10;

        this.SoftCoin = SoftCoin;
        this.HardCoin = HardCoin;
        this.Tickets = Tickets;

        Objects = new PlayerObjectCollection();

        Fragments = new PlayerFragmentCollection();

        Characters = new List<Character>();

        // Fills one frame slot for each category from NORMAL to GOLD with a null sprite; count
        // gets no entry.
        ObjectFrames = new ObjectFrameSprite()
        {
            { ObjectData.ObjectCategory.NORMAL, null },
            { ObjectData.ObjectCategory.BRONZE, null },
            { ObjectData.ObjectCategory.SILVER, null },
            { ObjectData.ObjectCategory.GOLD, null }
        };
    }


    /// <summary>
    /// Returns the fragments needed for the named character's next step, read from its rarity's
    /// FragmentsToLevelUp at index SubRarity. It returns -1 when the character is not owned, or
    /// when SubRarity is past the end of that array (for example SubRarity 3 with a 3-entry array).
    /// </summary>
    public int FragmentsToUpgradeCharacter(string s)
    {
        foreach (Character c in Characters)
        {
            if (c.Name == s)
            {
                if (c.SubRarity >= c.Rarity.FragmentsToLevelUp.Length)
                {
                    return -1;
                }
                return c.Rarity.FragmentsToLevelUp[c.SubRarity];
            }
        }
        return -1;
    }

    /// <summary>
    /// Compares by Name only, so a different Character instance with the same name counts as owned.
    /// </summary>
    public bool DoesPlayerHaveCharacter(Character c)
    {
        foreach(Character ch in Characters)
        {
            if (c.Name == ch.Name)
            {
                return true; 
            }
        }
        return false;
    }
}
