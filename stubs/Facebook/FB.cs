// Stand-in for the Facebook SDK's FB (Facebook.Unity): Init reports initialised at once; app events are recorded and logged, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        // The app events sent, oldest first.
        public static readonly List<string> AppEvents = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Debug.Log("[FB] Init");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            AppEvents.Add("ActivateApp");
            Debug.Log("[FB] ActivateApp");
        }
    }
}
