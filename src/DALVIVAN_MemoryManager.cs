/*
 * Keeps one persistent instance across scene loads and forces a full garbage collection whenever
 * any copy of this component wakes. Each extra copy then destroys only itself.
 */
using System;
using UnityEngine;

public class DALVIVAN_MemoryManager : MonoBehaviour
{
    private static DALVIVAN_MemoryManager instance = null;
    public static DALVIVAN_MemoryManager Instance { get { return instance; } }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            GC.Collect();
        }
        else
        {
            GC.Collect();
            DestroyImmediate(this);
        }
    }

}
