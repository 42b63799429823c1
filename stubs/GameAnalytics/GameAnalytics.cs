// Stand-in for GameAnalyticsSDK's GameAnalytics: records each event the game sends, in order, and logs it; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        // Every call, as one line of text, oldest first.
        public static readonly List<string> Events = new List<string>();

        public static void Initialize()
        {
            Record("Initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            Record("Design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record("Design " + eventName + " " + eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            Record("Progression " + progressionStatus + " " + progression01 + ":" + progression02 + ":" + progression03);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("Resource " + flowType + " " + currency + " " + amount + " " + itemType + ":" + itemId);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Record("Business " + currency + " " + amount + " " + itemType + ":" + itemId + " " + cartType);
        }

        /// <summary>
        /// Events are recorded exactly as given, with no check of their fields. The real SDK
        /// validates events and drops invalid ones.
        /// </summary>
        private static void Record(string line)
        {
            Events.Add(line);
            Debug.Log("[GameAnalytics] " + line);
        }
    }
}
