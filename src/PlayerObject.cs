/*
 * Pairs an owned object's name with how many of it the player holds; the quantity defaults to one.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerObject
{
    public string Name;
    public int Quantity;

    public PlayerObject(string Name = "Sample Name", int Quantity = 1)
    {
        this.Name = Name;
        this.Quantity = Quantity;
    }
}
