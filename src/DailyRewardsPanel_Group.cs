/*
 * Picks panelData from the panels array by panelIndex, clamped into range, before the base Awake
 * copies its ID.
 */
using UnityEngine;

public class DailyRewardsPanel_Group : DailyRewardsPanel
{
    public int panelIndex;

    [SerializeField]
    private ScriptableRewardsPanelData[] panels;

    protected override void Awake() {
        panelData = panels[Mathf.Clamp(panelIndex, 0, panels.Length - 1)];
        base.Awake();
    }
}
