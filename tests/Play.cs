using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// What the tests share: a player's start, as the README's start command runs it, a tap and its
// wait, the animation a Spine model plays, and the store's pay switch.
public static class Play
{
    // A player past the tutorial starts the game with its data in dir (a new folder when none is
    // given); then, when claim is set, claims the day's rewards up to the main menu. started runs
    // once the game is started, before its first frames. Gives back the data folder.
    public static string Start(string dir = null, bool claim = true, Action started = null)
    {
        Engine.Reset();
        dir = dir ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N")) + "/";
        Application.persistentDataPath = dir;
        PlayerPrefs.SetInt("TutorialCompleted", 1);
        Program.Start();
        started?.Invoke();
        Program.Command("wait 5");
        if (claim)
        {
            for (int i = 0; i < 5 && SceneManager.GetActiveScene().name == "DailyRewards"; i++)
            {
                Program.Command("tap Button Claim");
                Program.Command("wait 3");
            }
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }
        return dir;
    }

    // A tap, then that much game time (2 s unless given) for what it starts, such as a scene change.
    public static void Tap(string path, float wait = 2f)
    {
        Program.Command("tap " + path);
        Program.Command("wait " + wait.ToString(CultureInfo.InvariantCulture));
    }

    // The Spine animation a model (or a unit's avatar) plays on track 0, as its Animator's states
    // set it; null before any.
    public static string Animation(Component model)
    {
        Spine.AnimationState state = model.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state;
        List<Spine.TrackEntry> tracks = (List<Spine.TrackEntry>)typeof(Spine.AnimationState).GetField("tracks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(state);
        return tracks.Count > 0 ? tracks[0].AnimationName : null;
    }

    // The store pays the purchases made inside the action.
    public static void Paid(Action action)
    {
        StandardPurchasingModule.PayForTests = true;
        try
        {
            action();
        }
        finally
        {
            StandardPurchasingModule.PayForTests = false;
        }
    }
}
