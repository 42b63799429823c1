/*
 * Editor-created asset that holds one panel's ID, title, reset type and prizes. DailyRewardsPanel
 * builds one element per prize.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RewardsPanelData", menuName = "RewardsPanelData", order = 4)]
public class ScriptableRewardsPanelData : ScriptableObject
{
    public string panelID;
    public string panelTitle;
    public RewardPanelResetType resetType;
    public List<PrizeData> rewards;
}
