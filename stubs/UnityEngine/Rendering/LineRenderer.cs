// Stand-in for UnityEngine.LineRenderer (Unity engine, not served by any registry): holds the line's points
// and end colours; nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];
        private Color m_StartColor = Color.white;
        private Color m_EndColor = Color.white;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        // Sets the first positionCount points (fewer when the array is shorter).
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null)
                throw new ArgumentNullException("positions");
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public Color endColor
        {
            get { return m_EndColor; }
            set { m_EndColor = value; }
        }
    }
}
