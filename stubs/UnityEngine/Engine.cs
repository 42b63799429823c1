// Stand-in for the Unity player's loop: the one static world of live objects, the fixed-step frame (Start, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy), lifecycle messages found by name, Instantiate's copy and the application's pause and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly bool isAsset;
        internal bool loading;

        internal SceneData(string name, int buildIndex, bool isAsset)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            this.isAsset = isAsset;
        }
    }

    public static class Engine
    {
        private sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double at;
            internal float repeatRate;
        }

        // Raised once a frame after Update, for stand-ins that move values over time (tweens, audio).
        public static event Action OnFrame;

        // Every exception a message, coroutine or callback threw, as Unity's console would show it.
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly SceneData AssetScene = new SceneData("(assets)", -1, true);
        internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad", -1, false);
        internal static SceneData ActiveScene = new SceneData("", -1, false);
        internal static SceneData building;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static SceneData TargetScene
        {
            get { return building ?? ActiveScene; }
        }

        // Clears the world for a fresh start (tests): no objects, time at zero, no prefs read yet.
        public static void Reset()
        {
            // As the closing app does, the live behaviours get OnDisable (they leave static events).
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                DisableBehaviour(mb);
            }
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            startQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Errors.Clear();
            OnFrame = null;
            ActiveScene = new SceneData("", -1, false);
            building = null;
            Time.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
        }

        // One frame of the player loop.
        public static void Step()
        {
            // This frame sends no FixedUpdate, unlike Unity's player loop, which calls FixedUpdate
            // on enabled behaviours at fixed time steps ahead of Update.
            Time.Advance();
            SceneManager.ProcessLoads();

            while (startQueue.Count > 0)
            {
                MonoBehaviour[] starting = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in starting)
                {
                    if (mb && !mb.started && mb.onEnableCalled)
                    {
                        mb.started = true;
                        Send(mb, "Start", null);
                    }
                }
            }

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb && mb.started && mb.onEnableCalled)
                {
                    Send(mb, "Update", null);
                }
            }

            StepCoroutines(false);
            StepInvokes();

            if (OnFrame != null)
            {
                foreach (Action a in OnFrame.GetInvocationList())
                {
                    Guard(a);
                }
            }

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb && mb.started && mb.onEnableCalled)
                {
                    Send(mb, "LateUpdate", null);
                }
            }

            StepCoroutines(true);

            foreach (KeyValuePair<Object, double> pending in pendingDestroy.ToArray())
            {
                if (pending.Value <= Time.time)
                {
                    pendingDestroy.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
            SceneManager.AdvanceLoads();
        }

        // Runs frames for that much game time (scaled); returns at once when time is stopped.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.FrameStep);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationFocus", new object[] { !paused });
            Broadcast("OnApplicationPause", new object[] { paused });
        }

        /// <summary>
        /// Only OnApplicationQuit is sent, and the objects stay live afterwards. Unity's closing
        /// player goes on to disable and destroy the scene objects, so their OnDisable and
        /// OnDestroy run after this message.
        /// </summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
        }

        internal static void Broadcast(string message, object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb && mb.gameObject.activeInHierarchy)
                {
                    Send(mb, message, args);
                }
            }
        }

        // The live scene objects, each root's hierarchy in order.
        public static List<GameObject> LiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (go.transform.parent == null)
                {
                    foreach (Transform t in go.transform.SelfAndDescendants())
                    {
                        list.Add(t.gameObject);
                    }
                }
            }
            return list;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.scene.isAsset)
            {
                return;
            }
            behaviours.Add(mb);
            if (!c.gameObject.scene.loading && c.gameObject.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake", null);
            }
            if (mb && mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                EnableBehaviour(mb);
            }
        }

        internal static void EnableBehaviour(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                Wake(mb);
                return;
            }
            mb.onEnableCalled = true;
            if (!mb.started)
            {
                startQueue.Add(mb);
            }
            Send(mb, "OnEnable", null);
        }

        internal static void DisableBehaviour(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Send(mb, "OnDisable", null);
            }
        }

        // Wakes and enables what became active in go's hierarchy.
        internal static void Activate(GameObject go)
        {
            if (!go.active || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb && go.activeInHierarchy && !mb.onEnableCalled)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        // Disables what was active in go's hierarchy and ends its coroutines.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed)
                {
                    DisableBehaviour(mb);
                    StopCoroutines(mb, co => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void QueueDestroy(Object obj, double at)
        {
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, at));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                DestroyTree(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                // Destroying a Transform is silently ignored here. Unity also keeps the Transform,
                // but it logs an error that the Transform cannot be destroyed and that the game
                // object should be destroyed instead.
                if (c is Transform)
                {
                    return;
                }
                EndComponent(c);
                c.gameObject.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                EndComponent(c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void EndComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.destroyed)
            {
                DisableBehaviour(mb);
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy", null);
                }
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            StepCoroutine(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == (object)owner && which(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !c.owner)
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
                else if (c.Ready(endOfFrame))
                {
                    StepCoroutine(c);
                }
            }
        }

        private static void StepCoroutine(Coroutine c)
        {
            try
            {
                c.Step();
            }
            catch (Exception e)
            {
                c.done = true;
                Report(e);
            }
            if (c.done)
            {
                coroutines.Remove(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, at = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (methodName == null || i.methodName == methodName));
        }

        private static void StepInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (!entry.owner)
                {
                    invokes.Remove(entry);
                }
                else if (entry.at <= Time.time && invokes.Contains(entry))
                {
                    if (entry.repeatRate > 0f)
                    {
                        entry.at += entry.repeatRate;
                    }
                    else
                    {
                        invokes.Remove(entry);
                    }
                    if (entry.owner.gameObject.activeInHierarchy)
                    {
                        Send(entry.owner, entry.methodName, null);
                    }
                }
            }
        }

        // The method of that name, the overload with parameterCount parameters where there is one.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount = 0)
        {
            string key = type.FullName + ":" + name + ":" + parameterCount;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && (found == null || found.GetParameters().Length != parameterCount); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && (found == null || m.GetParameters().Length == parameterCount))
                        {
                            found = m;
                            if (m.GetParameters().Length == parameterCount)
                            {
                                break;
                            }
                        }
                    }
                }
                methods[key] = found;
            }
            return found;
        }

        // Calls a message on a behaviour the way Unity does: by name, any visibility, logging what it throws.
        internal static void Send(MonoBehaviour mb, string message, object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), message, args == null ? 0 : args.Length);
            if (method == null)
            {
                return;
            }
            int count = method.GetParameters().Length;
            object[] given = count == 0 ? null : (args != null && args.Length == count ? args : null);
            if (count > 0 && given == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(mb, given);
                if (result is IEnumerator && mb)
                {
                    StartCoroutine(mb, (IEnumerator)result, message);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        // Builds a scene's objects and wakes them once all are in place.
        internal static void BuildScene(SceneData scene, Action setUp)
        {
            scene.loading = true;
            building = scene;
            try
            {
                setUp();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                building = null;
                scene.loading = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.scene == scene && go.transform.parent == null)
                {
                    Activate(go);
                }
            }
        }

        // Destroys the roots of every scene but the kept one, as a single scene load does.
        internal static void UnloadAllScenes()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && go.scene != DontDestroyScene)
                {
                    DestroyNow(go);
                }
            }
        }

        // Builds a prefab: its objects are assets, never woken and never found.
        internal static GameObject BuildAsset(Func<GameObject> build)
        {
            SceneData previous = building;
            building = AssetScene;
            try
            {
                return build();
            }
            finally
            {
                building = previous;
            }
        }

        internal static Object Clone(Object original, Transform parent, Vector3? position = null, Quaternion? rotation = null)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                Copier.CopyFields(original, copy, new Dictionary<object, object>());
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            SceneData target = parent != null ? parent.gameObject.scene : TargetScene;
            GameObject clone = CloneTree(source, target, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component)
                {
                    Copier.CopyFields(pair.Key, pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Value is MonoBehaviour && !target.isAsset)
                {
                    behaviours.Add((MonoBehaviour)pair.Value);
                }
            }
            if (!target.loading && clone.activeInHierarchy)
            {
                Activate(clone);
            }
            return original is Component ? (Object)map[original] : clone;
        }

        private static GameObject CloneTree(GameObject source, SceneData scene, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name, scene);
            if (!scene.isAsset)
            {
                objects.Add(clone);
            }
            clone.tag = source.tag;
            clone.active = source.active;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, scene, map);
                childClone.transform.parentTransform = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }
    }
}
