// The rows of the main bar's quest and achievement lists: the "Quest" prefab (DALVIVAN_QuestController) and the "Achievement" prefab (Achievement_View).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Reward slots a row shows, filled in order from fragment, tickets, experience, hard coin and soft coin: the rows light four.
    private const int RewardSlots = 4;

    private static void RegisterQuestPrefabs()
    {
        Resources.AddPrefab("Quest", Quest);
        Resources.AddPrefab("Achievement", Achievement);
    }

    private static GameObject Quest()
    {
        GameObject row = Build.Obj("Quest");
        DALVIVAN_QuestController quest = row.AddComponent<DALVIVAN_QuestController>();
        Build.Set(quest, "Background", row.AddComponent<Image>());
        // Faded out by the quests manager once claimed.
        row.AddComponent<CanvasGroup>();
        Build.Set(quest, "Description", Build.Text("Description", row.transform));
        Build.Set(quest, "Items", RewardItems(row.transform));
        Build.Set(quest, "SearchButton", RowButton("Search", row.transform, "Search"));
        Build.Set(quest, "ClaimButton", RowButton("Claim", row.transform, "Claim"));
        return row;
    }

    private static GameObject Achievement()
    {
        GameObject row = Build.Obj("Achievement");
        Achievement_View view = row.AddComponent<Achievement_View>();
        Build.Set(view, "background", row.AddComponent<Image>());
        Build.Set(view, "description", Build.Text("Description", row.transform));
        Build.Set(view, "progress", Build.Text("Progress", row.transform));
        GameObject rewards = Build.Obj("Rewards", row.transform);
        rewards.AddComponent<Image>();
        Build.Set(view, "rewardsAnimator", rewards.AddComponent<Animator>());
        Build.Set(view, "items", RewardItems(rewards.transform));
        Build.Set(view, "claimButton", RowButton("Claim", row.transform, "Claim"));
        Build.Set(view, "searchButton", RowButton("Search", row.transform, "Search"));
        Transform stars = Build.Obj("Stars", row.transform).transform;
        for (int i = 0; i < 5; i++)
        {
            Build.Obj<Animator>("Star", stars);
        }
        Build.Set(view, "starsContainer", stars);
        Build.Set(view, "completedTickAnimator", Build.Obj<Animator>("Completed Tick", row.transform));
        Build.Set(view, "completedTextAnimator", Build.Obj<Animator>("Completed Text", row.transform));
        return row;
    }

    // The "Resources Grid" of reward slots, each an "Image" with its amount.
    private static GameObject[] RewardItems(Transform parent)
    {
        Transform grid = Build.Obj("Resources Grid", parent).transform;
        GameObject[] items = new GameObject[RewardSlots];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Build.Obj("Item", grid);
            Build.Image("Image", items[i].transform);
            Build.Text("Amount", items[i].transform);
        }
        return items;
    }

    // A holder whose child button the row wires at run time; the holder's second child marks where the claim effect starts.
    private static GameObject RowButton(string name, Transform parent, string label)
    {
        GameObject holder = Build.Obj(name, parent);
        Build.Button("Button", holder.transform, null, label);
        Build.Obj("FX Origin", holder.transform);
        return holder;
    }
}
