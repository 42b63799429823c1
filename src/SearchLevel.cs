/// <summary>
/// One result of a level search: the fight that matched, with the level and chapter it belongs to.
/// </summary>
public class SearchLevel
{
    public Chapter Chapter;
    public ChapterLevelData Level;
    public FightData Fight;

    public SearchLevel(Chapter chapter, ChapterLevelData level, FightData fight)
    {
        Chapter = chapter;
        Level = level;
        Fight = fight;
    }
}
