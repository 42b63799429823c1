/*
 * Computes one attack's damage between CharacterA and CharacterB, with the direction chosen by
 * ActualState. The components are stored in damageValues and the crit result in a private flag
 * read by IsCrit. The caller sets both characters and the state before calling CalculateDmg; with
 * NONE it returns and leaves the previous values in place.
 */
using UnityEngine;

public class DamageCalculatorData
{
	public DamageCalculatorData()
	{
		ActualState = DamageCalculatorStates.NONE;
		damageValues = new Damage();
	}

	public enum DamageCalculatorStates { NONE, A_TO_B, B_TO_A }

	public DamageCalculatorStates ActualState { get; set; }

	public Character CharacterA { get; set; }
	public Character CharacterB { get; set; }

	public Damage damageValues;

	private bool crit;

	/// <summary>
	/// AttackDamage is a percentage applied to the summed damage, so 100 means full damage.
	/// </summary>
	public void CalculateDmg(GlobalVariables gv, int AttackDamage) {
		//Get Characters
		Character attacker = null;
		Character defender = null;

		if (ActualState == DamageCalculatorStates.A_TO_B) {
			attacker = CharacterA;
			defender = CharacterB;
		}
		else if(ActualState == DamageCalculatorStates.B_TO_A) {
			attacker = CharacterB;
			defender = CharacterA;
		}
		else {
			//Non Character is attacking!
			return;
		}

		//Levels
		damageValues.DamageLevel = (attacker.Level - defender.Level) < 0 ? 0 : (attacker.Level - defender.Level);
		// Example: attacker level 12 against defender level 10 gives a gap of 2, plus 12, so 14
		// before the multiplier. A lower-level attacker contributes only its own level.
		damageValues.DamageLevel += attacker.Level;
		damageValues.DamageLevel *= gv.DamageLevelMultiplier;

		//Search Class
		damageValues.DamageInc = 0.0f;
		ClassRelation.TypeOfRelation relation = ClassRelation.TypeOfRelation.NEUTRAL;

		// Only the first relation naming the defender's class counts. Its Multiplier is a
		// percentage: STRONG 25 gives 1.25, WEAK 25 gives 0.75, and no match gives 1.0.
		for (int i = 0; i < attacker.Class.Relations.Count; i++) {
			if (attacker.Class.Relations[i].relatedClass == defender.Class.Name) {
				damageValues.DamageInc = attacker.Class.Relations[i].Multiplier;
				relation = attacker.Class.Relations[i].ActualRelation;
				break;
			}
		}

		//increase or decrease? multiplier
		if (relation == ClassRelation.TypeOfRelation.STRONG)
			damageValues.DamageInc = 1.0f + (damageValues.DamageInc / 100.0f);
		else if (relation == ClassRelation.TypeOfRelation.WEAK)
			damageValues.DamageInc = 1.0f - (damageValues.DamageInc / 100.0f);
		else
			damageValues.DamageInc = 1.0f;

		// Goes negative when the defender's divided defense exceeds the scaled attack.
		damageValues.DamageCharacter = (int)(attacker.Stats["Attack"] * damageValues.DamageInc) - (defender.Stats["Defense"] / gv.DefenseStatDivisor);

		//Crits
		int critBase = attacker.Stats["Critical"] / 2;
		// critBase is half of Critical, using integer division, and the roll is a float between
		// critBase times the multiplier and critBase, truncated to an int.
		damageValues.DamageCrit = (int)Random.Range(critBase * gv.DamageCritMultiplier, critBase);

		//IS UICrit?
		crit = damageValues.DamageCrit > (critBase - (critBase * gv.DamageCritMultiplier)) * 0.7f + (critBase * gv.DamageCritMultiplier);
		
		//Habilities
		damageValues.DamageTotal = (int)((damageValues.DamageLevel + damageValues.DamageCrit + damageValues.DamageCharacter) * (AttackDamage / 100.0f));

		//Health Left
		damageValues.HealthLeft = defender.Stats["Health"] - damageValues.DamageTotal;

		// Uses the integer quotient plus one: Health 100 against DamageTotal 30 gives 3 + 1 = 4. A
		// total of 0 or less never kills, which gives int.MaxValue.
		damageValues.Turns = damageValues.DamageTotal > 0 ? Mathf.CeilToInt((defender.Stats["Health"] / damageValues.DamageTotal)) + 1 : int.MaxValue;
	}

	/// <summary>
	/// Reflects only the last CalculateDmg call that got past the state check.
	/// </summary>
	public bool IsCrit()
	{
		return crit;
	}
}

public class Damage
{
	public int DamageLevel { get; set; }
	public int DamageCharacter { get; set; }
	public float DamageInc { get; set; }
	public int DamageCrit { get; set; }
	public int DamageTotal { get; set; }
	public int HealthLeft { get; set; }
	public int Turns { get; set; }

	public Damage()
	{
		Turns = HealthLeft = DamageTotal = DamageCrit = DamageCharacter = DamageLevel = 0;
		DamageInc = 0.0f;
	}
}
