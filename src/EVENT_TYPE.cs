/*
 * Enumerates the event kinds that IListener.OnEvent receives, along with a sender Component and an
 * optional Object parameter. Values are implicit and run from 0 in declaration order, so
 * CHARACTER_TURN is 0 and CLICK_CHARACTER_SAMPLE_MENU is 88. System.ComponentModel is imported for
 * the Description attributes on a few members.
 */
using System.ComponentModel;

public enum EVENT_TYPE
{
    /// <summary>
    /// Description attributes sit on just five members, all among the first six; every other member
    /// carries no description text.
    /// </summary>
    [Description("It's going to take place a new character turn.")]
    CHARACTER_TURN,
    CHARACTER_HABILITY_CHOSEN,
    [Description("The player has chosen how to attack.")]
    CHARACTER_HABILITY_EXECUTE,
    [Description("A character turn has ended.")]
    CHARACTER_TURN_END,
    [Description("A character has died.")]
    CHARACTER_DEATH,
    [Description("Wave defeated. New wave approaching.")]
    PREPARE_FOR_NEXT_WAVE,
    /// <summary>
    /// Inserting a member anywhere shifts the value of each later one; CHOSE_CHAPTER is 6 only
    /// because six members come before it.
    /// </summary>
    CHOSE_CHAPTER,
    CHOSE_LEVEL,
    CHOSE_DIFFICULTY,
    CHOSE_CHARACTER,
    START_PAUSE,
    END_PAUSE,
    POSTURN,
    SHOW_HABILITIES,
    HIDE_HABILITIES,
    CHARACTER_FRAME_ONCLICK,
    HABILITY_ON_HOVER,
    HABILITY_ON_HOVER_END,
    BUFF_ON_HOVER,
    BUFF_ON_HOVER_END,
    UPDATE_MAIN_BAR_DATA,
    SEND_COUNTER,
    SHOW_INFO_SHOP_ITEM,
    SHOW_REWARDED_VIDEO,
    PLAYER_LEVEL_UP,
    DONT_DO_TUTORIAL,
    CHANGE_SCENE,
    MENU_HAS_CAR,
    LAYERS_SETTED,
    SEND_IG_NOTIFICATION,
    IGN_ENTER_CHARACTER_PROFILE,
    IGN_UPGRADE_SUBRARITY,
    IGN_UPGRADE_HABILITY,
    IGN_HABILITY_MAX_LEVEL,
    ON_OPEN_VAULT,
    ON_CHARACTER_LEVEL_UP,
    ON_END_FIGHT,
    ON_CHARACTER_EXPLODES,
    ON_ABILITY_EXECUTE,
    ON_SPECIAL_ATTACK,
    CHARACTER_IA_HABILITY_EXECUTE,
    ON_BUFF_POSITIVE,
    ON_BUFF_NEGATIVE,
    ON_BUFF_STUN,
    ON_BUFF_GENERIC,
    ON_COUNTER_ATTACK,
    ON_SCOPE_ACTIVATED,
    ON_CLICK_MAIN_BAR,
    ON_CLICK_BUTTON_GENERIC,
    ON_CLICK_BACK,
    ON_CLICK_ARROW,
    ON_CLICK_LEVEL,
    ON_CLICK_START_LEVEL,
    ON_CLICK_PARTY_ADD_CHARACTER,
    ON_CLICK_PARTY_REMOVE_CHARACTER,
    ON_CLICK_ABILITY,
    ON_CLICK_CHARACTER_TAB,
    ON_ANIMATION_IMPROVE_SUBRARITY,
    ON_ANIMATION_UNLOCK_ABILITY,
    ON_ANIMATION_IMPROVE_ABILITY,
    ON_CLICK_BUY,
    ON_REWARDS_STAR,
    ON_REWARDS_CHARACTER_FRAME,
    ON_REWARDS_CHARACTER_FRAME_LEVEL_UP,
    ON_REWARDS_RESOURCE,
    ON_REWARDS_FRAGMENTS,
    ON_REWARDS_EXP,
    ON_COUNTER_SOFTCOIN,
    ON_COUNTER_HARDCOIN,
    ON_COUNTER_OBJECT,
    ON_COUNTER_FRAGMENT,
    ON_COUNTER_EXP,
    ON_BUFF_BLEED_IN,
    ON_BUFF_BLEED_OUT,
    ON_LEVEL_UP,
    ON_FIGHT_LOSE,
    ON_CHARACTER_UNLOCK,
    ON_ANIMATION_IMPROVE_STAR,
    ON_CLICK_CLAIM,
    ON_BUY_SOFTCOIN,
    ON_BUY_HARDCOIN,
    ON_BUY_FUEL,
    ON_BUY_CHARACTER_BRONZE,
    ON_BUY_CHARACTER_SILVER,
    ON_BUY_CHARACTER_GOLD,
    ON_BUY_VAULT_BRONZE,
    ON_BUY_VAULT_SILVER,
    ON_BUY_VAULT_GOLD,
    /// <summary>
    /// Appending after this member keeps all earlier values; a new member here would take the value
    /// 89.
    /// </summary>
    CLICK_CHARACTER_SAMPLE_MENU
}
