/*
 * Holds the game's display texts as static strings and two-row string tables. The color fields are
 * rich-text opening tags that the tables concatenate in front of the words they color; no entry
 * adds a closing tag. Each table is a rectangular [row, column] array in which both rows have the
 * same column count, and an entry is found by its column position.
 */
using UnityEngine;

public static class LocalizationTexts{

    /// <summary>
    /// Five description fields, one per class name, matching the five classes the tutorial text
    /// mentions.
    /// </summary>
    public static readonly string BERSERK_DESCRIPTION = string.Empty;
    public static readonly string TECHNOLOGIST_DESCRIPTION = string.Empty;
    public static readonly string SCIENTIST_DESCRIPTION = string.Empty;
    public static readonly string PILOT_DESCRIPTION = string.Empty;
    public static readonly string LUNATIC_DESCRIPTION = string.Empty;

    public static readonly string TUTORIAL_TEXT_COLOR_NORMAL = "<color=#ffe8d6>";
    public static readonly string TUTORIAL_TEXT_COLOR_RED = "<color=#ff3f3f>";
    public static readonly string TUTORIAL_TEXT_COLOR_PURPLE = "<color=#CA1AFF>";
    public static readonly string TUTORIAL_TEXT_COLOR_CYAN = "<color=#66ddb2>";

    /// <summary>
    /// Static initializers run in textual order, so the color tags must stay above the tables: a
    /// table declared first would read them as null, and + treats null as an empty string, so the
    /// colors would drop out silently. This table is 2 x 26; an entry added to one row needs one in
    /// the other, since a rectangular initializer with uneven rows does not compile.
    /// </summary>
    public static readonly string[,] TUTORIAL_TEXTS = new string[,]{ 
        {
            TUTORIAL_TEXT_COLOR_NORMAL + "Welcome to " + TUTORIAL_TEXT_COLOR_CYAN + "QUEST 4 FUEL" + TUTORIAL_TEXT_COLOR_NORMAL + ", captain. Follow my instructions and you will be a great leader!",
            TUTORIAL_TEXT_COLOR_NORMAL + "I will instruct you in " + TUTORIAL_TEXT_COLOR_RED + "BATTLE" + TUTORIAL_TEXT_COLOR_NORMAL + ". Let's fight that enemies.",
            TUTORIAL_TEXT_COLOR_NORMAL + "Use Betsy's " + TUTORIAL_TEXT_COLOR_RED + "special ability" + TUTORIAL_TEXT_COLOR_NORMAL + " to defeat the remaining enemies.",
            TUTORIAL_TEXT_COLOR_NORMAL + "Time to set up your battle " + TUTORIAL_TEXT_COLOR_RED + "SQUAD" + TUTORIAL_TEXT_COLOR_NORMAL + "! Let's add the new charcter to the party!.",
            TUTORIAL_TEXT_COLOR_NORMAL + "There are " + TUTORIAL_TEXT_COLOR_RED + "5 different classes in Quest 4 Fuel" + TUTORIAL_TEXT_COLOR_NORMAL + ", take advantage focusing the right target.",
            TUTORIAL_TEXT_COLOR_NORMAL + "The enemies are getting stronger. We need to " + TUTORIAL_TEXT_COLOR_RED + "TRAIN " + TUTORIAL_TEXT_COLOR_NORMAL + "Betsy!",
            TUTORIAL_TEXT_COLOR_NORMAL + "You need this " + TUTORIAL_TEXT_COLOR_RED + "OBJECT" + TUTORIAL_TEXT_COLOR_NORMAL + " to " + TUTORIAL_TEXT_COLOR_RED + "IMPROVE" + TUTORIAL_TEXT_COLOR_NORMAL + " Betsy's" + TUTORIAL_TEXT_COLOR_RED + " BASIC ABILITY.",
            TUTORIAL_TEXT_COLOR_NORMAL + "You can find the objects completing levels. Complete this one for get the " + TUTORIAL_TEXT_COLOR_RED + "OBJECT " + TUTORIAL_TEXT_COLOR_NORMAL + "we are searching for.",
            TUTORIAL_TEXT_COLOR_NORMAL + "You can repeat the levels for farming objects. It's faster using the " + TUTORIAL_TEXT_COLOR_RED + "AUTOPLAY.",
            TUTORIAL_TEXT_COLOR_NORMAL + "We've got he " + TUTORIAL_TEXT_COLOR_RED + "OBJECT" + TUTORIAL_TEXT_COLOR_NORMAL + " we wanted. Let's go to " + TUTORIAL_TEXT_COLOR_RED + "IMPROVE" + TUTORIAL_TEXT_COLOR_NORMAL + " the Besty's " + TUTORIAL_TEXT_COLOR_RED + "BASIC ABILITY" + TUTORIAL_TEXT_COLOR_NORMAL + "!",
            TUTORIAL_TEXT_COLOR_NORMAL + "We have all the objects ready for level up the ability. You need spend some" + TUTORIAL_TEXT_COLOR_RED + " GOLD" + TUTORIAL_TEXT_COLOR_NORMAL + " on it.",
            TUTORIAL_TEXT_COLOR_NORMAL + "Good job, captain! We are stronger now. Make sure to " + TUTORIAL_TEXT_COLOR_RED + "TRAIN " + TUTORIAL_TEXT_COLOR_NORMAL + "your squad regularly.",
            TUTORIAL_TEXT_COLOR_NORMAL + "Good job, captain. We defeated" + TUTORIAL_TEXT_COLOR_RED + " THE BOSS " + TUTORIAL_TEXT_COLOR_NORMAL + "and we completed the " + TUTORIAL_TEXT_COLOR_RED + "FIRST CHAPTER" + TUTORIAL_TEXT_COLOR_NORMAL + "!",
            TUTORIAL_TEXT_COLOR_NORMAL + "We've unlocked the " + TUTORIAL_TEXT_COLOR_RED + "hard mode" + TUTORIAL_TEXT_COLOR_NORMAL + ".",
            TUTORIAL_TEXT_COLOR_NORMAL + "In the " + TUTORIAL_TEXT_COLOR_RED + "HARD MODE" + TUTORIAL_TEXT_COLOR_NORMAL + ", we can get " + TUTORIAL_TEXT_COLOR_PURPLE + "FRAGMENTS " + TUTORIAL_TEXT_COLOR_NORMAL + "for improve or recruit new characters. Beat the level and get a Tracy's fragment.",
            TUTORIAL_TEXT_COLOR_NORMAL + "We found a " + TUTORIAL_TEXT_COLOR_PURPLE + "fragment " + TUTORIAL_TEXT_COLOR_NORMAL + "!",
            TUTORIAL_TEXT_COLOR_NORMAL + "We can upgrade the" + TUTORIAL_TEXT_COLOR_PURPLE + " sub-rarity" + TUTORIAL_TEXT_COLOR_NORMAL + " of Tracy and get another" + TUTORIAL_TEXT_COLOR_RED + " special hability"  + TUTORIAL_TEXT_COLOR_NORMAL + ".",
            TUTORIAL_TEXT_COLOR_NORMAL + "Use Betsy's " + TUTORIAL_TEXT_COLOR_RED + "BASIC ABILITY" + TUTORIAL_TEXT_COLOR_NORMAL + ".",
            TUTORIAL_TEXT_COLOR_NORMAL + "Commander, I'm leaving you in charge of this matter. I'll check in with you later.",
            TUTORIAL_TEXT_COLOR_NORMAL + "Congratulations, Captain. We've recruited " + TUTORIAL_TEXT_COLOR_RED + "Tracy" + TUTORIAL_TEXT_COLOR_NORMAL + "!",
            TUTORIAL_TEXT_COLOR_NORMAL + "Congratulations, Captain. We've recruited " + TUTORIAL_TEXT_COLOR_RED + "Kali" + TUTORIAL_TEXT_COLOR_NORMAL + "!",
            TUTORIAL_TEXT_COLOR_NORMAL + "Congratulations, Captain. We've recruited " + TUTORIAL_TEXT_COLOR_RED + "Bulletstorm" + TUTORIAL_TEXT_COLOR_NORMAL + "!",
            TUTORIAL_TEXT_COLOR_NORMAL + "Let's add " + TUTORIAL_TEXT_COLOR_RED + "Tracy" + TUTORIAL_TEXT_COLOR_NORMAL + " to the party!",
            TUTORIAL_TEXT_COLOR_NORMAL + "Let's add " + TUTORIAL_TEXT_COLOR_RED + "Kali" + TUTORIAL_TEXT_COLOR_NORMAL + " to the party!",
            TUTORIAL_TEXT_COLOR_NORMAL + "Let's add " + TUTORIAL_TEXT_COLOR_RED + "Bulletstorm" + TUTORIAL_TEXT_COLOR_NORMAL + " to the party!",
            TUTORIAL_TEXT_COLOR_NORMAL + "Use " + TUTORIAL_TEXT_COLOR_RED + "Kali's SPECIAL ABILITY " + TUTORIAL_TEXT_COLOR_NORMAL + "to heal the squad.",
        },
        {
            "","","","","","","","","","","","","","","","","",
            "","","","","","","","","",
        }
    };
    public static readonly string[,] MENU_TEXTS = new string[,] {
        {
            TUTORIAL_TEXT_COLOR_NORMAL +"BRONZE VAULT", TUTORIAL_TEXT_COLOR_NORMAL +"SILVER VAULT", TUTORIAL_TEXT_COLOR_NORMAL +"GOLDEN VAULT", TUTORIAL_TEXT_COLOR_NORMAL +"FREE!!",
            TUTORIAL_TEXT_COLOR_NORMAL +"BRONZE RACER", TUTORIAL_TEXT_COLOR_NORMAL +"SILVER RACER", TUTORIAL_TEXT_COLOR_NORMAL +"GOLDEN RACER",
            TUTORIAL_TEXT_COLOR_NORMAL +"PACK I",TUTORIAL_TEXT_COLOR_NORMAL +"PACK II",TUTORIAL_TEXT_COLOR_NORMAL +"PACK III",TUTORIAL_TEXT_COLOR_NORMAL +"PACK IV",TUTORIAL_TEXT_COLOR_NORMAL +"PACK V",
            TUTORIAL_TEXT_COLOR_NORMAL +"VAULTS",TUTORIAL_TEXT_COLOR_NORMAL +"SOFTCOIN",TUTORIAL_TEXT_COLOR_NORMAL +"HARDCOIN",TUTORIAL_TEXT_COLOR_NORMAL +"FUEL"
        },
        {
            "","","","","","","",
            "","","","","",
            "","","",""
        }
    };

    /// <summary>
    /// 2 x 5, with columns lining up with DescriptionID in QuestsInfo: 0 is the final COMPLETE_ALL
    /// quest, and 1 to 4 are the vault, level-up, normal-fight and hard-fight quests. The counts 10
    /// and 3 in the wording repeat the RequirementQuantity values there, so a change to one needs
    /// the other.
    /// </summary>
    public static readonly string[,] QUEST_TEXTS = new string[,]
    {
        {
            TUTORIAL_TEXT_COLOR_NORMAL +"Complete all quests", TUTORIAL_TEXT_COLOR_NORMAL +"Open vault", TUTORIAL_TEXT_COLOR_NORMAL +"Level up a character",
            TUTORIAL_TEXT_COLOR_NORMAL +"End 10 fights",TUTORIAL_TEXT_COLOR_NORMAL +"End 3 fights on hard mode"
        },
        {
            "","","","","",
        }
    };
    /// <summary>
    /// 2 x 7 status descriptions, one per STATUS_STRING_* label in Constants; by their wording they
    /// run taunt, counter attack, double attack, healing, immunity, stun and bleed.
    /// </summary>
    public static readonly string[,] STATUS_TEXTS = new string[,]
    {
        {
            TUTORIAL_TEXT_COLOR_NORMAL +"Enemies can only attack you", TUTORIAL_TEXT_COLOR_NORMAL +"Attack an enemy when receiving an attack",
            TUTORIAL_TEXT_COLOR_NORMAL +"Hit 2 times when using ",
            TUTORIAL_TEXT_COLOR_NORMAL +"healed of Max. Health each turn",
            TUTORIAL_TEXT_COLOR_NORMAL +"Immune to negative effects", TUTORIAL_TEXT_COLOR_NORMAL +"Unable to attack",
            TUTORIAL_TEXT_COLOR_NORMAL +"lose of Max. Health each turn"
        },
        {
            "","","","","","",""
        }
    };
}
