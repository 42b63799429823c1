// Stand-in for Simple Android Notifications' NotificationManager and NotificationParams (Assets.SimpleAndroidNotifications): records and logs the notifications the game schedules; none is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public bool Light;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }

    public static class NotificationManager
    {
        // Notifications scheduled and not cancelled, oldest first.
        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

        public static void SendCustom(NotificationParams notificationParams)
        {
            Scheduled.Add(notificationParams);
            Debug.Log("[Notifications] Scheduled #" + notificationParams.Id + " in " + notificationParams.Delay + ": " + notificationParams.Title + " - " + notificationParams.Message);
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Debug.Log("[Notifications] All cancelled");
        }
    }
}
