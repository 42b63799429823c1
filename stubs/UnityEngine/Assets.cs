// Stand-in for Unity's assets (ScriptableObject, Sprite, AudioClip, Material): no art or sound here, each is a blank named placeholder; a Material keeps the colours it is given.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public sealed class AudioClip : Object
    {
        // Blank clips last a second of game time.
        public float length = 1f;

        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name)
        {
            this.name = name;
        }

        public void SetColor(string property, Color value)
        {
            colors[property] = value;
        }

        public Color GetColor(string property)
        {
            Color value;
            return colors.TryGetValue(property, out value) ? value : Color.white;
        }
    }
}
