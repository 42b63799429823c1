/*
 * Fills a skill tooltip from a Hability. It moves the panel to a given x, writes the name, a
 * cooldown line and a category label, then builds a TextMeshPro rich-text description from the
 * skill's per-level arrays. The description is appended in stages, with color tags from GetColor
 * and target wording from GetTargetText. Every array read uses h.Level as its index, so each array
 * must hold an entry for that level.
 */
using UnityEngine;
using TMPro;

public class DALVIVAN_SkillInfoController : MonoBehaviour {

    [SerializeField] TextMeshProUGUI Name;
    [SerializeField] TextMeshProUGUI Target;
    [SerializeField] TextMeshProUGUI Turns;
    [SerializeField] TextMeshProUGUI Description;
    
    /// <summary>
    /// xPosition replaces only the world x coordinate. The shown name drops its first character, so
    /// h.Name must have at least one character or Substring throws.
    /// </summary>
    public void SetUpFromHability(Hability h, string characterName, float xPosition = 0f)
    {
        //  SetPosition
        transform.position = new Vector3(xPosition, transform.position.y, transform.position.z);
        //  Textos
        Name.text = h.Name.Substring(1);
        // A positive energy-bar count for the level is shown as a cooldown, so 3 gives "Cooldown 3
        // turns". Zero or less clears the line.
        if (h.EnergyBarsNeeded[h.Level] > 0)
        {
            Turns.text = "Cooldown " + h.EnergyBarsNeeded[h.Level].ToString() + " turns";
        }
        else
        {
            Turns.text = string.Empty;
        }
        // Description is reset here because every later step appends to it.
        Description.text = string.Empty;
        
        // This switch sets the category label. Combinations not listed, such as an ATTACK aimed at
        // an ally or a STATUS other than taunt or healing, leave Target showing its previous text.
        switch (h.HabilityType)
        {
            case Hability.HabilityTypeEnum.ATTACK:
                if (h.Target == Hability.TargetEnum.ENEMY)
                {
                    Target.text = "ATTACK";
                }
                else if (h.Target == Hability.TargetEnum.ENEMY_SQUAD)
                {
                    Target.text = "AREA ATTACK";
                }
                // Attack skills open the description with their damage, so an AttackDamage of 120
                // gives "120% Damage and " before the effect clause.
                Description.text += GetColor(Colors.YELLOW) + h.AttackDamage[h.Level] + "% " + GetColor(Colors.NORMAL) + "Damage and ";
                break;
            case Hability.HabilityTypeEnum.PASIVE:
                Target.text = "PASIVE";
                // Passive skills never show the cooldown, which overrides the text set above.
                Turns.text = string.Empty;
                break;
            case Hability.HabilityTypeEnum.STATUS:
                if(h.StatusBaseEffect == Hability.StatesEnum.PROVOCATION)
                {
                    Target.text = "TAUNT";
                }
                else if (h.StatusBaseEffect == Hability.StatesEnum.HEALING)
                {
                    Target.text = "HEALING";
                }
                break;
        }
        Description.text += GetColor(Colors.NORMAL);
        // A boost chance of 0 or 100 adds nothing. Any other value adds a prefix such as "50%
        // chance > " ahead of the effect.
        Description.text += (h.ProbabilityToBoost[h.Level] == 0 || h.ProbabilityToBoost[h.Level] == 100) ? string.Empty : GetColor(Colors.YELLOW) + h.ProbabilityToBoost[h.Level].ToString() + "% " + GetColor(Colors.NORMAL) + "chance > ";

        // Healing status skills are worded from h.Target and BaseEffect, for example "Heal Allies
        // 30% Max. Health", and skip the action switch entirely.
        if (h.HabilityType == Hability.HabilityTypeEnum.STATUS && h.StatusBaseEffect == Hability.StatesEnum.HEALING)
        {
            Description.text += GetColor(Colors.BLUE) + "<sprite=15> Heal " + GetTargetText(h.Target, characterName, false) + " " + GetColor(Colors.YELLOW) + h.BaseEffect[h.Level] + "% " + GetColor(Colors.NORMAL) + "Max. Health";
        }
        else
        {
            // The action type decides the effect clause. ACTIVATE grants or inflicts a state,
            // while INCREASE and DECREASE change an attribute by BaseEffect percent.
            switch (h.ActionType)
            {
                case Hability.ActionEnum.ACTIVATE:
                    switch (h.TargetToBoost)
                    {
                        // For self targets the clause reads like "Gain Counter Attack for 3
                        // turn(s)". OWN_SQUAD adds a leading "Allies ", giving "Allies Gain Bleed
                        // ...".
                        case Hability.TargetEnum.OWN:
                        case Hability.TargetEnum.OWN_SQUAD:
                            //  Report Text
                            if (h.StatusType != Hability.StatesEnum.INMUNITY)
                            {
                                if (h.TargetToBoost == Hability.TargetEnum.OWN_SQUAD)
                                    Description.text += GetTargetText(h.TargetToBoost, characterName, false) + " ";
                            }
                            switch (h.StatusType)
                            {
                                case Hability.StatesEnum.COUNTER_ATTACK:
                                    Description.text += GetColor(Colors.CYAN) + "Gain <sprite=12> Counter Attack ";
                                    break;
                                case Hability.StatesEnum.DOUBLE_ATTACK:
                                    Description.text += GetColor(Colors.CYAN) + "Gain <sprite=13> Double Attack ";
                                    break;
                                case Hability.StatesEnum.HEMORRHAGE:
                                    Description.text += GetColor(Colors.PURPLE) + "Gain <sprite=9> Bleed ";
                                    break;
                                case Hability.StatesEnum.PROVOCATION:
                                    Description.text += GetColor(Colors.CYAN) + "Gain <sprite=11> Taunt ";
                                    break;
                                case Hability.StatesEnum.STUN:
                                    Description.text += GetColor(Colors.ORANGE) +"Gain <sprite=8> Stun ";
                                    break;
                                case Hability.StatesEnum.HEALING:
                                    Description.text += GetColor(Colors.BLUE) + "Gain <sprite=10> Healing ";
                                    break;
                                case Hability.StatesEnum.INMUNITY:
                                    Description.text += GetColor(Colors.BLUE) + "<sprite=14>Remove negative effects on " + GetTargetText(h.TargetToBoost, characterName, false) + " ";
                                    break;
                            }
                            // A TurnsWithBoost of 0 for the level leaves out the duration.
                            Description.text += GetColor(Colors.NORMAL) + (h.TurnsWithBoost[h.Level] > 0 ? "for " + GetColor(Colors.YELLOW) + h.TurnsWithBoost[h.Level].ToString() + GetColor(Colors.NORMAL) + " turn(s)" : string.Empty);
                            break;
                        // Enemy targets get "Inflict" wording followed by the target, for example
                        // "Inflict Stun to All Enemies for 1 turn(s)" for ENEMY_SQUAD.
                        case Hability.TargetEnum.ENEMY:
                        case Hability.TargetEnum.ENEMY_SQUAD:
                            //  Report Text
                            switch (h.StatusType)
                            {
                                case Hability.StatesEnum.COUNTER_ATTACK:
                                    Description.text += GetColor(Colors.CYAN) + "Inflict <sprite=12> Counter Attack ";
                                    break;
                                case Hability.StatesEnum.DOUBLE_ATTACK:
                                    Description.text += GetColor(Colors.CYAN) + "Inflict <sprite=13> Double Attack ";
                                    break;
                                case Hability.StatesEnum.HEMORRHAGE:
                                    Description.text += GetColor(Colors.PURPLE) + "Inflict <sprite=9> Bleed ";
                                    break;
                                case Hability.StatesEnum.PROVOCATION:
                                    Description.text += GetColor(Colors.CYAN) + "Inflict <sprite=11> Taunt ";
                                    break;
                                case Hability.StatesEnum.STUN:
                                    Description.text += GetColor(Colors.ORANGE) + "Inflict <sprite=8> Stun ";
                                    break;
                                case Hability.StatesEnum.HEALING:
                                    Description.text += GetColor(Colors.BLUE) + "Inflict <sprite=10> Healing ";
                                    break;
                                case Hability.StatesEnum.INMUNITY:
                                    Description.text += GetColor(Colors.BLUE) + " <sprite=14>Remove negative effects on " + GetTargetText(h.TargetToBoost, characterName, false) + " ";
                                    break;
                            }
                            Description.text += GetColor(Colors.NORMAL) + "to "+ GetTargetText(h.TargetToBoost, characterName, false) + " ";
                            Description.text += (h.TurnsWithBoost[h.Level] > 0 ? "for " + GetColor(Colors.YELLOW) + h.TurnsWithBoost[h.Level].ToString() + GetColor(Colors.NORMAL) + " turn(s)" : string.Empty);
                            break;
                    }
                    break;
                case Hability.ActionEnum.DECREASE:
                    // The possessive target is placed right after "Decrease ", so with ENEMY and
                    // ATTACK the result is "Decrease Enemy's<sprite=1> Attack by 20% for 2
                    // turn(s)".
                    Description.text += GetColor(Colors.RED) + "Decrease " + GetTargetText(h.TargetToBoost, characterName, true);
                    // Decrease uses sprite indices 1, 3, 5 and 7. INCREASE below uses 0, 2, 4 and
                    // 6 for the same attributes.
                    switch (h.AttributeType)
                    {
                        case Hability.AttributtesEnum.ATTACK:
                            Description.text += "<sprite=1> Attack ";
                            break;
                        case Hability.AttributtesEnum.DEFENSE:
                            Description.text += "<sprite=3> Defense ";
                            break;
                        case Hability.AttributtesEnum.SPEED:
                            Description.text += "<sprite=5> Speed ";
                            break;
                        case Hability.AttributtesEnum.CRITICAL:
                            Description.text += "<sprite=7> Critical ";
                            break;
                    }
                    Description.text += GetColor(Colors.NORMAL)+ "by " + GetColor(Colors.YELLOW) + h.BaseEffect[h.Level] + "% " + (h.TurnsWithBoost[h.Level] > 0 ? GetColor(Colors.NORMAL) + "for " + GetColor(Colors.YELLOW) + h.TurnsWithBoost[h.Level].ToString() + GetColor(Colors.NORMAL) + " turn(s)" : string.Empty);
                    break;
                case Hability.ActionEnum.DEACTIVATE:
                    // This assignment replaces everything built so far, including any damage or
                    // chance prefix. It shows the name of this GameObject, not the skill name.
                    Description.text = GetColor(Colors.RED) + "CHECK " + name;
                    break;
                case Hability.ActionEnum.INCREASE:
                    Description.text += GetColor(Colors.GREEN) + "Increase " + GetTargetText(h.TargetToBoost, characterName, true);
                    switch (h.AttributeType)
                    {
                        case Hability.AttributtesEnum.ATTACK:
                            Description.text += "<sprite=0> Attack ";
                            break;
                        case Hability.AttributtesEnum.DEFENSE:
                            Description.text += "<sprite=2> Defense ";
                            break;
                        case Hability.AttributtesEnum.SPEED:
                            Description.text += "<sprite=4> Speed ";
                            break;
                        case Hability.AttributtesEnum.CRITICAL:
                            Description.text += "<sprite=6> Critical ";
                            break;
                    }
                    Description.text += GetColor(Colors.NORMAL) + "by " + GetColor(Colors.YELLOW) + h.BaseEffect[h.Level] + "% " + (h.TurnsWithBoost[h.Level] > 0 ? GetColor(Colors.NORMAL) + "for " + GetColor(Colors.YELLOW) + h.TurnsWithBoost[h.Level].ToString() + GetColor(Colors.NORMAL) + " turn(s)" : string.Empty);
                    break;
            }
        }
    }

    /// <summary>
    /// These are logical colors, which GetColor turns into TextMeshPro color tags.
    /// </summary>
    enum Colors
    {
        NORMAL,
        RED,
        YELLOW,
        GREEN,
        BLUE,
        CYAN,
        PURPLE,
        ORANGE
    }

    /// <summary>
    /// Returns an opening color tag whose value comes from Constants. Tags are never closed, so
    /// each new tag sets the color for the text after it. An unlisted value gives an empty string,
    /// so no tag is added.
    /// </summary>
    string GetColor(Colors color)
    {
        switch (color)
        {
            case Colors.NORMAL:
                return "<color=" + Constants.SKILL_TEXT_NORMAL + ">";
            case Colors.RED:
                return "<color=" + Constants.SKILL_TEXT_RED + ">";
            case Colors.YELLOW:
                return "<color=" + Constants.SKILL_TEXT_YELLOW + ">";
            case Colors.GREEN:
                return "<color=" + Constants.SKILL_TEXT_GREEN + ">";
            case Colors.BLUE:
                return "<color=" + Constants.SKILL_TEXT_BLUE + ">";
            case Colors.CYAN:
                return "<color=" + Constants.SKILL_TEXT_CYAN + ">";
            case Colors.PURPLE:
                return "<color=" + Constants.SKILL_TEXT_PURPLE + ">";
            case Colors.ORANGE:
                return "<color=" + Constants.SKILL_TEXT_ORANGE + ">";
        }
        return string.Empty;
    }
    /// <summary>
    /// Builds the target wording. When possesion is true, OWN gets "'s", or only "'" if the name
    /// ends in a lowercase s, giving "Knight's" and "Guards'". The squads take "'" and ENEMY takes
    /// "'s". Unknown targets give an empty string.
    /// </summary>
    string GetTargetText(Hability.TargetEnum target, string characterName, bool possesion)
    {
        switch (target)
        {
            case Hability.TargetEnum.OWN:
                return characterName + (possesion ? (characterName.EndsWith("s") ? "'" : "'s") : string.Empty);
            case Hability.TargetEnum.OWN_SQUAD:
                return "Allies" + (possesion ? "'" : string.Empty);
            case Hability.TargetEnum.ENEMY:
                return "Enemy" + (possesion ? "'s" : string.Empty);
            case Hability.TargetEnum.ENEMY_SQUAD:
                return "All Enemies" + (possesion ? "'" : string.Empty);
        }
        return string.Empty;
    }
}
