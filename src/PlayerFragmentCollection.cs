/*
 * The player's fragment inventory, kept as a list of name and quantity pairs. AddObject merges
 * into an existing entry or appends a new one, so only one entry per name exists while changes go
 * through it. RemoveObjects either decrements an entry or deletes it once it reaches zero, and
 * QuantityOf reports 0 for names that are absent.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerFragment
{
    public string Name;
    public int Quantity;

    public PlayerFragment(string Name = "Sample Name", int Quantity = 1)
    {
        this.Name = Name;
        this.Quantity = Quantity;
    }
}

[System.Serializable]
public class PlayerFragmentCollection
{
    public List<PlayerFragment> Collection;

    public PlayerFragmentCollection()
    {
        Collection = new List<PlayerFragment>();
    }

    /// <summary>
    /// Adds value to the first entry with this name, or appends a new entry; value is not checked,
    /// so a negative amount lowers the count.
    /// </summary>
    public void AddObject(string key, int value = 1)
    {
        foreach (PlayerFragment frag in Collection)
        {
            if(frag.Name == key)
            {
                frag.Quantity += value;

                return;
            }
        }

        Collection.Add(new PlayerFragment(key, value));
    }

    /// <summary>
    /// With 5 held, removing 3 leaves 2 and removing 5 deletes the entry, both returning true.
    /// Removing 6, or a name that is absent, returns false and changes nothing. Removing inside the
    /// foreach works only because the method returns right after it.
    /// </summary>
    public bool RemoveObjects(string key, int quantity)
    {
        foreach (PlayerFragment frag in Collection)
        {
            if(frag.Name == key)
            {
                if(frag.Quantity > quantity)
                {
                    frag.Quantity -= quantity;

                    return true;
                }

                if(frag.Quantity == quantity)
                {
                    Collection.Remove(frag);

                    return true;
                }

                else
                {
                    return false;
                }
            }
        }

        return false;
    }

    public int QuantityOf(string key)
    {
        foreach (PlayerFragment frag in Collection)
        {
            if(frag.Name == key)
            {
                return frag.Quantity;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the live list, so the caller's changes affect the inventory.
    /// </summary>
    public List<PlayerFragment> GetCollection()
    {
        return Collection;
    }
}
