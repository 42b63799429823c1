using System;
using System.Collections.Generic;

/// <summary>
/// A Dictionary marked serializable, so typed subclasses can be stored as fields of saved data.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
