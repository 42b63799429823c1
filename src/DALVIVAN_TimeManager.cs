/*
 * Tracks the game's real-clock timers: energy refill every six minutes, a capped count of energy
 * videos per time window, per-vault video cooldowns, and the daily quest rollover. They are saved
 * in PlayerPrefs as DateTime binary values written as strings. Awake loads each saved time; a
 * missing or zero value means never, except the energy time, which starts at now. Start then
 * settles what fell due while away, after which energy is added by a repeating invoke. Pause,
 * focus loss and quit write the energy and video state back.
 */
using System;
using UnityEngine;

public class DALVIVAN_TimeManager : MonoBehaviour
{
    private static DALVIVAN_TimeManager instance = null;

    /// <summary>
    /// Start of the current 6-minute energy interval; every energy grant moves it to now.
    /// </summary>
    private DateTime lastDateUpdate;
    private DateTime lastVideoForEnergySeen;
    /// <summary>
    /// Energy videos watched in the current window, which starts at lastVideoForEnergySeen.
    /// </summary>
    private int videoForEnergySeen;
    private DateTime vaultBronze;
    private DateTime vaultSilver;
    private DateTime vaultGold;
    /// <summary>
    /// Saved block flags per vault. They are loaded here and read by GetVaultBlock, while
    /// SetVaultBlock writes only to PlayerPrefs.
    /// </summary>
    private bool vaultBronzeWasBlocked;
    private bool vaultSilverWasBlocked;
    private bool vaultGoldWasBlocked;
    /// <summary>
    /// Time of the last quest check; its calendar date decides whether CheckQuests resets the
    /// quests and when the next reset is due.
    /// </summary>
    private DateTime questTime;
    private bool questsCompleted;

    public static DALVIVAN_TimeManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // Only the first instance loads the saved times; a later one removes its component and
        // returns before reading anything.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(this);
            return;
        }
        SetUpLastDateUpdate();
        SetUpFirstVideoUpdate();
        SetUpVaultTimes();
        SetUpQuestTime();
    }

    private void SetUpLastDateUpdate()
    {
        // A missing key reads as 0, and 0 falls back to now, so a first launch grants no backlog
        // of energy.
        long savedStamp = PlayerPrefs.HasKey("lastDateUpdate") ? Convert.ToInt64(PlayerPrefs.GetString("lastDateUpdate")) : 0;
        lastDateUpdate = savedStamp != 0 ? DateTime.FromBinary(savedStamp) : System.DateTime.Now;

        if (PlayerPrefs.HasKey("lastDateUpdate"))
        {
            Debug.Log("There is a value of last time stamp: " + savedStamp);
        }
        else
        {
            Debug.Log("There is no value for last time stamp");
        }
        Debug.Log("lastDateUpdate: " + lastDateUpdate);
    }

    private void SetUpFirstVideoUpdate()
    {
        long savedStamp = PlayerPrefs.HasKey("firstVideoUpdate") ? Convert.ToInt64(PlayerPrefs.GetString("firstVideoUpdate")) : 0;
        // Here and in the vault and quest loaders, a missing value becomes DateTime.MinValue,
        // which makes every elapsed-time check pass at once.
        lastVideoForEnergySeen = savedStamp != 0 ? DateTime.FromBinary(savedStamp) : DateTime.MinValue;
        videoForEnergySeen = PlayerPrefs.GetInt("videoEnergySeen", 0);
    }

    private void SetUpVaultTimes()
    {
        long savedStamp = PlayerPrefs.HasKey("vaultBronze") ? Convert.ToInt64(PlayerPrefs.GetString("vaultBronze")) : 0;
        vaultBronze = savedStamp != 0 ? DateTime.FromBinary(savedStamp) : DateTime.MinValue;
        savedStamp = PlayerPrefs.HasKey("vaultSilver") ? Convert.ToInt64(PlayerPrefs.GetString("vaultSilver")) : 0;
        vaultSilver = savedStamp != 0 ? DateTime.FromBinary(savedStamp) : DateTime.MinValue;
        savedStamp = PlayerPrefs.HasKey("vaultGold") ? Convert.ToInt64(PlayerPrefs.GetString("vaultGold")) : 0;
        vaultGold = savedStamp != 0 ? DateTime.FromBinary(savedStamp) : DateTime.MinValue;

        vaultBronzeWasBlocked = PlayerPrefs.GetInt("vaultBronzeWasBlocked", 0) == 1 ? true : false;
        vaultSilverWasBlocked = PlayerPrefs.GetInt("vaultSilverWasBlocked", 0) == 1 ? true : false;
        vaultGoldWasBlocked = PlayerPrefs.GetInt("vaultGoldWasBlocked", 0) == 1 ? true : false;
    }

    private void SetUpQuestTime()
    {
        long savedStamp = PlayerPrefs.HasKey("questTime") ? Convert.ToInt64(PlayerPrefs.GetString("questTime")) : 0;
        questTime = savedStamp != 0 ? DateTime.FromBinary(savedStamp) : DateTime.MinValue;
        questsCompleted = PlayerPrefs.GetInt("questsCompleted", 0) == 1 ? true : false;
    }

    private void Start()
    {
        // Runs in order: energy, then videos, then quests. CheckQuests calls the quests manager's
        // ResetQuests, so that instance must already exist.
        CheckEnergy();
        CheckVideo();
        CheckQuests();
    }

    public TimeSpan GetTimeToNextFuel()
    {
        // Six minutes minus the time since lastDateUpdate; it turns negative once overdue, e.g. 8
        // minutes since gives -2 min.
        DateTime now = System.DateTime.Now;
        TimeSpan elapsed = now - lastDateUpdate;
        return TimeSpan.FromMinutes(6) - elapsed;
    }

    private void CheckEnergy()
    {
        // Grants one energy per whole 6 minutes passed, only when more than 6 have passed, clamped
        // to the level limit. Example: 20 minutes gives 3, and the leftover 2 minutes are not
        // carried into the next interval.
        DateTime now = System.DateTime.Now;
        TimeSpan elapsed = now - lastDateUpdate;
        if (elapsed.TotalMinutes > 6)
        {
            // Give energy
            AddEnergy((int)(elapsed.TotalMinutes / 6), false);

            lastDateUpdate = System.DateTime.Now;
        }
        // Clears any earlier schedule, so resume calls do not stack repeating refills.
        CancelInvoke();
        // The first delay is the whole time left of the current 6 minutes; e.g. 4 min 30 s left
        // gives 270 s. After a refill the 6 minutes start again from the refill.
        InvokeRepeating("AddEnergy", (float)GetTimeToNextFuel().TotalSeconds, 6 * 60);
    }

    private void CheckVideo()
    {
        // Once Constants.HOURS_VIDEO_ENERGY hours have passed since the window started, the count
        // returns to zero and the start goes back to MinValue. The next video then opens a new
        // window. While the start is MinValue this branch fires on every check and only rewrites
        // the zero state.
        DateTime now = System.DateTime.Now;
        var elapsed = now - lastVideoForEnergySeen;
        if (elapsed.TotalHours >= Constants.HOURS_VIDEO_ENERGY)
        {
            videoForEnergySeen = 0;
            lastVideoForEnergySeen = DateTime.MinValue;

            PlayerPrefs.SetInt("videoEnergySeen", 0);
            PlayerPrefs.SetString("firstVideoUpdate", DateTime.MinValue.ToBinary().ToString());
        }
    }

    public void CheckQuests()
    {
        // Resets the quests when today's date differs from the date of the last check, e.g. a
        // check at 23:50 and now 00:05 the next day. The check time then moves to now in either
        // case, so GetTimeToResetQuests counts to the next midnight.
        if (System.DateTime.Now.Date != questTime.Date)
        {
            DALVIVAN_QuestsManager.Instance.ResetQuests();
            questsCompleted = false;
            PlayerPrefs.SetInt("questsCompleted", 0);
        }
        questTime = System.DateTime.Now;
        PlayerPrefs.SetString("questTime", questTime.ToBinary().ToString());
    }

    public void CompleteQuests()
    {
        questsCompleted = true;
        PlayerPrefs.SetInt("questsCompleted", 1);
    }

    public TimeSpan GetTimeToResetQuests()
    {
        // Time until the midnight after the last quest check, e.g. a check at 14:00 and now 22:30
        // gives 1 h 30 min. It goes negative if no check has run since that midnight.
        var today = questTime.Date;
        var resetTime = today.AddDays(1);

        var now = System.DateTime.Now;
        return resetTime - now;
    }

    public bool GetVaultBlock(int index)
    {
        // Index 0 is bronze, 1 silver and 2 gold; any other index reads as not blocked.
        switch (index)
        {
            case 0:
                return vaultBronzeWasBlocked;
            case 1:
                return vaultSilverWasBlocked;
            case 2:
                return vaultGoldWasBlocked;
        }
        return false;
    }

    /// <summary>
    /// This function stores whether the vault for a given index is blocked
    /// </summary>
    /// <param name="index"> the index of the vault 0:bronze 1:silver 2:gold </param>
    public void SetVaultBlock(int index)
    {
        // Stores 1 when the vault's video cannot be seen now. SeeVideoVault calls this right after
        // stamping the time, so with a positive cooldown it stores 1.
        switch (index)
        {
            case 0:
                PlayerPrefs.SetInt("vaultBronzeWasBlocked", CanSeeVideoVault(0) ? 0 : 1);
                break;
            case 1:
                PlayerPrefs.SetInt("vaultSilverWasBlocked", CanSeeVideoVault(1) ? 0 : 1);
                break;
            case 2:
                PlayerPrefs.SetInt("vaultGoldWasBlocked", CanSeeVideoVault(2) ? 0 : 1);
                break;
        }
    }

    public void SeeVideoEnergy()
    {
        // The first video of a window stamps the window's start. Later videos only raise the
        // count, which CanSeeVideoEnergy compares with Constants.MAX_VIDEO_ENERGY.
        if (videoForEnergySeen < 1)
        {
            // reset the counter
            lastVideoForEnergySeen = System.DateTime.Now;
            PlayerPrefs.SetString("firstVideoUpdate", lastVideoForEnergySeen.ToBinary().ToString());
        }
        videoForEnergySeen++;
        PlayerPrefs.SetInt("videoEnergySeen", videoForEnergySeen);
    }

    public bool CanSeeVideoEnergy()
    {
        return videoForEnergySeen < Constants.MAX_VIDEO_ENERGY;
    }

    private void AddEnergy()
    {
        // Called by the repeating invoke. Adds one energy only while the result stays at or under
        // 59 plus the player's level, e.g. level 3 caps at 62.
        PlayerData playerdata = DALVIVAN_PersistentDataManager.Instance.GetData().Player;
        if ((playerdata.Energy + 1) <= (59 + playerdata.Level))
        {
            AddEnergy(1);
        }
    }

    private void AddEnergy(int value, bool canExceedLimit = true)
    {
        // Every grant restarts the energy interval. The limit is the larger of current energy and
        // 59 + level, so clamping never lowers energy that was already over the cap; e.g. energy
        // 70 at level 3 gives a limit of 70. Calls that leave canExceedLimit true are not clamped.
        // The video window is rechecked before the main bar is told to refresh.
        lastDateUpdate = System.DateTime.Now;
        PlayerData playerdata = DALVIVAN_PersistentDataManager.Instance.GetData().Player;
        int limit = Mathf.Max(playerdata.Energy, 59 + playerdata.Level);
        playerdata.Energy += value;
        if (!canExceedLimit)
        {
            playerdata.Energy = Mathf.Clamp(playerdata.Energy, 0, limit);
        }
        CheckVideo();

        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_MAIN_BAR_DATA, this);
    }

    /// <summary>
    /// This function tell if the player can see a video given a index of the vault
    /// </summary>
    /// <param name="index"> the index of the vault 0:bronze 1:silver 2:gold </param>
    /// <returns> bool true if the player can see the video</returns>
    public bool CanSeeVideoVault(int index)
    {
        // Returns true when the time since the vault's last video, minus its cooldown, is
        // positive. An unknown index leaves last at DateTime's default and hours at 0, so it
        // returns true.
        DateTime last = new DateTime();
        int hours = 0;
        switch (index)
        {
            case 0:
                last = vaultBronze;
                hours = Constants.SHOP_HOURS_TO_VAULT_BRONZE;
                break;
            case 1:
                last = vaultSilver;
                hours = Constants.SHOP_HOURS_TO_VAULT_SILVER;
                break;
            case 2:
                last = vaultGold;
                hours = Constants.SHOP_HOURS_TO_VAULT_GOLD;
                break;
        }

        DateTime now = System.DateTime.Now;
        TimeSpan diff = now - last;
        return (diff - TimeSpan.FromHours(hours)).TotalSeconds > 0;
    }

    /// <summary>
    /// This function marks that the user has seen the video of the vault
    /// and stores when it happened
    /// </summary>
    /// <param name="index"> 0-bronze, 1-silver, 2-gold</param>
    public void SeeVideoVault(int index)
    {
        // Stamps the vault's time in memory and in PlayerPrefs, then saves its block flag based on
        // the new time.
        switch (index)
        {
            case 0:
                vaultBronze = System.DateTime.Now;
                PlayerPrefs.SetString("vaultBronze", vaultBronze.ToBinary().ToString());
                break;
            case 1:
                vaultSilver = System.DateTime.Now;
                PlayerPrefs.SetString("vaultSilver", vaultSilver.ToBinary().ToString());
                break;
            case 2:
                vaultGold = System.DateTime.Now;
                PlayerPrefs.SetString("vaultGold", vaultGold.ToBinary().ToString());
                break;
        }
        SetVaultBlock(index);
    }

    public TimeSpan GetTimeToVault(int index)
    {
        // Cooldown left for the vault, negative once it has passed; e.g. a 4 h cooldown with the
        // video seen 5 h ago gives -1 h.
        DateTime last = new DateTime();
        int hours = 0;
        switch (index)
        {
            case 0:
                last = vaultBronze;
                hours = Constants.SHOP_HOURS_TO_VAULT_BRONZE;
                break;
            case 1:
                last = vaultSilver;
                hours = Constants.SHOP_HOURS_TO_VAULT_SILVER;
                break;
            case 2:
                last = vaultGold;
                hours = Constants.SHOP_HOURS_TO_VAULT_GOLD;
                break;
        }

        DateTime now = System.DateTime.Now;
        TimeSpan diff = now - last;
        return TimeSpan.FromHours(hours) - diff;
    }

    void OnApplicationPause(bool pause)
    {
        // Vault and quest times are saved when they change, so a pause writes only the energy and
        // video state. Resuming grants the energy earned meanwhile and reschedules the refill.
        if (pause)
        {
            PlayerPrefs.SetString("lastDateUpdate", lastDateUpdate.ToBinary().ToString());
            PlayerPrefs.SetString("firstVideoUpdate", lastVideoForEnergySeen.ToBinary().ToString());
            PlayerPrefs.SetInt("videoEnergySeen", videoForEnergySeen);
        }
        else
        {
            CheckEnergy();
        }
    }

    void OnApplicationFocus(bool focus)
    {
        // Losing focus counts as a pause and regaining it as a resume, so focus changes also save
        // and recheck energy.
        OnApplicationPause(!focus);
    }

    void OnApplicationQuit()
    {
        // Writes the same three values as a pause does.
        PlayerPrefs.SetString("lastDateUpdate", lastDateUpdate.ToBinary().ToString());
        PlayerPrefs.SetString("firstVideoUpdate", lastVideoForEnergySeen.ToBinary().ToString());
        PlayerPrefs.SetInt("videoEnergySeen", videoForEnergySeen);
    }

    public void DebugActualState()
    {
        Debug.Log("-TIME STATE-");
        Debug.Log("Videos Seen: " + videoForEnergySeen);
        Debug.Log("Videos Seen Saved: " + PlayerPrefs.GetInt("videoEnergySeen"));
        Debug.Log("lastVideoForEnergySeen: " + lastVideoForEnergySeen);
        Debug.Log("lastVideoForEnergySeen Saved: " + PlayerPrefs.GetString("firstVideoUpdate"));
        Debug.Log("--");
    }
}
