/*
 * Holds one unit's identity, rarity, level and experience, and derives its five stats and its
 * Power from an EvolutionCurve built from BaseStats and GlobalVariables. Every stat lookup uses
 * the combined subrarity (SubRarity + Rarity.MinimumSubRarity) minus one and Level minus one as
 * indexes, scaled by StatMultiplier. UpdateStats rebuilds the curve before reading it, then
 * refreshes Power. AddExp walks through level-ups, recording them in levelUpInfo, and stops at the
 * subrarity's level cap or when the next level would pass the player's level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*********************************************************************
 * Character could be an ENEMY, an ALLY or DROPPED ITEM
 *********************************************************************/

[Serializable]
public class Character {
	public string Name;
	public CharacterClass Class;
	public EnemyType EnemyType;
	public VehicleType VehicleType;
	public ChapterType ChapterType;
	//Stats
	public int[] BaseStats;
	/// <summary>
	/// Every constructor adds the same five keys ("Health", "Attack", "Defense", "Speed",
	/// "Critical"), and DamageCalculatorData reads them by name, so renaming a key breaks damage
	/// lookups.
	/// </summary>
	public CharacterStatsDictionary Stats;
	//Subclass type
	public Rarity Rarity;
	/// <summary>
	/// The combined value SubRarity + Rarity.MinimumSubRarity minus one indexes
	/// gv.SubRarityMaxLevel and the curve's second dimension, so the combined value must be at
	/// least 1.
	/// </summary>
	public int SubRarity;
	//Level Stuff
	public int Level;
	public int Experience;
	/// <summary>
	/// After AddExp this is what remains of the current level's requirement; right after a level-up
	/// inside the loop it holds that level's full requirement.
	/// </summary>
	public int ExperienceToNextLevel; //How much remaining
	public int MoneyToNextLevel; //How much would worth to infuse
	//Asset
	public GameObject Car;
	public GameObject Avatar;
	public Sprite Icon;
	public Sprite SmallIcon;
	//Evolution Curve
	public EvolutionCurve evolutionCurve;
	public bool isMaxLevel;
	//Habilities
	public List<Hability> Habilities;
	//Power
	public int Power;
	/// <summary>
	/// Scales every stat in UpdateStats and also scales Power.
	/// </summary>
	public float StatMultiplier;
	public bool isMine;
	public bool isBoss;
	public bool lockForVault;
	//LevelUp info for each delta experience
	public LevelUpInfo levelUpInfo;

	//[0]
	public Character(string Name, CharacterClass Class, Rarity Rarity, int SubRarity, GlobalVariables gv) {
		//Basic info
		this.Name = Name;
		this.Class = Class;
		BaseStats = new int[Constants.STATS_QUANTITY];
		StatMultiplier = 1;
		Stats = new CharacterStatsDictionary() {
			{"Health", 0}, {"Attack", 0}, {"Defense", 0}, {"Speed", 0}, {"Critical", 0}
		};
		//Subclass defining
		this.Rarity = Rarity;
		this.SubRarity = SubRarity;
		//Level defining
		Experience = 0;
		// A total experience of 0 gives the starting level, and the out parameters fill both "to
		// next level" fields.
		Level = gv.LevelAtTotalExperience(Experience, out ExperienceToNextLevel, out MoneyToNextLevel);
		//Habilities
		evolutionCurve = new EvolutionCurve(gv);
		// Stats stay at zero after this constructor, because only UpdateStats writes them.
		evolutionCurve.CalculateEvolutionCurve(gv, this);
		isMaxLevel = false;
		Habilities = new List<Hability>();
		CalculatePower(gv);
		isMine = isBoss = false;
		//Lock for vault actions
		lockForVault = false;
		//Types
		this.EnemyType = EnemyType.DEFAULT;
		this.VehicleType = VehicleType.DEFAULT;
		this.ChapterType = ChapterType.DEFAULT;
	}

	//[1]
	public Character(Character other) {
		Name = other.Name;
		// Class and each Hability are copied through their own copy constructors, but
		// evolutionCurve below is the same object as the source's until UpdateStats replaces it.
		Class = new CharacterClass(other.Class);
		BaseStats = new int[other.BaseStats.Length];
		StatMultiplier = other.StatMultiplier;
		for (int i = 0; i < other.BaseStats.Length; i++) {
			BaseStats[i] = other.BaseStats[i];
		}
		Stats = new CharacterStatsDictionary() {
			{"Health", other.Stats["Health"]}, {"Attack", other.Stats["Attack"]}, {"Defense", other.Stats["Defense"]}, {"Speed", other.Stats["Speed"]}, {"Critical", other.Stats["Critical"]}
		};
		this.Rarity = other.Rarity;
		SubRarity = other.SubRarity;
		Experience = other.Experience;
		Level = other.Level;
		evolutionCurve = other.evolutionCurve;
		isMaxLevel = other.isMaxLevel;
		Habilities = new List<Hability>();
		for (int i = 0; i < other.Habilities.Count; i++) {
			Habilities.Add(new Hability(other.Habilities[i]));
		}
		Power = other.Power;
		
		Car = other.Car;
		Avatar = other.Avatar;
		Icon = other.Icon;
		SmallIcon = other.SmallIcon;

		isMine = other.isMine;
		isBoss = other.isBoss;
		lockForVault = other.lockForVault;

		ExperienceToNextLevel = other.ExperienceToNextLevel;
		MoneyToNextLevel = other.MoneyToNextLevel;

		this.EnemyType = other.EnemyType;
		this.VehicleType = other.VehicleType;
		this.ChapterType = other.ChapterType;
	}

	//[2]
	public Character(Character other, float statMultiplier, List<Hability> habilities, int level, int experience, int subRarity, GlobalVariables gv) {
		Name = other.Name;
		Class = new CharacterClass(other.Class);
		BaseStats = new int[other.BaseStats.Length];
		StatMultiplier = statMultiplier;
		for (int i = 0; i < other.BaseStats.Length; i++) {
			BaseStats[i] = other.BaseStats[i];
		}
		Stats = new CharacterStatsDictionary() {
			{"Health", 0}, {"Attack", 0}, {"Defense", 0}, {"Speed", 0}, {"Critical", 0}
		};
		this.Rarity = other.Rarity;
		SubRarity = subRarity;
		Level = level;
		Experience = experience;
		Habilities = new List<Hability>();
		// Unlike the copy constructor, this adds the given Hability objects themselves rather than
		// copies.
		for (int i = 0; i < habilities.Count; i++) {
			Habilities.Add(habilities[i]);
			Habilities[i].Level = habilities[i].Level;
		}
		// UpdateStats needs Level, SubRarity, StatMultiplier and BaseStats already set, and it
		// also sets Power. UpdateHabilities needs the list filled first.
		UpdateStats(gv);
		UpdateHabilities();

		Car = other.Car;
		Avatar = other.Avatar;
		Icon = other.Icon;
		SmallIcon = other.SmallIcon;

		isMine = other.isMine;
		isBoss = other.isBoss;
		lockForVault = other.lockForVault;

		// The remaining experience is this level's full requirement minus what is already held.
		ExperienceToNextLevel = gv.ExperienceAtLevel(Level) - Experience;
		MoneyToNextLevel = gv.MoneyAtLevel(Level);

		this.EnemyType = other.EnemyType;
		this.VehicleType = other.VehicleType;
		this.ChapterType = other.ChapterType;
	}
	public void UpdateStats(GlobalVariables gv) {
		evolutionCurve = new EvolutionCurve(gv);
		evolutionCurve.CalculateEvolutionCurve(gv, this);
		// Example: MinimumSubRarity 2 and SubRarity 1 give index 2, and Level 5 gives index 4. A
		// curve value of 40 with StatMultiplier 1.5 becomes 60, with the cast truncating any
		// fraction.
		Stats["Health"] = (int)(evolutionCurve.EvolutionStats[0, (SubRarity + Rarity.MinimumSubRarity) - 1, Level - 1] * StatMultiplier);
		Stats["Attack"] = (int)(evolutionCurve.EvolutionStats[1, (SubRarity + Rarity.MinimumSubRarity) - 1, Level - 1] * StatMultiplier);
		Stats["Defense"] = (int)(evolutionCurve.EvolutionStats[2, (SubRarity + Rarity.MinimumSubRarity) - 1, Level - 1] * StatMultiplier);
		Stats["Speed"] = (int)(evolutionCurve.EvolutionStats[3, (SubRarity + Rarity.MinimumSubRarity) - 1, Level - 1] * StatMultiplier);
		Stats["Critical"] = (int)(evolutionCurve.EvolutionStats[4, (SubRarity + Rarity.MinimumSubRarity) - 1, Level - 1] * StatMultiplier);

		CalculatePower(gv);
	}
	public void UpdateHabilities() {
		for (int i = 0; i < Habilities.Count; i++) {
			// The first combined-subrarity habilities are active and the rest inactive. For
			// example, a combined value of 3 activates indexes 0 to 2.
			if (i < SubRarity + Rarity.MinimumSubRarity) {
				Habilities[i].Activated = true;
			}
			else {
				Habilities[i].Activated = false;
			}
		}
	}
	public void LevelUpHability(int index) {
		//Validar y limitar
		if (index >= 0 && index < Habilities.Count) {
			// The level is clamped to 0..HABILITY_LEVEL_QUANTITY. An out-of-range index is ignored
			// silently; a valid one still adds achievement progress even when the level is already
			// at the cap.
			Habilities[index].Level = Mathf.Clamp(Habilities[index].Level + 1, 0, Constants.HABILITY_LEVEL_QUANTITY);

			//Logic For Achievement 
			if(AchievementManager.Instance != null)
				AchievementManager.Instance.AddProgress(AchievementProgressCondition.LEVEL_UP_SKILL, 1);
		}
	}
	public void LevelUp(GlobalVariables gv) {
		// Once at the cap for the combined subrarity, isMaxLevel makes AddExp return straight away
		// until SubRarityAdvance or ResetForStartInAGame clears it.
		if (Level >= gv.SubRarityMaxLevel[(SubRarity + Rarity.MinimumSubRarity) - 1]) {
			isMaxLevel = true;
			// The experience is pinned to the full requirement of the current level.
			Experience = gv.ExperienceAtLevel(Level);
			ExperienceToNextLevel = 0;
			MoneyToNextLevel = 0;
		}
		else {
			//Default Behaviour
			Level++;
			UpdateStats(gv);
		}
	}
	/// <summary>
	/// Raising the subrarity moves the cap to a higher SubRarityMaxLevel entry and activates one
	/// more hability. There is no upper bound check here.
	/// </summary>
	public void SubRarityAdvance(GlobalVariables gv) {
		SubRarity++;
		isMaxLevel = false;
		UpdateHabilities();
		UpdateStats(gv);
	}

	public void AddExp(GlobalVariables gv, int exp, int playerLevel) {
		if (isMaxLevel) 
			return;

		// levelUpInfo is replaced on every call that gets past the max-level check, so it
		// describes only the latest grant. Example: Level 3, ExperienceToNextLevel 50, exp 120,
		// ExperienceAtLevel(4) = 100. The loop moves to Level 4 with exp 70 and a requirement of
		// 100, then exits; Experience ends at 70 and ExperienceToNextLevel at 30.
		levelUpInfo = new LevelUpInfo();
		levelUpInfo.LastExp = Experience;
		levelUpInfo.LevelUps.Clear();

		// When the player limit trips, Experience is zeroed and the granted exp is dropped.
		if (CheckReferenceToPlayerLevel(gv, playerLevel))
			return;

		while (exp >= ExperienceToNextLevel) {
			// The limit is rechecked on each pass, so a single grant can stop partway through its
			// level-ups.
			if (CheckReferenceToPlayerLevel(gv, playerLevel))
				return;
			// At the cap for the combined subrarity, LevelUp only marks the max level.
			if (Level >= gv.SubRarityMaxLevel[(SubRarity + Rarity.MinimumSubRarity) - 1]) {
				LevelUp(gv);
				return;
			}

			// Records the requirement of each level passed; together with LastExp, this lets a
			// reader replay the gain.
			levelUpInfo.LevelUps.Add(gv.ExperienceAtLevel(Level));

			Level++;
			exp -= ExperienceToNextLevel; //We have to conserve how much exceded
			Experience = 0;
			ExperienceToNextLevel = gv.ExperienceAtLevel(Level);

			UpdateStats(gv);
		}

		if (CheckReferenceToPlayerLevel(gv, playerLevel))
			return;

		Experience += exp;
		ExperienceToNextLevel = gv.ExperienceAtLevel(Level) - Experience;
		MoneyToNextLevel = gv.MoneyAtLevel(Level);
	}

	/// <summary>
	/// Writes into levelUpInfo, so it relies on AddExp having created that object first.
	/// </summary>
	private bool CheckReferenceToPlayerLevel(GlobalVariables gv, int playerLevel) {
		if (Level + 1 > playerLevel) { //Level + 1 tells me next level. If it is greater than the player level, block!
			levelUpInfo.IsLimitedByPlayer = true;
			Experience = 0;
			ExperienceToNextLevel = gv.ExperienceAtLevel(Level);
			MoneyToNextLevel = gv.MoneyAtLevel(Level);
			return true;
		}
		return false;
	}

	public void AddMoney(GlobalVariables gv, int money) {
		//Adds experience based on how much money gives it
		AddExp(gv, gv.MoneyToExperience(money, Level), int.MaxValue);
	}
	public void LevelUpWithMoney(GlobalVariables gv) {
		//Levels up adding money needed
		AddExp(gv, ExperienceToNextLevel, int.MaxValue);
	}

	public void CalculatePower(GlobalVariables gv) {
		// Example: Level 10, combined subrarity 2, last cap 60, SubRarityQuantity 5 give (10 + 40)
		// / (60 + 100) = 0.3125, times 100 = 31 after truncation when StatMultiplier is 1.
		Power = (int)(((Level + 20 * (SubRarity + Rarity.MinimumSubRarity)) /
				((float)gv.SubRarityMaxLevel[gv.SubRarityMaxLevel.Length - 1] + 20*gv.SubRarityQuantity)) * 100 * StatMultiplier
			);	
	}

	public void ResetForStartInAGame(GlobalVariables gv) {
		Experience = 0;
		Level = 1;
		SubRarity = 1;
		isMaxLevel = false;
		StatMultiplier = 1;

		evolutionCurve = new EvolutionCurve(gv);
		evolutionCurve.CalculateEvolutionCurve(gv, this);

		// Level, set to 1 above, is recomputed from zero total experience, which also refills the
		// "to next level" fields.
		Level = gv.LevelAtTotalExperience(Experience, out ExperienceToNextLevel, out MoneyToNextLevel);

		UpdateStats(gv);
		UpdateHabilities();
		CalculatePower(gv);

		// Hability levels are zeroed last; UpdateHabilities does not touch them.
		foreach (Hability item in Habilities) {
			item.Level = 0;
		}
	}
}

//Stats as keys to dictionary
[Serializable] public class CharacterStatsDictionary : SerializableDictionary<string, int> { }

[Serializable]
public class LevelUpInfo {
	public List<int> LevelUps;
	public int LastExp;
	public bool IsLimitedByPlayer;
	public LevelUpInfo() {
		LevelUps = new List<int>();
		LastExp = 0;
		IsLimitedByPlayer = false;
	}
}
