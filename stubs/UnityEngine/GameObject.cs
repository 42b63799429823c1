// Stand-in for Unity's UnityEngine.GameObject: components, active flags with OnEnable/OnDisable, tags and the Find look-ups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized]
        internal List<Component> components = new List<Component>();
        [NonSerialized]
        internal bool active = true;
        [NonSerialized]
        internal SceneData scene;
        [NonSerialized]
        private string tagName = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Engine.TargetScene)
        {
            if (!scene.isAsset)
            {
                Engine.Register(this);
            }
        }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            this.scene = scene;
            // Every GameObject starts with a RectTransform here, where Unity gives a plain
            // Transform to any object not made for UI.
            Transform t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is accepted as a tag here, where Unity throws for a tag that is not
            // defined in the project's tag list.
            set { tagName = value; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || scene == null || scene.isAsset)
                {
                    return false;
                }
                for (Transform t = transform; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            bool isActive = activeInHierarchy;
            if (wasActive && !isActive)
            {
                Engine.Deactivate(this);
            }
            else if (!wasActive && isActive)
            {
                Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return transform.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Engine.Send((MonoBehaviour)c, methodName, value == null ? null : new object[] { value });
                }
            }
        }

        internal void MoveToScene(SceneData target, bool fromRoot)
        {
            GameObject root = fromRoot ? transform.root.gameObject : this;
            foreach (Transform t in root.transform.SelfAndDescendants())
            {
                t.gameObject.scene = target;
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split('/');
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
                    {
                        Transform found = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                        if (parts.Length == 1)
                        {
                            return go;
                        }
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// An undefined tag finds nothing and gives null here, while Unity throws for it;
        /// FindGameObjectsWithTag likewise gives an empty array where Unity would throw.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tagName == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tagName == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
