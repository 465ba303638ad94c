// Stand-in for UnityEngine's rendering, physics, GUI and screen types (the engine cannot be had here): they hold state and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 1280 by 720 in this stub, whereas Unity reports the real window size.
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static int sleepTimeout { get; set; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        readonly int m_Width, m_Height;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>
        /// Copies nothing in this stub, whereas Unity reads pixels from the active render target
        /// into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // A valid baseline JPEG of the texture's size, every 8x8 block flat mid grey (DC 0, end of block: two bits per block).
        public byte[] EncodeToJPG()
        {
            int w = System.Math.Max(m_Width, 1), h = System.Math.Max(m_Height, 1);
            var b = new List<byte> { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 };
            for (int i = 0; i < 64; i++)
            {
                b.Add(1);
            }
            b.AddRange(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 1, 1, 0x11, 0 });
            foreach (byte table in new byte[] { 0x00, 0x10 })
            {
                b.AddRange(new byte[] { 0xFF, 0xC4, 0, 20, table, 1 });
                b.AddRange(new byte[16]);
            }
            b.AddRange(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 });
            long bits = 2L * ((w + 7) / 8) * ((h + 7) / 8);
            int full = (int)(bits / 8), rest = (int)(bits % 8);
            b.AddRange(new byte[full]);
            if (rest > 0)
            {
                b.Add((byte)(0xFF >> rest));
            }
            b.Add(0xFF);
            b.Add(0xD9);
            return b.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
        }
    }

    public class Material : Object
    {
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_Depth;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_OrthographicSize = 5f;

        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.AllObjects)
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        foreach (Camera c in go.GetComponents<Camera>())
                        {
                            if (c.enabled)
                            {
                                return c;
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Draws nothing here, whereas Unity renders the camera's view.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>
        /// Returns the point unchanged, whereas Unity projects it through the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class BoxCollider : Behaviour
    {
        [SerializeField] Vector3 m_Center;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
    }

    public class Collider2D : Behaviour
    {
        // Touching as the physics would find it: boxes of Unity's default size (1 x 1) around both colliders overlap.
        public bool IsTouching(Collider2D collider)
        {
            if (collider == null || !enabled || !collider.enabled || !gameObject.activeInHierarchy
                || !collider.gameObject.activeInHierarchy)
            {
                return false;
            }
            Vector3 d = transform.position - collider.transform.position;
            return Mathf.Abs(d.x) <= 1 && Mathf.Abs(d.y) <= 1;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            // Always 0 here, whereas Unity gives the named layer's index, or -1 for an unknown
            // name.
            return 0;
        }
    }

    public static class GUI
    {
        /// <summary>
        /// Never reports a click, whereas Unity draws the button and returns true when it is
        /// clicked.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static string TextArea(Rect position, string text)
        {
            return text;
        }
    }
}
