/// <summary>
/// Fifteen progress kinds, numbered 0 to 14 in declaration order, from REACH_PLAYER_LEVEL to
/// USE_TICKETS.
/// </summary>
public enum AchievementProgressCondition
{
    REACH_PLAYER_LEVEL,
    PLAY_FOR_DAYS,
    COMPLETE_LEVEL,
    COMPLETE_CHAPTER,
    GET_ALL_STARS_IN_CHAPTER,
    DEFEAT_TYPE_OF_ENEMY,
    DEFEAT_BOSS,
    RECRUIT_CHARACTERS,
    LEVEL_UP_CHARACTER,
    LEVEL_UP_SKILL,
    UNLOCK_VAULTS,
    USE_SOFTCOIN,
    USE_HARDCOIN,
    USE_FUEL,
    USE_TICKETS
}
