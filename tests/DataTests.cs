using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game data in src/Resources/Data as the game's own data manager loads it for a new player:
// the indexes and names that the code reaches into.
public class DataTests
{
    [Fact]
    public void NewGameDataHoldsEveryIndexAndNameTheCodeUses()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "data-" + System.Guid.NewGuid().ToString("N")) + "/";
        Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.Register();
        Build.Obj<DALVIVAN_EventManager>("EventManager");
        Build.Obj<DALVIVAN_IGNotificationManager>("IGNotificationManager");
        DALVIVAN_PersistentDataManager manager = Build.Obj<DALVIVAN_PersistentDataManager>("PersistentDataManager");
        DALVIVANEditorData data = manager.GetData();
        GlobalVariables gv = data.GlobalVariablesCollection;

        // The new player (PrepareNewGame's picks) and the tutorial's characters, chapters and objects.
        Assert.Equal(new[] { "Betsy", "Tracy", "Kali" }, new[] { data.Characters[10].Name, data.Characters[5].Name, data.Characters[4].Name });
        Assert.Equal(new[] { "Betsy", "Tracy", "Kali" }, data.Player.Characters.ConvertAll(c => c.Name).ToArray());
        Assert.Equal("Betsy", manager.Squad[0].Name);
        Assert.Equal(gv.LevelCutTablePlayer[data.Player.Level].Experience, data.Player.ExpToLevelUp);
        Assert.Equal(3, data.Chapters[0].Levels.Count);
        Assert.Equal(data.Chapters[data.Chapters.Count - 1].Levels[1], manager.Level);
        Assert.NotNull(data.Chapters[4].Levels[0].Fights[0]);
        Assert.Contains(data.Player.Characters[0].Habilities[0].ObjectsToLevelUp[0].Keys[0], data.Chapters[0].Levels[0].Fights[0].Prize.Objects);
        Assert.Equal("Tracy", data.Chapters[0].Levels[0].Fights[1].Prize.Fragment);
        Assert.Equal(data.Player.Fragments.QuantityOf("Tracy") + 1, data.Player.Characters[1].Rarity.FragmentsToLevelUp[1]);

        // Names the code looks up, each with a fragment of its own name; the final quest's fragment.
        foreach (string name in new[] { "Betsy", "Tracy", "Kali", "Bulletstorm", "Mandy", "Nantai", "Glutter" })
        {
            Assert.NotNull(manager.GetGenericCharacterByName(name));
        }
        foreach (Character c in data.Characters)
        {
            Assert.NotNull(manager.GetFragment(c.Name));
        }
        Assert.NotNull(manager.GetGenericCharacterByName(data.Fragments[QuestsInfo.finalQuest.FragmentID].Name));

        // Something to draw from each vault.
        for (int vault = 0; vault < ShopItems.ITEM_VAULTS.Length; vault++)
        {
            Assert.NotEmpty(manager.GetCharactersWithRarity(vault));
            Assert.NotEmpty(manager.GetObjectsWithRarity(vault));
        }

        // One panel of daily rewards for each month.
        HashSet<string> ids = new HashSet<string>();
        for (int month = 1; month <= 12; month++)
        {
            ScriptableRewardsPanelData panel = Resources.Load<ScriptableRewardsPanelData>("Data/RewardPanels/Month" + month.ToString("00"));
            Assert.True(ids.Add(panel.panelID));
            Assert.True(panel.rewards.Count >= 28);
        }
        Assert.Empty(Engine.Errors);
    }
}
