/*
 * Gathers the game's tuning values in one static class, grouped by comment headings: layout
 * margins, save paths, character and level limits, energy prices, scene timing, gameplay offsets,
 * status labels, floating-text sizes, speeds and colors, and the NG_ values with shop and quest
 * costs. Every field is static readonly rather than const, which lets the class hold Vector3 and
 * Color instances built once when the type is first initialized.
 */
using UnityEngine;

public static class Constants{
    #region individual
    public static readonly int STATS_QUANTITY = 5;

    // GUI Constants
    public static readonly int MARGIN_SMALL = 10;
    public static readonly int MARGIN_LARGE = 25;
    public static readonly int MARGIN_HORIZONTAL_SMALL = 100;
    public static readonly int MARGIN_HORIZONTAL_EXTRA_SMALL = 50;
    public static readonly int MARGIN_HORIZONTAL_TAB = 20;

    // Serialization Constants
    public static readonly string INTERNAL_SAVE_PATH = "Assets/Resources/Data";
    public static readonly string SAMPLE_CLASS_NAME = "Sample Name";
    public static readonly string GENERAL_DATA_FILENAME = "data.json";
    public static readonly bool SECURE_FLAG = false;


    // Character Constants
    public static readonly float TOTAL_ENERGY = 0.5f;
    public static readonly float TOTAL_ENERGY_OFFSET = 0.3f;
    public static readonly int HABILITY_LEVEL_QUANTITY = 6;
    /// <summary>
    /// HABILITY_QUANTITY equals the literal 5 that the habilities panel uses to place passive
    /// icons; that code does not read this field, so the two must be changed together.
    /// </summary>
    public static readonly int HABILITY_QUANTITY = 5;
    public static readonly int OBJ_PER_HABILITY_LEVEL_QUANTITY = 4;
    public static readonly int MAX_LEVEL_PLAYER = 80;


    // Prices constants
    public static readonly int HARDCOIN_ENERGY_VALUE = 50;
    public static readonly int VIDEO_ENERGY_VALUE = 30;
    public static readonly int HOURS_VIDEO_ENERGY = 12;
    public static readonly int MAX_VIDEO_ENERGY = 3;


    // GameManager scene switch constant
    public static readonly float TIME_TO_CHANGE_SCENE = 0.16f;
    public static readonly float TRANSITION_STANDARD_TIME = 0.6f;
    public static readonly float SLOW_TIME_SCALE = 0.2f;

    // Gameplay
    public static readonly int HEMORRHAGE_DAMAGE_VALUE = 10;
    public static readonly float DRIVE_TO_SCREEN_MARGIN_VALUE = 2.0f;
    /// <summary>
    /// Vector3 cannot be a const, so this offset is a readonly instance; only its z component is
    /// non-zero.
    /// </summary>
    public static readonly Vector3 GAMEPLAY_Z_OFFSET = new Vector3(0, 0, -3);

    //Status
    public static readonly string STATUS_STRING_COUNTER_ATTACK = "Counter Attack";
    /// <summary>
    /// Seven status labels; STATUS_TEXTS in LocalizationTexts also holds seven descriptions, but in
    /// a different order, so match the two by meaning rather than by position.
    /// </summary>
    public static readonly string STATUS_STRING_DOUBLE_ATTACK = "Double Attack";
    public static readonly string STATUS_STRING_HEALING = "Healing";
    public static readonly string STATUS_STRING_BLEED = "Bleed";
    public static readonly string STATUS_STRING_INMUNITY = "Inmunity";
    public static readonly string STATUS_STRING_TAUNT = "Taunt";
    public static readonly string STATUS_STRING_STUN = "Stun";

    // Character GUI
    public static readonly Color SELECTED_CHARACTER_OUTLINE = new Color(0.8f, 1f, 1f);

    // FX ConstantManager
    public static readonly double FX_FONT_SIZE = 0.86;
    public static readonly double FX_FONT_SIZE_SMALL = 0.6;
    public static readonly double FX_FONT_SIZE_LARGE = 0.9;


    /// <summary>
    /// The normal and _FAST groups are parallel triples of fade-in, delay and fade-out values; the
    /// fast delay of 6 is twelve times the normal 0.5.
    /// </summary>
    public static readonly float TEXT_MOVEMENT_SPEED_FADE_IN = 4f;
    public static readonly float TEXT_MOVEMENT_SPEED_DELAY = 0.5f;
    public static readonly float TEXT_MOVEMENT_SPEED_FADE_OUT = 0.5f;

    public static readonly float TEXT_MOVEMENT_SPEED_FADE_IN_FAST = 6f;
    public static readonly float TEXT_MOVEMENT_SPEED_DELAY_FAST = 6f;
    public static readonly float TEXT_MOVEMENT_SPEED_FADE_OUT_FAST = 1f;

    /// <summary>
    /// Channels are 0–255 values divided by 255f; one float operand is enough for float division,
    /// so 235 / 255f gives about 0.92, whereas 235 / 255 with two ints would give 0.
    /// </summary>
    public static readonly Color DAMAGE_TEXT_COLOR = new Color(233f / 255f, 39f / 255f, 39f / 255f);
    public static readonly Color HEALING_TEXT_COLOR = new Color(99f / 255f, 235 / 255f, 19f / 255f);
    public static readonly Color CRITICAL_TEXT_COLOR = new Color(253 / 255f, 149 / 255f, 1f / 255f);
    public static readonly Color INFO_TEXT_COLOR = new Color(80 / 255f, 124 / 255f, 198 / 255f);

    /// <summary>
    /// Bare hex strings with no rich-text wrapper, unlike the TUTORIAL_TEXT_COLOR_* tags in
    /// LocalizationTexts; SKILL_TEXT_CYAN carries the same hex as TUTORIAL_TEXT_COLOR_CYAN.
    /// </summary>
    public static readonly string SKILL_TEXT_NORMAL = "#FFFFFF";
    public static readonly string SKILL_TEXT_RED = "#e61919";
    public static readonly string SKILL_TEXT_GREEN = "#55cf1d";
    public static readonly string SKILL_TEXT_YELLOW = "#fbb319";
    public static readonly string SKILL_TEXT_ORANGE = "#f27a19";
    public static readonly string SKILL_TEXT_BLUE = "#73a2ef";
    public static readonly string SKILL_TEXT_CYAN = "#66ddb2";
    public static readonly string SKILL_TEXT_PURPLE = "#9d64d8";

    // Persistent Data Constants
    public static readonly string NG_PLAYER_NAME = string.Empty;
    public static readonly int NG_LEVEL = 1;
    public static readonly int NG_ENERGY = 60;
    public static readonly int NG_EXPERIENCE = 0;
    public static readonly int NG_SOFTCOIN = 100;
    public static readonly int NG_HARDCOIN = 50;
    public static readonly int NG_TICKETS = 3;
    /// <summary>
    /// Vault wait hours rise 4, 8, 12 from bronze to gold, the same order as the BRONZE, SILVER and
    /// GOLDEN VAULT labels at the start of MENU_TEXTS.
    /// </summary>
    public static readonly int SHOP_HOURS_TO_VAULT_BRONZE = 4;
    public static readonly int SHOP_HOURS_TO_VAULT_SILVER = 8;
    public static readonly int SHOP_HOURS_TO_VAULT_GOLD = 12;
    public static readonly int HARDCOIN_TO_RESET_QUESTS = 50;
    #endregion
}
