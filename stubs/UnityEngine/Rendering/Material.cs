// Stand-in for UnityEngine.Material (Unity engine, not served by any registry): a named set of shader
// property values (floats, colours, textures and their offset and scale); no shader runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        /// <summary>
        /// Unity finds the main colour and texture through the shader's MainColor and MainTexture
        /// attributes and falls back on these names; with no shader here, color and mainTexture
        /// always use these two names.
        /// </summary>
        private const string ColorProperty = "_Color";
        private const string MainTextureProperty = "_MainTex";

        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

        // A blank material (also what Resources.Load gives for missing art): white, with no texture.
        internal Material()
        {
            m_Colors[ColorProperty] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, float> pair in source.m_Floats) m_Floats[pair.Key] = pair.Value;
            foreach (KeyValuePair<string, Color> pair in source.m_Colors) m_Colors[pair.Key] = pair.Value;
            foreach (KeyValuePair<string, Texture> pair in source.m_Textures) m_Textures[pair.Key] = pair.Value;
            foreach (KeyValuePair<string, Vector2> pair in source.m_Offsets) m_Offsets[pair.Key] = pair.Value;
            foreach (KeyValuePair<string, Vector2> pair in source.m_Scales) m_Scales[pair.Key] = pair.Value;
        }

        public Color color
        {
            get { return GetColor(ColorProperty); }
            set { SetColor(ColorProperty, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(MainTextureProperty); }
            set { SetTexture(MainTextureProperty, value); }
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }

        public Color GetColor(string name)
        {
            Color value;
            return m_Colors.TryGetValue(name, out value) ? value : Color.clear;
        }

        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }

        public Texture GetTexture(string name)
        {
            Texture value;
            return m_Textures.TryGetValue(name, out value) ? value : null;
        }

        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            return m_Offsets.TryGetValue(name, out value) ? value : Vector2.zero;
        }

        public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }

        public Vector2 GetTextureScale(string name)
        {
            Vector2 value;
            return m_Scales.TryGetValue(name, out value) ? value : Vector2.one;
        }
    }
}
