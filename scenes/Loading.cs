// Scenes "Loading" (the launch screen, which loads the managers) and "LoadingManagers" (the managers that live for the whole session, and the menu that leaves for the daily rewards or the main menu).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Sizes of the audio manager's clip arrays, as its indexes need them.
    private const int GunClips = 11, SpecialClips = 5, WooshClips = 6, HitClips = 6, MusicClips = 10, UiClips = 15, ZoomClips = 1;

    private static Camera Camera()
    {
        GameObject camera = Build.Obj("Main Camera");
        camera.tag = "MainCamera";
        return camera.AddComponent<Camera>();
    }

    // The canvas the aspect-ratio manager adjusts: tagged "mainCanvas", with its CanvasScaler. Every
    // scene after the loading ones has one, and with it the scene's copy of the memory manager
    // (which collects and removes itself).
    private static GameObject MainCanvas(string name)
    {
        Build.Obj<DALVIVAN_MemoryManager>("MemoryManager");
        GameObject canvas = Build.Obj(name);
        canvas.tag = "mainCanvas";
        canvas.AddComponent<CanvasScaler>();
        return canvas;
    }

    private static void Loading()
    {
        Camera();
        GameObject canvas = Build.Obj("Canvas");
        LoadingScreen screen = canvas.AddComponent<LoadingScreen>();
        Build.Set(screen, "flashText", Build.Text("Loading Text", canvas.transform, "Loading..."));
    }

    private static void LoadingManagers()
    {
        Build.Obj<DALVIVAN_EventManager>("EventManager");
        // Here rather than in "Loading": its Start registers with the event manager, which must exist by then.
        Build.Obj<DALVIVAN_AspectRatioManager>("AspectRatioManager");
        // Awake before the persistent data manager reads the save, which hands it the saved notifications.
        Build.Obj<DALVIVAN_IGNotificationManager>("IGNotificationManager");
        Build.Obj<DALVIVAN_PersistentDataManager>("PersistentDataManager");
        Build.Obj<DALVIVAN_TimeManager>("TimeManager");

        DALVIVAN_QuestsManager quests = Build.Obj<DALVIVAN_QuestsManager>("QuestsManager");
        quests.BackGroundA = Build.Sprite("Quest Background A");
        quests.BackGroundB = Build.Sprite("Quest Background B");
        quests.resourceSoftCoin = Build.Sprite("Soft Coin");
        quests.resourceHardCoin = Build.Sprite("Hard Coin");
        quests.resourceExperience = Build.Sprite("Experience");
        quests.resourceTickets = Build.Sprite("Tickets");
        Build.Set(quests, "QuestPrefab", Build.Prefab("Quest"));

        AchievementDisplayManager achievements = Build.Obj<AchievementDisplayManager>("AchievementDisplayManager");
        Build.Set(achievements, "achievementPrefab", Build.Prefab("Achievement"));
        Build.Set(achievements, "BackGroundA", Build.Sprite("Achievement Background A"));
        Build.Set(achievements, "BackGroundB", Build.Sprite("Achievement Background B"));
        Build.Set(achievements, "resourceSoftCoin", Build.Sprite("Soft Coin"));
        Build.Set(achievements, "resourceHardCoin", Build.Sprite("Hard Coin"));
        Build.Set(achievements, "resourceExperience", Build.Sprite("Experience"));
        Build.Set(achievements, "resourceTickets", Build.Sprite("Tickets"));
        Build.Obj<AchievementManager>("AchievementManager");

        DALVIVAN_DailyRewardsManager dailyRewards = Build.Obj<DALVIVAN_DailyRewardsManager>("DailyRewardsManager");
        dailyRewards.rewardPanels = new System.Collections.Generic.List<ScriptableRewardsPanelData>();
        dailyRewards.monthPanels = new ScriptableRewardsPanelData[12];
        for (int month = 1; month <= 12; month++)
        {
            dailyRewards.monthPanels[month - 1] = Resources.Load<ScriptableRewardsPanelData>("Data/RewardPanels/Month" + month.ToString("00"));
        }

        Build.Obj<NotificationController>("NotificationController");
        Build.Obj<IAPManager>("IAPManager");
        Build.Obj<FacebookManager>("FacebookManager");
        Build.Obj<DALVIVAN_GA_Init>("GA_Init");
        AudioManager();
        Build.Obj<DALVIVAN_MemoryManager>("MemoryManager");

        DALVIVAN_LoadingMenu menu = Build.Obj<DALVIVAN_LoadingMenu>("LoadingMenu");
        Build.Set(menu, "TutorialManagerPrefab", Build.Prefab("TutorialManager"));
        Build.Set(menu, "dailyRewardsScene", "DailyRewards");
        Build.Set(menu, "mainMenuScene", "MainMenu");
    }

    // The audio manager with a source for each channel and the clips its indexes reach.
    private static DALVIVAN_AudioManager AudioManager()
    {
        DALVIVAN_AudioManager audio = Build.Obj<DALVIVAN_AudioManager>("AudioManager");
        audio.guns_ac = Clips("Gun", GunClips);
        audio.special_ac = Clips("Special", SpecialClips);
        audio.zoom_ac = Clips("Zoom", ZoomClips);
        audio.woosh_ac = Clips("Woosh", WooshClips);
        audio.hit_ac = Clips("Hit", HitClips);
        audio.ui_ac = Clips("UI", UiClips);
        audio.music_ac = Clips("Music", MusicClips);
        // Tracks last as long as a song; a fight's track then plays through instead of changing every second.
        foreach (AudioClip track in audio.music_ac)
        {
            track.length = 120f;
        }
        audio.guns_As = Source(audio, "Guns");
        audio.special_As = Source(audio, "Special");
        audio.explosions = Source(audio, "Explosions");
        audio.explosions.clip = Build.Clip("Explosion");
        audio.zoom_As = Source(audio, "Zoom");
        audio.woosh_As = Source(audio, "Woosh");
        audio.hit_As = Source(audio, "Hit");
        audio.status = Source(audio, "Status");
        audio.status.clip = Build.Clip("Status");
        audio.bombHit_As = Source(audio, "Bomb Hit");
        audio.bombHit_As.clip = Build.Clip("Bomb Hit");
        audio.stun_As = Source(audio, "Stun");
        audio.stun_As.clip = Build.Clip("Stun");
        audio.ambience_As = Source(audio, "Ambience");
        audio.ambience_As.clip = Build.Clip("Ambience");
        audio.ambience_As.loop = true;
        audio.ui_As = Source(audio, "UI");
        audio.ui_As_Aux = Source(audio, "UI Aux");
        audio.music_As_A = Source(audio, "Music A");
        audio.music_As_A.loop = true;
        audio.music_As_B = Source(audio, "Music B");
        audio.music_As_B.loop = true;
        audio.stinger_As = Source(audio, "Stinger");
        audio.stinger_As_Aux = Source(audio, "Stinger Aux");
        return audio;
    }

    private static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            clips[i] = Build.Clip(name + " " + i);
        }
        return clips;
    }

    private static AudioSource Source(DALVIVAN_AudioManager audio, string name)
    {
        return Build.Obj<AudioSource>(name, audio.transform);
    }
}
