/*
 * The player's object inventory, kept as a list of PlayerObject name and quantity entries. Adding
 * merges into the first entry with the same name or appends a new one. Removing decrements a count
 * or deletes the entry when it reaches exactly zero, and QuantityOf returns 0 for names that are
 * absent.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerObjectCollection
{
    public List<PlayerObject> Collection;

    public PlayerObjectCollection()
    {
        Collection = new List<PlayerObject>();
    }

    /// <summary>
    /// A new entry is created only when no existing one has this name; value is not checked for
    /// sign.
    /// </summary>
    public void AddObject(string key, int value = 1)
    {
        foreach (PlayerObject obj in Collection)
        {
            if(obj.Name == key)
            {
                obj.Quantity += value;

                return;
            }
        }

        Collection.Add(new PlayerObject(key, value));
    }

    /// <summary>
    /// Holding 4, a request for 1 leaves 3 and one for 4 deletes the entry, both returning true; a
    /// request for 5, or a name that is absent, returns false with no change.
    /// </summary>
    public bool RemoveObjects(string key, int quantity)
    {
        foreach (PlayerObject obj in Collection)
        {
            if(obj.Name == key)
            {
                if(obj.Quantity > quantity)
                {
                    obj.Quantity -= quantity;

                    return true;
                }

                if(obj.Quantity == quantity)
                {
                    Collection.Remove(obj);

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
        foreach (PlayerObject obj in Collection)
        {
            if(obj.Name == key)
            {
                return obj.Quantity;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<PlayerObject> GetCollection()
    {
        return Collection;
    }
}
