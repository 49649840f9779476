// Stand-in for UnityEngine.Sprite (Unity engine, not served by any registry): a rectangle of a texture with a
// pivot and a pixels-per-unit scale, from which its local bounds follow.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private const float DefaultPixelsPerUnit = 100f;

        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit;

        // A blank sprite over a blank texture, pivot in the centre (also what Resources.Load gives for missing art).
        private Sprite()
        {
            Texture2D texture = new Texture2D();
            Init(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), DefaultPixelsPerUnit);
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Init(texture, rect, pivot, pixelsPerUnit);
        }

        // pivot is given as a fraction of rect (0,0 bottom left, 1,1 top right).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if ((object)texture == null)
            {
                Debug.LogError("Sprite.Create: the texture is null.");
                return null;
            }
            if (rect.xMin < 0f || rect.yMin < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Sprite.Create: the rect lies outside the texture.");
                return null;
            }
            return new Sprite(texture, rect, pivot, DefaultPixelsPerUnit);
        }

        public Texture2D texture { get { return m_Texture; } }

        public Rect rect { get { return m_Rect; } }

        // In pixels from the bottom left corner of rect.
        public Vector2 pivot { get { return m_Pivot; } }

        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        // The sprite is not packed into an atlas, so its texture rectangle is its rect.
        public Vector2 textureRectOffset { get { return Vector2.zero; } }

        public Rect textureRect { get { return m_Rect; } }

        // In local units, centred on where the pivot puts the rect's centre.
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit);
                Vector2 center = new Vector2((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit);
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }

        private void Init(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            m_Texture = texture;
            m_Rect = rect;
            m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            m_PixelsPerUnit = pixelsPerUnit;
        }
    }
}
