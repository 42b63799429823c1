/*
 * Unity ScriptableObject asset that holds one DALVIVANEditorData.
 */
using UnityEngine;

public class ScriptableDALVIVANEditorData : ScriptableObject
{
    public DALVIVANEditorData data;
}
