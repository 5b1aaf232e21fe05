// Engine stand-in: the player loop that runs the game's objects as Unity does (Awake, OnEnable,
// Start, Update, coroutines, LateUpdate, end of frame, deferred Destroy) on a fixed time step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Player
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        private static readonly List<Behaviour> s_StartQueue = new List<Behaviour>();
        private static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Component> s_Built = new List<Component>();
        private static readonly List<GameObject> s_BuiltObjects = new List<GameObject>();
        internal static int s_Building;
        internal static int s_CreatingAssets;
        internal static bool s_InEndOfFrame;

        internal static bool Building
        {
            get { return s_Building > 0; }
        }

        internal static bool CreatingAssets
        {
            get { return s_CreatingAssets > 0; }
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_Roots.ToArray())
                DestroyNow(go);
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_DestroyQueue.Clear();
            s_Built.Clear();
            s_BuiltObjects.Clear();
            s_Building = 0;
            s_CreatingAssets = 0;
            Coroutines.Reset();
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
        }

        internal static void Created(GameObject go)
        {
            if (go.m_Building && Building)
                s_BuiltObjects.Add(go);
            AddRoot(go);
            if (!go.m_Building)
                Propagate(go);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_IsAsset && !s_Roots.Contains(go))
                s_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
        }

        internal static int RootIndex(GameObject go)
        {
            return s_Roots.IndexOf(go);
        }

        internal static void Added(Component c)
        {
            Behaviour b = c as Behaviour;
            GameObject go = c.m_GameObject;
            if (b != null && !go.m_IsAsset)
                s_Behaviours.Add(b);
            if (go.m_Building || Building)
            {
                s_Built.Add(c);
                return;
            }
            if (b != null && go.m_WasActive)
                Activate(b);
        }

        /// <summary>Runs build with lifecycle held back, then fills the serialized references of
        /// every component it added, as a saved scene or prefab holds them, and wakes the objects.</summary>
        internal static void BuildSaved(Action build)
        {
            int start = s_Built.Count;
            int startObjects = s_BuiltObjects.Count;
            s_Building++;
            try
            {
                build();
                for (int i = start; i < s_Built.Count; i++)
                    Saved.Fill(s_Built[i]);
            }
            finally
            {
                if (--s_Building == 0)
                    Saved.Nulls.Clear();
            }
            List<Component> built = s_Built.GetRange(start, s_Built.Count - start);
            s_Built.RemoveRange(start, s_Built.Count - start);
            List<GameObject> objects = s_BuiltObjects.GetRange(startObjects, s_BuiltObjects.Count - startObjects);
            s_BuiltObjects.RemoveRange(startObjects, s_BuiltObjects.Count - startObjects);
            foreach (GameObject go in objects)
                go.m_Building = false;
            foreach (GameObject go in objects)
            {
                Transform parent = go.m_Transform.m_Parent;
                if (parent == null || !objects.Contains(parent.m_GameObject))
                    Propagate(go);
            }
            foreach (Component c in built)
            {
                Behaviour b = c as Behaviour;
                if (b != null && !b.m_Destroyed && !objects.Contains(c.m_GameObject) && c.m_GameObject.m_WasActive)
                    Activate(b);
            }
        }

        internal static void Propagate(GameObject go)
        {
            if (go.m_Destroyed || go.m_Building || Building)
                return;
            bool now = !go.m_IsAsset && go.activeInHierarchy;
            if (now == go.m_WasActive)
            {
                if (now)
                {
                    foreach (Transform child in go.m_Transform.m_Children.ToArray())
                        Propagate(child.m_GameObject);
                }
                return;
            }
            go.m_WasActive = now;
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.m_Destroyed)
                    continue;
                if (now)
                    Activate(b);
                else
                    Deactivate(b);
                if (go.m_WasActive != now)
                    return;
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Propagate(child.m_GameObject);
        }

        private static void Activate(Behaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Messages.Call(b, "Awake");
                if (b.m_Destroyed || !b.m_GameObject.m_WasActive)
                    return;
            }
            if (b.m_Enabled && !b.m_EnableCalled)
            {
                b.m_EnableCalled = true;
                Messages.Call(b, "OnEnable");
                if (!b.m_Started && !b.m_StartQueued)
                {
                    b.m_StartQueued = true;
                    s_StartQueue.Add(b);
                }
            }
        }

        private static void Deactivate(Behaviour b)
        {
            if (b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Messages.Call(b, "OnDisable");
            }
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null)
                Coroutines.StopAll(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_GameObject == null || !b.m_GameObject.m_WasActive)
                return;
            if (b.m_Enabled)
            {
                Activate(b);
            }
            else if (b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Messages.Call(b, "OnDisable");
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
                return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                go.m_ActiveSelf = false;
                Propagate(go);
                DestroyTree(go);
                if (go.m_Transform.m_Parent != null)
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                RemoveRoot(go);
            }
            else if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (c != null)
            {
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    Deactivate(b);
                    if (b.m_Awoken)
                        Messages.Call(b, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                DestroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.m_Awoken && !b.m_Destroyed)
                    Messages.Call(b, "OnDestroy");
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject root in s_Roots.ToArray())
            {
                foreach (GameObject go in Walk(root))
                    yield return go;
            }
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (go.m_Destroyed)
                yield break;
            yield return go;
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                foreach (GameObject g in Walk(child.m_GameObject))
                    yield return g;
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                        yield return c;
                }
            }
        }

        internal static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.m_Transform.m_Parent; t != null; t = t.m_Parent)
                path = t.m_GameObject.name + "/" + path;
            return path;
        }

        /// <summary>Finds an object by name, or by a path of names that ends at it; only active
        /// objects unless includeInactive. PATH[n] is the n-th (from 0) of the objects it finds.</summary>
        internal static GameObject FindByPath(string path, bool includeInactive)
        {
            string trimmed = path.TrimStart('/');
            bool anchored = path.StartsWith("/");
            int skip = 0;
            int bracket = trimmed.LastIndexOf('[');
            if (trimmed.EndsWith("]") && bracket > trimmed.LastIndexOf('/') && int.TryParse(trimmed.Substring(bracket + 1, trimmed.Length - bracket - 2), out skip))
                trimmed = trimmed.Substring(0, bracket);
            foreach (GameObject go in AllSceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                if (go.name != trimmed.Substring(trimmed.LastIndexOf('/') + 1))
                    continue;
                string full = PathOf(go);
                if ((full == trimmed || (!anchored && full.EndsWith("/" + trimmed))) && skip-- == 0)
                    return go;
            }
            return null;
        }

        /// <summary>One frame of the player loop.</summary>
        internal static void Step()
        {
            Time.Advance();
            SceneManagement.SceneManager.LoadPending();
            Input.BeginFrame();

            List<Behaviour> starting = new List<Behaviour>(s_StartQueue);
            s_StartQueue.Clear();
            foreach (Behaviour b in starting)
            {
                b.m_StartQueued = false;
                if (b.m_Destroyed || b.m_Started || !b.m_EnableCalled)
                    continue;
                b.m_Started = true;
                object result = Messages.Call(b, "Start");
                IEnumerator routine = result as IEnumerator;
                if (routine != null && b is MonoBehaviour)
                    Coroutines.Start((MonoBehaviour)b, routine, "Start");
            }

            // FixedUpdate and fixed-update coroutines run exactly once per Step here, whereas
            // Unity runs them zero or more times a frame, as many as whole fixed time steps fit in
            // the elapsed time.
            Broadcast("FixedUpdate");
            Coroutines.Run(Coroutines.Phase.FixedUpdate);
            Broadcast("Update");
            Coroutines.Run(Coroutines.Phase.Update);
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                Animator animator = b as Animator;
                if (animator != null && animator.isActiveAndEnabled)
                    animator.Tick(Time.deltaTime);
            }
            Broadcast("LateUpdate");
            s_InEndOfFrame = true;
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            s_InEndOfFrame = false;

            List<KeyValuePair<Object, float>> due = s_DestroyQueue.FindAll(p => p.Value <= Time.time);
            s_DestroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (KeyValuePair<Object, float> pair in due)
                DestroyNow(pair.Key);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            Input.EndFrame();
        }

        private static void Broadcast(string message)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started || !b.m_EnableCalled || b.m_Destroyed)
                    continue;
                Messages.Call(b, message);
            }
        }
    }

    internal static class Messages
    {
        private static readonly Dictionary<string, MethodInfo> s_Cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + parameterCount;
            MethodInfo method;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out method))
                    return method;
            }
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        method = m;
                        break;
                    }
                }
                if (method != null)
                    break;
            }
            lock (s_Cache)
                s_Cache[key] = method;
            return method;
        }

        internal static object Call(Object target, string name)
        {
            MethodInfo method = Find(target.GetType(), name, 0);
            if (method == null)
                return null;
            return Invoke(target, method, null);
        }

        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo method = Find(mb.GetType(), name, 1);
            if (method != null)
            {
                Invoke(mb, method, new object[] { value });
                return true;
            }
            method = Find(mb.GetType(), name, 0);
            if (method != null)
            {
                Invoke(mb, method, null);
                return true;
            }
            return false;
        }

        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
