/*
 * Holds object requirements per tier: HabilityObjectInfo builds Constants.HABILITY_QUANTITY level
 * entries numbered from 0, each holding parallel quantity and category arrays.
 */
using System;
using UnityEngine;

[Serializable]
public class HabilityObjectInfo
{
    public int Tier;
    public HabilityLevelObjectInfo[] Levels;

    public HabilityObjectInfo(int Tier = 0)
    {
        this.Tier = Tier;

        Levels = new HabilityLevelObjectInfo[Constants.HABILITY_QUANTITY];

        for (int i = 0; i < Levels.Length; i++)
        {
            Levels[i] = new HabilityLevelObjectInfo(i);
        }
    }
}

[Serializable]
public class HabilityLevelObjectInfo
{
    public int Level;
    public int[] ObjectQuantity;
    public ObjectData.ObjectCategory[] ObjectCategory;

    public HabilityLevelObjectInfo(int Level = 0)
    {
        this.Level = Level;

        ObjectQuantity = new int[Constants.OBJ_PER_HABILITY_LEVEL_QUANTITY];
        // New arrays start zeroed, so every category defaults to NORMAL, the enum's zero value;
        // the loop below sets quantities to the 0 they already hold.
        ObjectCategory = new ObjectData.ObjectCategory[Constants.OBJ_PER_HABILITY_LEVEL_QUANTITY];

        for (int i = 0; i < ObjectQuantity.Length; i++)
        {
            ObjectQuantity[i] = 0;
        }
    }
}
