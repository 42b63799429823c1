/// <summary>
/// Three reset kinds: None (0), Monthly and Completed; None is the default.
/// </summary>
public enum RewardPanelResetType
{
    None,
    Monthly,
    Completed
}
