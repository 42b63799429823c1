using UnityEngine;

/*
 * This script implements the quest item methods.
 */
public class QuestItem
{
    // Enum that explain what requirements every quest have to be completed
    public enum Quest_Requirements { OPEN_VAULT, CHARACTER_LEVEL_UP, FIGHT_LEVEL_NORMAL, FIGHT_LEVEL_HARD, COMPLETE_ALL, }

    // Variables
    public int DescriptionID; // String id of the quest description
    public int SoftCoin; // Softcoin prize given when the quest is completed
    public int HardCoin; // Hardcoin prize given when the quest is completed
    public int PlayerExperience; // Experience of the player prize given when the quest is completed
    public int Tickets; // Tickets given when the quest is completed
    public int FragmentID = -1; // Fragment prize given when the quest is completed. -1 = Doesn't give fragment prize.

    public bool Available; // Tells the system if the quest is completed so the player can claim the rewards
    public bool Given;  // Tells the system if the quest rewards hsa been claimed.

    public Quest_Requirements RequirementType; // The requirements the player has to complete to finish the quest
    public int RequirementQuantity; // The clear number the player have to complete to finish the quest
    public int RequirementCurrent; // Counter that represent the progress of the player trough the quest. At the end it has to have the same value as RequirementQuantity 

    // Getter that returns if the quest is completed. 
    public bool IsCompleted()
    {
        // Uses >= so any extra progress beyond the target still counts as complete.
        return RequirementCurrent >= RequirementQuantity;
    }

    // Getter that returns if the quest is completed right now. This way we save every quest that was completed in the past.
    public bool IsCompletedNow()
    {
        // Returns true only once per completion: after Available is set, later calls return false
        // until the reward is claimed or Reset runs.
        if (Available) return false;
        if (RequirementCurrent >= RequirementQuantity)
        {
            Available = true;
            return true;
        }
        return false;
    }

    // When we finish all the quest we need to be able to restart them so we can earn the rewards every day.
    public void Reset()
    {
        RequirementCurrent = 0;
        Given = Available = false;
    }

    /// <summary>
    /// Marks the reward as claimed before asking the persistence manager to grant it, so the flags
    /// stay changed even when that call returns false.
    /// </summary>
    public bool GivePrize()
    {
        Available = false;
        Given = true;
        return DALVIVAN_PersistentDataManager.Instance.GiveQuestPrize(this);
    }
}
