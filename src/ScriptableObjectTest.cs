/*
 * ScriptableObject that can be created from Unity's asset menu. It holds a DataThing, which
 * reaches a DataThing13 leaf in two ways: directly through data3, and through a chain in which
 * each DataThing class holds the next one in its data field, from DataThing1 to DataThing13.
 */
using UnityEngine;

/// <summary>
/// This registers a create-menu entry named ScriptableObjectTest that makes an asset with that
/// default file name; order sets its position among menu entries.
/// </summary>
[CreateAssetMenu(fileName = "ScriptableObjectTest", menuName = "ScriptableObjectTest", order = 2)]
public class ScriptableObjectTest : ScriptableObject
{   
    public DataThing thingie;
}

[System.Serializable]
public class DataThing
{
    /// <summary>
    /// This data reaches DataThing13 only after passing through DataThing1 to DataThing12, while
    /// data3 holds the same type directly.
    /// </summary>
    public DataThing1 data;
    public DataThing13 data3;
}

[System.Serializable]
public class DataThing1
{   
    public DataThing2 data;
}

[System.Serializable]
public class DataThing2
{   
    public DataThing3 data;
}

[System.Serializable]
public class DataThing3
{   
    public DataThing4 data;
}

[System.Serializable]
public class DataThing4
{   
    public DataThing5 data;
}

[System.Serializable]
public class DataThing5
{   
    public DataThing6 data;
}

[System.Serializable]
public class DataThing6
{   
    public DataThing7 data;
}

[System.Serializable]
public class DataThing7
{   
    public DataThing8 data;
}

[System.Serializable]
public class DataThing8
{   
    public DataThing9 data;
}

[System.Serializable]
public class DataThing9
{   
    public DataThing10 data;
}

[System.Serializable]
public class DataThing10
{   
    public DataThing11 data;
}

[System.Serializable]
public class DataThing11
{   
    public DataThing12 data;
}

[System.Serializable]
public class DataThing12
{   
    public DataThing13 data;
}

[System.Serializable]
public class DataThing13
{   
    /// <summary>
    /// The leaf of both paths, holding two ints and a string.
    /// </summary>
    public int x;
    public int y;
    public string name;
}
