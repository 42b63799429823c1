/*
 * Describes an item by its ID, name, icon and quality category.
 */
using UnityEngine;
using System;

[Serializable]
public class ObjectData
{
    public int ID;
    public string Name;
    public Sprite Icon;
    public ObjectCategory Category;

    public enum ObjectCategory
    {
        NORMAL=0,
        BRONZE,
        SILVER,
        GOLD,
        /// <summary>
        /// count is not a real category; as the last member its value, 4, equals the number of
        /// categories before it.
        /// </summary>
        count
    }

    public ObjectData(int ID = 0, string Name = "Sample Name", ObjectCategory Category = ObjectCategory.NORMAL)
    {
        this.ID = ID;
        this.Name = Name;
        this.Category = Category;
    }
}
