/*
 * Serializable cost tables. HabilityLevel keeps parallel experience and money arrays that Resize
 * changes together, and the LevelCut types hold values tied to a cut by ID.
 */
using System;

[Serializable]
public class HabilityLevel
{
    public int[] Experience;
    public int[] Money;
    public int ID;

    public HabilityLevel(int size, int ID)
    {
        Experience = new int[size];
        Money = new int[size];

        for (int i = 0; i < size; i++)
        {
            Experience[i] = Money[i] = 0;
        }

        this.ID = ID;
    }

    public void Resize(int size)
    {
        int prevSize = Experience.Length;
        // These locals alias the current arrays instead of copying them, so the loop below writes
        // each element onto itself; the old values survive because the fields are then pointed at
        // new arrays.
        int[] oldExp = Experience, oldMon = Money;

        for (int i = 0; i < Experience.Length; i++)
        {
            oldExp[i] = Experience[i];
            oldMon[i] = Money[i];
        }

        Experience = new int[size];
        Money = new int[size];
        for (int i = 0; i < size; i++)
        {
            // Example: growing from 3 to 5 keeps indices 0 to 2 and zeroes 3 and 4; shrinking from
            // 5 to 3 keeps 0 to 2 and drops the rest.
            if (i > prevSize - 1)
            {
                Experience[i] = 0;
                Money[i] = 0;
            }
            else
            {
                Experience[i] = oldExp[i];
                Money[i] = oldMon[i];
            }
        }
    }
}

[Serializable]
public class LevelCut
{
    public int ID;
    public int FirstLevel;
    public int GrowExperience;
    public int GrowMoney;

    public LevelCut(int ID, int FirstLevel, int GrowExperience, int GrowMoney)
    {
        this.ID = ID;
        this.FirstLevel = FirstLevel;
        this.GrowMoney = GrowMoney;
        this.GrowExperience = GrowExperience;
    }
}

[Serializable]
public class LevelCutTableAtribute
{
    public int Experience;
    public int Money;
    public int LevelCutID;

    public LevelCutTableAtribute(int exp, int money, int ID)
    {
        Experience = exp;
        Money = money;
        LevelCutID = ID;
    }
}
