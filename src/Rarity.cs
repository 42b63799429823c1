/*
 * Describes a rarity tier: its name, a sub-rarity range, fragment costs per sub-rarity, a color
 * and sprites. FragmentsToLevelUp is kept at SubRarityQuantity entries by ResizeFragmentsArray,
 * which fills in default costs.
 */
using UnityEngine;

[System.Serializable]
public class Rarity
{
    public string Name;

    public int MinimumSubRarity;
    public int SubRarityQuantity;

    public int[] FragmentsToLevelUp;

    public Color BaseColor;

    public Sprite Frame;

    public Sprite Star;
    public Sprite StarLite;

    public Rarity(string name = "Sample Rarity Name", int minimumSubRarity = 0, int subRarityQuantity = 3)
    {
        this.Name = name;
        this.MinimumSubRarity = minimumSubRarity;
        this.SubRarityQuantity = subRarityQuantity;

        // Starting from an empty array means the resize below sees a length mismatch and fills in
        // defaults, unless the quantity is 0.
        this.FragmentsToLevelUp = new int[0];
        this.ResizeFragmentsArray();

        this.BaseColor = Color.cyan;
    }
    
    /// <summary>
    /// The copy is sized by SubRarityQuantity, so other's array needs at least that many entries.
    /// The sprites are shared references.
    /// </summary>
    public Rarity(Rarity other) {
        this.Name = other.Name;
        this.MinimumSubRarity = other.MinimumSubRarity;
        this.SubRarityQuantity = other.SubRarityQuantity;

        this.FragmentsToLevelUp = new int[SubRarityQuantity];
        for (int i = 0; i < FragmentsToLevelUp.Length; i++)
        {
            this.FragmentsToLevelUp[i] = other.FragmentsToLevelUp[i];
        }

        BaseColor = other.BaseColor;

        Frame = other.Frame;

        Star = other.Star;
        StarLite = other.StarLite;
    }

    /// <summary>
    /// The array is rebuilt only when its length differs, and rebuilding discards any existing
    /// values. If the length already matches, custom costs are kept.
    /// </summary>
    public void ResizeFragmentsArray()
    {
        if(SubRarityQuantity == FragmentsToLevelUp.Length)
        {
            return;
        }

        FragmentsToLevelUp = new int[SubRarityQuantity];   

        for(int i = 0; i < SubRarityQuantity; i++)
        {
            // Each cost is 5 plus 10 per step, so 3 sub-rarities give 5, 15 and 25.
            FragmentsToLevelUp[i] = 5 + 10 * i;
        }
    }
}
