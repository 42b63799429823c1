/*
 * Wraps an IGNNotificationInfo in a UnityEngine.Object subclass; both constructors build a fresh
 * info object, so later changes to an info passed in do not reach this sender.
 */
using UnityEngine;

public class DALVIVAN_IGNotificationSender : Object
{
    /// <summary>
    /// The defaults give an empty name, the DEFAULT type and index -1.
    /// </summary>
    public DALVIVAN_IGNotificationSender(string CharacterName="", IN_GAME_NOTIFICATION_TYPE Type= IN_GAME_NOTIFICATION_TYPE.DEFAULT, int HabilityIndex=-1)
    {
        Info = new IGNNotificationInfo(CharacterName, Type, HabilityIndex);
    }

    public DALVIVAN_IGNotificationSender(IGNNotificationInfo info)
    {
        Info = new IGNNotificationInfo(info.CharacterName, info.Type, info.HabilityIndex);
    }

    public IGNNotificationInfo Info { get; set; }
}

[System.Serializable]
public class IGNNotificationInfo
{
    public IGNNotificationInfo(string CharacterName="", IN_GAME_NOTIFICATION_TYPE Type= IN_GAME_NOTIFICATION_TYPE.DEFAULT, int HabilityIndex=-1)
    {
        this.CharacterName = CharacterName;
        this.Type = Type;
        this.HabilityIndex = HabilityIndex;
    }

    public string CharacterName { get; set; }
    public IN_GAME_NOTIFICATION_TYPE Type { get; set; }
    public int HabilityIndex { get; set; }
}
