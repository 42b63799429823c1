/*
 * Carries a chosen difficulty, NORMAL or HARD, in a UnityEngine.Object subclass.
 */
using UnityEngine;

public class LevelSelectionSender : Object
{
    public enum Difficulties
    {
        NORMAL,
        HARD
    }

    public Difficulties difficulty;
}
