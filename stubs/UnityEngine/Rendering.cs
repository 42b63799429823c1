// Stand-in for Unity's renderers and camera (Renderer, SpriteRenderer, MeshRenderer, Camera): nothing is drawn; each keeps the values the game sets and reads (its own material, sprite, colour, bounds, the camera's size and viewport).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [NonSerialized]
        private Material ownMaterial;

        public Bounds bounds;

        // Each renderer gets its own copy of the material on first use, as in Unity.
        public Material material
        {
            get
            {
                if (ownMaterial == null)
                {
                    ownMaterial = new Material(name);
                }
                return ownMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The first active, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }
    }
}
