/// <summary>
/// Four in-game notification kinds valued 0 to 3; DEFAULT is 0.
/// </summary>
public enum IN_GAME_NOTIFICATION_TYPE
{
    DEFAULT,
    NEW_CHARACTER,
    FRAGMENT_UP,
    HABILITY_UP
}
