/*
 * Defines the repeatable quest list and the final quest as shared QuestItem instances with their
 * rewards and goals. Fields left out keep their defaults: 0 for unset rewards and -1 for
 * FragmentID, so only the final quest gives a fragment.
 */
using UnityEngine;
/*
 * This class contains the incremental quests and the final quest information.
 *      Also, this class has the quest information.
 */
public static class QuestsInfo
{
    #region Quest list
    /// <summary>
    /// Static but not readonly, and its QuestItem objects are mutable, so progress counters and
    /// flags live in these shared instances.
    /// </summary>
    public static QuestItem[] quests = new QuestItem[]
    {
        new QuestItem()
        {
            // DescriptionID is a column index into LocalizationTexts.QUEST_TEXTS.
            DescriptionID = 1,
            SoftCoin = 50,
            PlayerExperience = 10,
            RequirementType = QuestItem.Quest_Requirements.OPEN_VAULT,
            RequirementQuantity = 1
        },
        new QuestItem()
        {
            DescriptionID = 2,
            SoftCoin = 50,
            PlayerExperience = 10,
            RequirementType = QuestItem.Quest_Requirements.CHARACTER_LEVEL_UP,
            RequirementQuantity = 1
        },
        new QuestItem()
        {
            DescriptionID = 3,
            SoftCoin = 200,
            HardCoin = 10,
            PlayerExperience = 15,
            Tickets = 2,
            RequirementType = QuestItem.Quest_Requirements.FIGHT_LEVEL_NORMAL,
            RequirementQuantity = 10
        },
        new QuestItem()
        {
            DescriptionID = 4,
            SoftCoin = 100,
            HardCoin = 5,
            PlayerExperience = 15,
            Tickets = 2,
            RequirementType = QuestItem.Quest_Requirements.FIGHT_LEVEL_HARD,
            RequirementQuantity = 3
        },
    };

    /// <summary>
    /// readonly fixes only the reference; the object's progress and flags can still change.
    /// </summary>
    public static readonly QuestItem finalQuest = new QuestItem()
    {
        DescriptionID = 0,
        FragmentID = 20,
        SoftCoin = 250,
        HardCoin = 5,
        PlayerExperience = 30,
        RequirementType = QuestItem.Quest_Requirements.COMPLETE_ALL,
        RequirementQuantity = 1
    };
    #endregion
}
