// Stand-in for UnityEngine's Texture and Texture2D (Unity engine, not served by any registry): a pixel grid
// kept in memory (SetPixel/GetPixel wrap or clamp like the engine); Apply has nothing to upload to.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        DXT1 = 10
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
        private FilterMode m_FilterMode = FilterMode.Bilinear;
        private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;

        protected Texture()
        {
        }

        public virtual int width { get { return m_Width; } }

        public virtual int height { get { return m_Height; } }

        public FilterMode filterMode
        {
            get { return m_FilterMode; }
            set { m_FilterMode = value; }
        }

        public TextureWrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }
    }

    public sealed class Texture2D : Texture
    {
        private TextureFormat m_Format;
        private Color[] m_Pixels;

        // A blank 2 by 2 texture (also what Resources.Load gives for missing art).
        internal Texture2D() : this(2, 2, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("Texture dimensions must be positive: " + width + "x" + height);
            Reinitialize(width, height, textureFormat);
        }

        public TextureFormat format { get { return m_Format; } }

        public void SetPixel(int x, int y, Color color)
        {
            m_Pixels[Index(x, y)] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return m_Pixels[Index(x, y)];
        }

        // The pixels live only in memory and nothing draws, so there is nothing to upload.
        public void Apply()
        {
        }

        internal void Reinitialize(int width, int height, TextureFormat textureFormat)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
            m_Pixels = new Color[width * height];
        }

        // Row 0 is the bottom row, as in the engine.
        internal Color[] Pixels { get { return m_Pixels; } }

        private int Index(int x, int y)
        {
            return Wrap(y, m_Height) * m_Width + Wrap(x, m_Width);
        }

        private int Wrap(int value, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp)
                return value < 0 ? 0 : (value >= size ? size - 1 : value);
            int m = value % size;
            return m < 0 ? m + size : m;
        }
    }
}
