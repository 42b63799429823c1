/*
 * Schedules Android local notifications through SimpleAndroidNotifications when the app pauses and
 * cancels them when it resumes or starts. A single instance survives scene loads. On pause it
 * schedules an energy-full message, a vault message for the soonest of three vault timers, and a
 * new-missions message at quest reset time. Each notification uses the serialized title, icons,
 * sound, vibration, light and icon color.
 */
using UnityEngine;
using Assets.SimpleAndroidNotifications;

public class NotificationController : MonoBehaviour
{
    public static NotificationController instance;

    public static string NOTIFICATION_MSG_ENERGY_FULL = "Your fuel tank is full, time to fight!";
    public static string NOTIFICATION_MSG_VAULT_AVAILABLE = "Vault availble, get your reward!";
    public static string NOTIFICATION_MSG_NEW_MISSIONS = "New missions available!";

    [SerializeField]
    private NotificationIcon smallIcon;
    [SerializeField]
    private string notificationTitle = "Quest 4 Fuel";
    [SerializeField]
    private bool sound = true;
    [SerializeField]
    private bool vibrate = true;
    [SerializeField]
    private bool light = true;
    [SerializeField]
    private Color smallIconColor = new Color(0.5f, 0, 0);
    [SerializeField]
    private string largeIcon = "app_icon";

    private void Awake()
    {
        // Later copies destroy only this component, not their GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(this);
        }
    }

    private void Start()
    {
        // Clears any notifications still pending from a previous pause.
        CancelAllNotifications();
    }

    public void SendNotification(string _msg, System.TimeSpan _delay)
    {
        // Random ids let several notifications be pending at once; repeats are not checked.
        var notificationParams = new NotificationParams
        {
            Id = Random.Range(0, int.MaxValue),
            Delay = _delay,
            Title = notificationTitle,
            Message = _msg,
            Ticker = "Ticker",
            Sound = sound,
            Vibrate = vibrate,
            Light = light,
            SmallIcon = smallIcon,
            SmallIconColor = smallIconColor,
            LargeIcon = largeIcon
        };

        NotificationManager.SendCustom(notificationParams);
    }

    public static void CancelAllNotifications()
    {
        NotificationManager.CancelAll();
    }

    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            PlayerData data = DALVIVAN_PersistentDataManager.Instance.GetData().Player;
            // Treats level + 59 as full and allows 6 minutes per missing point; e.g. level 1 with
            // 40 energy misses 20, so the notice fires in 120 minutes. Nothing is sent when the
            // tank is already full.
            int missingEnergy = (data.Level + 59) - data.Energy;
            if(missingEnergy > 0)
            {
                Debug.Log("[Notification] Energy notification set for: " + System.TimeSpan.FromMinutes(missingEnergy *6).ToString());
                SendNotification(NOTIFICATION_MSG_ENERGY_FULL, System.TimeSpan.FromMinutes(missingEnergy * 6));
            }

            // MaxValue marks "none yet"; each vault time replaces it only when it is positive and
            // smaller, so zero or negative timers are skipped and no vault notice goes out if none
            // is positive.
            System.TimeSpan timeToVaultReward = System.TimeSpan.MaxValue;
            System.TimeSpan timeToVault = DALVIVAN_TimeManager.Instance.GetTimeToVault(0);            
            timeToVaultReward = (timeToVault.TotalSeconds > 0 && timeToVault < timeToVaultReward) ? timeToVault : timeToVaultReward;
            timeToVault = DALVIVAN_TimeManager.Instance.GetTimeToVault(1);
            timeToVaultReward = (timeToVault.TotalSeconds > 0 && timeToVault < timeToVaultReward) ? timeToVault : timeToVaultReward;
            timeToVault = DALVIVAN_TimeManager.Instance.GetTimeToVault(2);
            timeToVaultReward = (timeToVault.TotalSeconds > 0 && timeToVault < timeToVaultReward) ? timeToVault : timeToVaultReward;

            if (timeToVaultReward != System.TimeSpan.MaxValue)
            {
                Debug.Log("[Notification] Video Vault notification set for: " + timeToVaultReward.ToString());
                SendNotification(NOTIFICATION_MSG_VAULT_AVAILABLE, timeToVaultReward);
            }            

            // The missions notice is scheduled on every pause, with no condition.
            Debug.Log("[Notification] Quests notification set for: " + DALVIVAN_TimeManager.Instance.GetTimeToResetQuests().ToString());
            SendNotification(NOTIFICATION_MSG_NEW_MISSIONS, DALVIVAN_TimeManager.Instance.GetTimeToResetQuests());
        }
        else
        {
            // Resuming cancels everything scheduled on pause.
            CancelAllNotifications();
        }
    }
}
