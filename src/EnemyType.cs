/// <summary>
/// Five enemy types valued 0 to 4, with DEFAULT as 0.
/// </summary>
public enum EnemyType
{
    DEFAULT,
    MINE,
    PROSPECTOR,
    HOVERCRAFT,
    GYROMANCER
}
