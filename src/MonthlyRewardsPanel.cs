/*
 * Uses the current month as the panel index, January being 0, before the group lookup.
 */
using System;

public class MonthlyRewardsPanel : DailyRewardsPanel_Group
{
    protected override void Awake() {
        panelIndex = DateTime.Now.Month - 1;
        base.Awake();
    }
}
