using System;

/// <summary>
/// Marks a string field that holds a scene name. It only tells the inspector how to show the
/// field; nothing reads it at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SceneAttribute : Attribute
{
}
