// Stand-in for UnityEngine.Object (the engine cannot be had here): Unity null semantics, Instantiate, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other == null ? m_Destroyed : ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineHost.ScheduleDestroy(obj);
            }
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity keeps the target alive when a new scene is
        /// loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.AllObjects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.Components)
                    {
                        if (c is T t)
                        {
                            return t;
                        }
                    }
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original is Component oc ? oc.gameObject : original as GameObject;
            if (srcGo == null)
            {
                T copy = (T)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(srcGo, null, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component sc && !(sc is Transform))
                {
                    CopyFields(sc, pair.Value, map, 0);
                }
            }
            EngineHost.ActivateIfActive(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.activeSelf, parent);
            map[src] = go;
            map[src.transform] = go.transform;
            go.tag = src.tag;
            go.layer = src.layer;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.Components.ToArray())
            {
                if (!(c is Transform) && !c.m_Destroyed)
                {
                    Component nc = go.Construct(c.GetType());
                    if (c is Behaviour b)
                    {
                        ((Behaviour)nc).m_Enabled = b.m_Enabled;
                    }
                    map[c] = nc;
                }
            }
            for (int i = 0; i < src.transform.childCount; i++)
            {
                CloneTree(src.transform.GetChild(i).gameObject, go.transform, map);
            }
            return go;
        }

        // Unity's serialization rule: public or [SerializeField] instance fields, not [NonSerialized], no delegates.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly
                        || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    bool ok;
                    object v = CloneValue(f.GetValue(src), map, depth, out ok);
                    if (ok)
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth, out bool ok)
        {
            ok = true;
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (v is Object uo)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            if (depth > 6)
            {
                ok = false;
                return null;
            }
            if (v is Array arr)
            {
                Array na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    bool eok;
                    na.SetValue(CloneValue(arr.GetValue(i), map, depth + 1, out eok), i);
                }
                return na;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v)
                {
                    bool eok;
                    nl.Add(CloneValue(e, map, depth + 1, out eok));
                }
                return nl;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt))
            {
                ConstructorInfo ctor = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                object n = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(vt);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            ok = false;
            return null;
        }
    }
}
