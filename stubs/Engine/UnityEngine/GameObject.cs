// Stand-in for UnityEngine's GameObject (the engine cannot be had here): components, activation, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        readonly Transform m_Transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true, null)
        {
        }

        internal GameObject(string name, bool activeSelf, Transform parent)
        {
            this.name = name;
            m_ActiveSelf = activeSelf;
            m_Transform = (Transform)Construct(typeof(Transform));
            if (parent != null)
            {
                m_Transform.m_Parent = parent;
                parent.m_Children.Add(m_Transform);
            }
            EngineHost.AllObjects.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public bool active
        {
            get { return activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was && !value)
            {
                EngineHost.Deactivate(this);
            }
            else if (!was && activeInHierarchy)
            {
                EngineHost.ActivateIfActive(this);
            }
        }

        // Builds a component without lifecycle calls; its base constructor sees this object as its owner.
        internal Component Construct(Type type)
        {
            GameObject prev = EngineHost.PendingOwner;
            EngineHost.PendingOwner = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                EngineHost.PendingOwner = prev;
            }
            c.m_GameObject = this;
            Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineHost.Behaviours.Add(mb);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return m_Transform;
            }
            Component c = Construct(type);
            if (c is MonoBehaviour mb && !EngineHost.Loading && activeInHierarchy)
            {
                EngineHost.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            // When no live component of the type is found, this stub adds a new one and returns
            // it, unlike Unity, whose GetComponent returns null.
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
            {
                return AddComponent(type);
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in Components)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Name == type && !c.m_Destroyed)
                    {
                        return c;
                    }
                }
            }
            // This stub searches every loaded assembly for a Component type with this simple name
            // and adds it through GetComponent(Type); Unity returns null for a component it does
            // not find.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == type && typeof(Component).IsAssignableFrom(t))
                    {
                        return GetComponent(t);
                    }
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            foreach (Component c in Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    return t;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                T t = child.gameObject.GetComponentInChildren<T>();
                if (t != null)
                {
                    return t;
                }
            }
            return default(T);
        }

        /// <summary>
        /// When no component has a matching method, nothing is logged here, while Unity's
        /// SendMessage by default logs a "has no receiver" error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in Components.ToArray())
            {
                if (c.m_Destroyed)
                {
                    continue;
                }
                MethodInfo one = EngineHost.FindMethod(c.GetType(), methodName, 1);
                MethodInfo zero = EngineHost.FindMethod(c.GetType(), methodName, 0);
                if (one != null && (value != null ? one.GetParameters()[0].ParameterType.IsInstanceOfType(value) : zero == null))
                {
                    Type pt = one.GetParameters()[0].ParameterType;
                    EngineHost.Call(c, one, value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null));
                }
                else if (zero != null)
                {
                    EngineHost.Call(c, zero);
                }
            }
        }

        /// <summary>
        /// Only an exact name is matched, roots first; Unity's Find also takes a path such as
        /// "Parent/Child", which this stub does not split.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.AllObjects)
            {
                if (go.m_Transform.m_Parent == null && go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            foreach (GameObject go in EngineHost.AllObjects)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
