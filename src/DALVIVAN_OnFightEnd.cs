/*
 * Carries one hardMode flag in a UnityEngine.Object subclass.
 */
using UnityEngine;

public class DALVIVAN_OnFightEnd : Object
{
    public bool hardMode;
}
