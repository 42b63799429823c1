/*
 * Defines an ability's stats, its per-level values, the objects that each level-up step needs and
 * the enums its fields use. The per-level arrays each hold Constants.HABILITY_LEVEL_QUANTITY
 * entries indexed by level, while ObjectsToLevelUp holds one entry fewer, each entry carrying its
 * own key array. The default constructor fills every slot with fixed starting numbers. The copy
 * constructor rebuilds each array element by element from the source.
 */
using UnityEngine;
using System;

[Serializable]
public class Hability
{
    public int Tier;
    public string Name;
    public HabilityTypeEnum HabilityType;
    public TargetEnum Target;
    public int StatusTurns;
    public StatesEnum StatusBaseEffect;
    public Sprite Icon;
    public Proximity HabilityProximity;
    public FX FXToUse;
    public H1_FX_TYPE H1_FX;

    //Level
    public int Level;
    public int EnergyBarsCharged;
    public bool Activated;    
    public int TurnsWithHabilityEnabled;
    public bool Timeless;
    /// <summary>
    /// Set to -1 by the default constructor until something assigns a real position.
    /// </summary>
    public int Index;

    //Value controlled by level
    public int[] AttackDamage;
    public int[] EnergyBarsNeeded;
    public int[] ProbabilityToBoost;
    public TargetEnum TargetToBoost;
    public ActionEnum ActionType;
    public AttributtesEnum AttributeType;
    public StatesEnum StatusType;

    public int[] BaseEffect;
    public int[] TurnsWithBoost;

    /// <summary>
    /// Has one entry fewer than the per-level arrays, and entry i carries Level i.
    /// </summary>
    public ObjectTypeLevelUp[] ObjectsToLevelUp;

    /// <summary>
    /// Every level starts with the same numbers (for example AttackDamage 100, EnergyBarsNeeded 1,
    /// ProbabilityToBoost 50), and Icon is left null.
    /// </summary>
    public Hability()
    {
        Tier = 0;
        Name = "Sample Name";

        HabilityType = HabilityTypeEnum.ATTACK;
        StatusTurns = 0;
        StatusBaseEffect = StatesEnum.PROVOCATION;
        Level = 0;
        EnergyBarsCharged = 0;
        Activated = true;
        TurnsWithHabilityEnabled = 0;
        Timeless = false;
        Index = -1;

        // The arrays are sized by the shared constant, so any code that indexes them by Level must
        // keep Level below HABILITY_LEVEL_QUANTITY.
        AttackDamage = new int[Constants.HABILITY_LEVEL_QUANTITY];
        EnergyBarsNeeded = new int[Constants.HABILITY_LEVEL_QUANTITY];
        ProbabilityToBoost = new int[Constants.HABILITY_LEVEL_QUANTITY];
        BaseEffect = new int[Constants.HABILITY_LEVEL_QUANTITY];
        TurnsWithBoost = new int[Constants.HABILITY_LEVEL_QUANTITY];

        for(int i = 0; i < Constants.HABILITY_LEVEL_QUANTITY; i++)
        {
            AttackDamage[i] = 100;
            EnergyBarsNeeded[i] = 1;
            ProbabilityToBoost[i] = 50;
            BaseEffect[i] = 10;
            TurnsWithBoost[i] = 1;
        }

        // With HABILITY_LEVEL_QUANTITY of 6 this builds 5 entries numbered 0 to 4.
        ObjectsToLevelUp = new ObjectTypeLevelUp[Constants.HABILITY_LEVEL_QUANTITY-1];

        for (int i = 0; i < Constants.HABILITY_LEVEL_QUANTITY-1; i++)
        {
            // Each entry takes its index as Level and gets its key slots from ObjectTypeLevelUp's
            // constructor, already set to empty strings.
            ObjectsToLevelUp[i] = new ObjectTypeLevelUp(i);
        }

        ActionType = ActionEnum.INCREASE;
        AttributeType = AttributtesEnum.ATTACK;
        StatusType = StatesEnum.PROVOCATION;
        Target = TargetEnum.ENEMY;
        TargetToBoost = TargetEnum.OWN;
        HabilityProximity = Proximity.NONE;
        FXToUse = FX.NONE;
        H1_FX = H1_FX_TYPE.NONE;
    }

    /// <summary>
    /// Copy constructor: the value arrays and level-up entries are fresh, so editing the copy
    /// leaves the source untouched.
    /// </summary>
    public Hability(Hability other)
    {
        Tier = other.Tier;
        Name = other.Name;

        HabilityType = other.HabilityType;
        StatusTurns = other.StatusTurns;
        StatusBaseEffect = other.StatusBaseEffect;
        // Icon is copied as a reference, so the copy and the source point to the same Sprite
        // asset.
        Icon = other.Icon;
        Level = other.Level;
        EnergyBarsCharged = other.EnergyBarsCharged;
        Activated = other.Activated;
        TurnsWithHabilityEnabled = other.TurnsWithHabilityEnabled;
        Timeless = other.Timeless;
        Index = other.Index;

        AttackDamage = new int[Constants.HABILITY_LEVEL_QUANTITY];
        EnergyBarsNeeded = new int[Constants.HABILITY_LEVEL_QUANTITY];
        ProbabilityToBoost = new int[Constants.HABILITY_LEVEL_QUANTITY];
        BaseEffect = new int[Constants.HABILITY_LEVEL_QUANTITY];
        TurnsWithBoost = new int[Constants.HABILITY_LEVEL_QUANTITY];

        // Reads HABILITY_LEVEL_QUANTITY entries from other, so the source arrays must be at least
        // that long or this loop throws IndexOutOfRangeException.
        for (int i = 0; i < Constants.HABILITY_LEVEL_QUANTITY; i++)
        {
            AttackDamage[i] = other.AttackDamage[i];
            EnergyBarsNeeded[i] = other.EnergyBarsNeeded[i];
            ProbabilityToBoost[i] = other.ProbabilityToBoost[i];
            BaseEffect[i] = other.BaseEffect[i];
            TurnsWithBoost[i] = other.TurnsWithBoost[i];
        }

        ObjectsToLevelUp = new ObjectTypeLevelUp[Constants.HABILITY_LEVEL_QUANTITY - 1];

        for (int i = 0; i < Constants.HABILITY_LEVEL_QUANTITY - 1; i++)
        {
            // Clone makes a shallow copy of Keys, which is enough because strings are immutable;
            // Level is taken from the source entry rather than from the loop index.
            ObjectsToLevelUp[i] = new ObjectTypeLevelUp(other.ObjectsToLevelUp[i].Level) { Keys = (string[])other.ObjectsToLevelUp[i].Keys.Clone() };
        }

        ActionType = other.ActionType;
        AttributeType = other.AttributeType;
        StatusType = other.StatusType;
        Target = other.Target;
        TargetToBoost = other.TargetToBoost;
        HabilityProximity = other.HabilityProximity;
        FXToUse = other.FXToUse;
        H1_FX = other.H1_FX;
    }

    public enum HabilityTypeEnum
    {
        ATTACK,
        STATUS,
        PASIVE
    }

    public enum ActionEnum
    {
        INCREASE,
        DECREASE,
        ACTIVATE,
        DEACTIVATE,
        NONE
    }

    public enum AttributtesEnum
    {
        HEALTH,
        ATTACK,
        DEFENSE,
        SPEED,
        CRITICAL
    }

    public enum StatesEnum
    {
        PROVOCATION,
        COUNTER_ATTACK,
        DOUBLE_ATTACK,
        HEALING,
        INMUNITY,
        STUN,
        HEMORRHAGE
    }

    public enum TargetEnum
    {
        OWN,
        ENEMY,
        OWN_SQUAD,
        ENEMY_SQUAD,
    }

    /// <summary>
    /// NONE is the last member here but the first in FX and H1_FX_TYPE, so their underlying values
    /// differ: Proximity.NONE is 3, while FX.NONE and H1_FX_TYPE.NONE are 0.
    /// </summary>
    public enum Proximity
    {
        CLOSE,
        DISTANCE,
        VERY_CLOSE,
        NONE
    }

    public enum FX
    {
        NONE,
        SMALL_SHOT,
        BIG_SHOT,
        HEAL,
        BUFF,
        TNT,
        STUN_BOMB,
        BLEED_BOMB,
        EXPLOSION,
        SKULL_BOMB,
        TORPEDO,
        MACHINE_GUN,
        OBUS,
        MELEE
    }

    public enum H1_FX_TYPE
    {
        NONE,

        MELEE_FAST,
        MELEE_MEDIUM,
        MELEE_BIG,

        RANGED_SMALL,
        RANGED_BIG,
        RANGED_THROW,
        RANGED_MACHINEGUN,
        RANGED_HUGE
    }
}

[Serializable]
public class ObjectTypeLevelUp
{
    public int Level;
    public string[] Keys;

    /// <summary>
    /// Keys gets Constants.OBJ_PER_HABILITY_LEVEL_QUANTITY slots, each set to string.Empty rather
    /// than left null, so callers can compare or show them without checking for null.
    /// </summary>
    public ObjectTypeLevelUp(int Level = 0)
    {
        this.Level = Level;

        Keys = new string[Constants.OBJ_PER_HABILITY_LEVEL_QUANTITY];

        for(int i = 0;  i < Keys.Length; i++)
        {
            Keys[i] = string.Empty;
        }
    }
}
