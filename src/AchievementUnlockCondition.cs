/// <summary>
/// Two unlock conditions; NONE is 0 and so is the enum's default value.
/// </summary>
public enum AchievementUnlockCondition
{
    NONE,
    COMPLETE_ACHIEVEMENT
}
