/*
 * Serializable dictionary that maps each object category to a frame sprite.
 */
using UnityEngine;

[System.Serializable]
public class ObjectFrameSprite : SerializableDictionary<ObjectData.ObjectCategory, Sprite>
{
    public ObjectFrameSprite() : base()
    {

    }
}
