// The host's build settings: every scene name the game loads, with the code that lays out its objects, and the prefabs the scenes and data name.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    public static void Register()
    {
        RegisterPrefabs();
        RegisterQuestPrefabs();
        RegisterGalleryPrefabs();
        RegisterMapPrefabs();
        RegisterWorldPrefabs();
        RegisterPartyPrefabs();
        RegisterFightPrefabs();
        RegisterTutorial();
        SceneManager.Register("Loading", Loading);
        SceneManager.Register("LoadingManagers", LoadingManagers);
        RegisterMainBar();
        RegisterDailyRewards();
        SceneManager.Register("DailyRewards", DailyRewards);
        SceneManager.Register("MainMenu", MainMenu);
        SceneManager.Register("Characters", Characters);
        SceneManager.Register("CharacterProfile", CharacterProfile);
        SceneManager.Register("UnlockedCharacter", UnlockedCharacter);
        SceneManager.Register("SearchItems", SearchItems);
        SceneManager.Register("WorldSelection", WorldSelection);
        SceneManager.Register("Map", Map);
        SceneManager.Register("PartySelection", PartySelection);
        SceneManager.Register("Fight", Fight);
        SceneManager.Register("Rewards", Rewards);
        SceneManager.Register("LevelFailed", LevelFailed);
    }
}
