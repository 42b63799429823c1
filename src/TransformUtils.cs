using UnityEngine;

public static class TransformUtils
{
    /// <summary>
    /// Depth-first search below parent for the first child with exactly this name, inactive
    /// children included. Returns null when there is none.
    /// </summary>
    public static Transform RecursiveFindChild(this Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = child.RecursiveFindChild(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
