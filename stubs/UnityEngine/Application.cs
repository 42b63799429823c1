// Stand-in for Unity's UnityEngine.Application, Screen and Input on this machine: a per-user data folder (settable for tests), no network, a set screen size, and a keyboard whose keys the typed `key` command presses.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        private static string dataPath;

        // A per-user folder; tests point it at a fresh temporary one.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Game");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set
            {
                dataPath = value;
                PlayerPrefs.Reset();
            }
        }

        // These machines have no network.
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.NotReachable; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string version
        {
            get { return "1.0"; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        // The player's screen, landscape 16:9 unless the command line gives another size.
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout;
    }

    public enum KeyCode
    {
        UpArrow = 273,
        A = 97,
        D = 100,
        F = 102,
        K = 107,
        M = 109,
        Q = 113,
        S = 115,
        W = 119
    }

    // The keyboard: a key pressed by a typed command is down on the next frame and up on the one after.
    public static class Input
    {
        private static KeyCode pressed;
        private static int downFrame = -1;

        public static void Press(KeyCode key)
        {
            pressed = key;
            downFrame = Time.frameCount + 1;
        }

        internal static void Reset()
        {
            downFrame = -1;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == pressed && Time.frameCount == downFrame;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return key == pressed && Time.frameCount == downFrame + 1;
        }
    }
}
