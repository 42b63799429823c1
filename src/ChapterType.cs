/// <summary>
/// Six chapter types numbered 0 to 5; DEFAULT is 0, the default value.
/// </summary>
public enum ChapterType
{
    DEFAULT,
    DESERT,
    CITY,
    BEACH,
    SWAMP,
    SNOW
}
