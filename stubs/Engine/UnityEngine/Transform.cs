// Stand-in for UnityEngine's Transform (the engine cannot be had here): hierarchy, stored local values, Find that creates missing children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        protected Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if (value == m_Parent || m_Destroyed)
                {
                    return;
                }
                for (Transform p = value; p != null; p = p.m_Parent)
                {
                    if (p == this)
                    {
                        Debug.LogError("Cannot make a transform a child of itself");
                        return;
                    }
                }
                bool was = gameObject.activeInHierarchy;
                if (m_Parent != null)
                {
                    m_Parent.m_Children.Remove(this);
                }
                // Local values are kept, so the world position moves with the new parent, whereas
                // Unity's parent setter keeps the world position.
                m_Parent = value;
                if (value != null)
                {
                    value.m_Children.Add(this);
                }
                bool now = gameObject.activeInHierarchy;
                if (was && !now)
                {
                    EngineHost.Deactivate(gameObject);
                }
                else if (!was && now)
                {
                    EngineHost.ActivateIfActive(gameObject);
                }
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public Vector3 position
        {
            // Adds the parent's position only, ignoring its rotation and scale, which Unity
            // applies.
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        // Path lookup ('/'-separated, inactive children included); each missing level is created blank and active.
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform c in cur.m_Children)
                {
                    if (c.name == part && !c.m_Destroyed)
                    {
                        next = c;
                        break;
                    }
                }
                // Unity returns null for a missing child instead of creating one.
                cur = next ?? new GameObject(part, true, cur).transform;
            }
            return cur;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }
    }
}
