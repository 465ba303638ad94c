// Stand-in for the Unity player's frame loop (the engine cannot be had here): scene load, lifecycle messages, Destroy, the host contract.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();
        internal static readonly List<GameObject> AllObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static bool Loading;
        [ThreadStatic] internal static GameObject PendingOwner;
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string s_DataPath;
        static Thread s_MainThread;

        public static string DataPath
        {
            get { return s_DataPath ?? (s_DataPath = Path.Combine(AppContext.BaseDirectory, "data")); }
            set { s_DataPath = value; }
        }

        public static bool? LogOverride { get; set; }

        public static bool QuitRequested { get; internal set; }

        // The thread that loads the scene and runs frames; log callbacks fire only there, as in Unity.
        internal static bool IsMainThread
        {
            get { return s_MainThread == null || s_MainThread == Thread.CurrentThread; }
        }

        public static List<GameObject> Roots
        {
            get { return AllObjects.FindAll(g => g.transform.m_Parent == null && !g.m_Destroyed); }
        }

        public static void BeginSceneLoad()
        {
            s_MainThread = Thread.CurrentThread;
            Loading = true;
        }

        public static void EndSceneLoad()
        {
            Loading = false;
            for (int i = 0; i < AllObjects.Count; i++)
            {
                GameObject go = AllObjects[i];
                if (!go.m_Destroyed && go.activeInHierarchy)
                {
                    WakeObject(go);
                }
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        // The one finger on the screen: Began, Moved, ..., Ended (which lifts it).
        public static void Touch(Vector2 position, TouchPhase phase)
        {
            Input.SetTouch(position, phase);
        }

        // The player lost or regained the focus (the user switched apps): OnApplicationFocus to the active scripts.
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                MethodInfo m = FindMethod(mb.GetType(), "OnApplicationFocus", 1) ?? FindMethod(mb.GetType(), "OnApplicationFocus", 0);
                if (m != null && mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, m, m.GetParameters().Length == 1 ? new object[] { focus } : new object[0]);
                }
            }
        }

        public static void Frame()
        {
            s_MainThread = s_MainThread ?? Thread.CurrentThread;
            Time.Advance();
            Input.BeginFrame();
            for (int i = 0; i < Behaviours.Count; i++)
            {
                MonoBehaviour mb = Behaviours[i];
                if (!mb.m_Started && mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.m_Started = true;
                    object r = CallMessage(mb, "Start");
                    if (r is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            // Only Start and Update are sent each frame here; unlike Unity, this loop never calls
            // FixedUpdate or LateUpdate on any script.
            for (int i = 0, n = Behaviours.Count; i < n; i++)
            {
                MonoBehaviour mb = Behaviours[i];
                if (mb.m_Started && mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    CallMessage(mb, "Update");
                }
            }
            Coroutines.RunInvokes();
            Coroutines.RunFrame(false);
            Coroutines.RunFrame(true);
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            Input.EndFrame();
        }

        public static void Run(Action beforeFrame)
        {
            double next = Clock.Elapsed.TotalSeconds;
            while (!QuitRequested)
            {
                if (beforeFrame != null)
                {
                    try
                    {
                        beforeFrame();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                if (QuitRequested)
                {
                    break;
                }
                Frame();
                // A targetFrameRate of zero or less paces frames at a fixed 30 per second here,
                // while Unity treats -1 as the platform's own default rate, which is not 30 on
                // every platform.
                next += 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
                double wait = next - Clock.Elapsed.TotalSeconds;
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
                else
                {
                    next = Clock.Elapsed.TotalSeconds;
                }
            }
        }

        static void WakeObject(GameObject go)
        {
            for (int i = 0; i < go.Components.Count && go.activeInHierarchy; i++)
            {
                if (go.Components[i] is MonoBehaviour mb)
                {
                    Wake(mb);
                }
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken && !mb.m_Destroyed)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnabled = true;
                CallMessage(mb, "OnEnable");
            }
        }

        internal static void ActivateIfActive(GameObject go)
        {
            if (Loading || go.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            WakeObject(go);
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    ActivateIfActive(child.gameObject);
                }
            }
        }

        // Called after go stopped being active in the hierarchy: OnDisable and coroutine stop for the subtree that was active.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, x => true);
                    Disable(mb);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.m_OnEnabled)
            {
                mb.m_OnEnabled = false;
                CallMessage(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (Loading || !mb.m_Awoken || mb.gameObject == null || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.m_Enabled)
            {
                Wake(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            s_PendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.transform.m_Parent != null)
                {
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                }
                DestroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.Components.ToArray())
            {
                DestroyComponent(c);
            }
            go.m_Destroyed = true;
            AllObjects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, x => true);
                Coroutines.CancelInvokes(mb, null);
                Disable(mb);
                if (mb.m_Awoken)
                {
                    CallMessage(mb, "OnDestroy");
                }
                Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        // Instance method by name (any visibility, base classes included, engine base types excluded) with the given parameter count.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            MethodInfo found;
            if (s_Methods.TryGetValue((type, name, paramCount), out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Methods[(type, name, paramCount)] = found;
            return found;
        }

        static object CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Call(mb, m);
        }

        // Runs a script callback; an exception is logged (as Unity does) and does not stop the caller.
        internal static object Call(object target, MethodInfo m, params object[] args)
        {
            try
            {
                return m.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }
    }
}
