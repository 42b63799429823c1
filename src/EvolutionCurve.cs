using UnityEngine;
using System.Collections.Generic;
using System;

/*	
 * Defines a curve where types of stats 
 * rarity/subrarity defines also how much it can raise
 * And we can even decrement it using negative Multiplier or Exp
 */

[Serializable]
public class EvolutionCurve
{
	//All contains points
	//Stats
	public int[,,] EvolutionStats;

	public EvolutionCurve(GlobalVariables gv) {
		ResizeEvolutionStats(gv);
	}

	//[var stat][var subRarity][var levelRange]
	public void ResizeEvolutionStats(GlobalVariables gv) {
		// The level axis is sized to the highest subrarity max level, so every subrarity has room
		// for all its levels.
		EvolutionStats = new int[Constants.STATS_QUANTITY, gv.SubRarityQuantity, gv.SubRarityMaxLevel[gv.SubRarityMaxLevel.Length-1]];
	}

	public void CalculateEvolutionCurve(GlobalVariables gv, Character Character) {
		for (int statType = 0; statType < EvolutionStats.GetLength(0); statType++) {
			for (int subRarity = 0; subRarity < EvolutionStats.GetLength(1); subRarity++) {
				for (int level = 0; level < EvolutionStats.GetLength(2); level++) {
					// Each value is base + global base + ((level+1)*Multi/100) raised to (Exp/100
					// + interval*subRarity*(level+1)/divisor), minus 1, truncated to int. Higher
					// subrarities get a larger exponent that grows with level.
					EvolutionStats[statType, subRarity, level] =
					(int)(Character.BaseStats[statType] +
							gv.GV_Base[statType] +
							Mathf.Pow((level + 1) * (gv.GV_Multi[statType] / 100.0f), /* MULTIPLIER * level +1 */ (gv.GV_Exp[statType]/ 100.0f) +  /* Exponent */ gv.FunctionSubRarityInterval * subRarity * (level + 1) / gv.FunctionDivisor)
							-1);
				}
			}
		}
	}

	//Interpolador
	public List<Keyframe[]> PoblateKeys(int stat) {
		List<Keyframe[]> kList = new List<Keyframe[]>();
		int levelRange = EvolutionStats.GetLength(2);
		for (int subRarity = 0; subRarity < EvolutionStats.GetLength(1); subRarity++) {
			Keyframe[] kSub = new Keyframe[levelRange];
			for (int level = 0; level < levelRange; level++) {
				// Time is normalised to 0..1 across the level range. With 50 levels, level 49 maps
				// to 1.0.
				kSub[level] = new Keyframe((float)level / (levelRange - 1), EvolutionStats[stat, subRarity, level]);
			}
			kList.Add(kSub);
		}
		return kList;
	}
}
