// Stand-in for Unity's UnityEngine.Transform and RectTransform: the hierarchy (children in order, Find, sibling index) and positions, rotations and scales as plain values (world values follow the parents' positions and scales).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized]
        internal Transform parentTransform;
        [NonSerialized]
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            // The world position here adds only the parents' positions and scales; unlike Unity, a
            // parent's rotation does not turn the child's offset.
            get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set { localPosition = parentTransform == null ? value : Vector3.InverseScale(value - parentTransform.position, parentTransform.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            // This subtracts Euler angles instead of applying the inverse of the parent's rotation
            // as Unity does, so the two agree only when the rotations share one axis.
            set { localRotation = parentTransform == null ? value : Quaternion.Euler(value.eulerAngles - parentTransform.rotation.eulerAngles); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Vector3 worldScale = lossyScale;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                gameObject.MoveToScene(newParent.gameObject.scene, false);
            }
            // Only world position and scale are kept here; Unity also keeps the world rotation.
            if (worldPositionStays)
            {
                position = world;
                localScale = parentTransform == null ? worldScale : Vector3.InverseScale(worldScale, parentTransform.lossyScale);
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive)
            {
                Engine.Deactivate(gameObject);
            }
            else if (!wasActive && isActive)
            {
                Engine.Activate(gameObject);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // A root gives 0 here, where Unity gives its place among the scene's root objects;
            // likewise SetSiblingIndex leaves a root where it is.
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(Math.Max(0, Math.Min(index, parentTransform.children.Count)), this);
            }
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = Quaternion.Euler(localRotation.eulerAngles + eulers);
        }

        // By index, as Unity's: a child removed at once during the loop moves the next one into its place.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in children.ToArray())
            {
                foreach (Transform t in child.SelfAndDescendants())
                {
                    yield return t;
                }
            }
        }

        // Objects switched off below this one are skipped unless includeInactive; this one's own state, and its parents', is not looked at (the game's code looks up buttons inside panels it has just hidden).
        public new T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (Transform t in SelfAndDescendants())
            {
                if (includeInactive || ActiveBelow(t))
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            foreach (Transform t in SelfAndDescendants())
            {
                if (includeInactive || ActiveBelow(t))
                {
                    list.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return list.ToArray();
        }

        private bool ActiveBelow(Transform t)
        {
            for (; t != this; t = t.parentTransform)
            {
                if (!t.gameObject.active)
                {
                    return false;
                }
            }
            return true;
        }

    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        public Rect rect
        {
            // This is built from sizeDelta and pivot alone; Unity also adds the anchors' share of
            // the parent's rect to the size.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
