// Stand-in for UnityEngine.AnimationClip (Unity engine, not served by any registry): curves on named properties
// of a GameObject's tree; the clip lasts until its last key, and SampleAnimation sets the Transform values the
// curves give at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        private readonly List<Binding> m_Bindings = new List<Binding>();
        private float m_FrameRate = 60f;
        private bool m_Legacy;

        private sealed class Binding
        {
            public string Path;
            public Type Type;
            public string Property;
            public AnimationCurve Curve;
        }

        public AnimationClip()
        {
        }

        // In seconds, up to the last key of any curve.
        public float length
        {
            get
            {
                float end = 0f;
                foreach (Binding binding in m_Bindings)
                {
                    Keyframe[] keys = binding.Curve.keys;
                    if (keys.Length > 0)
                        end = Mathf.Max(end, keys[keys.Length - 1].time);
                }
                return end;
            }
        }

        public float frameRate
        {
            get { return m_FrameRate; }
            set { m_FrameRate = value; }
        }

        public bool legacy
        {
            get { return m_Legacy; }
            set { m_Legacy = value; }
        }

        // A null curve removes the property's curve.
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Bindings.RemoveAll(b => b.Path == relativePath && b.Type == type && b.Property == propertyName);
            if (curve != null)
                m_Bindings.Add(new Binding { Path = relativePath ?? string.Empty, Type = type, Property = propertyName, Curve = curve });
        }

        // Transform curves ("localPosition.x" or "m_LocalPosition.x", likewise localScale and localEulerAngles) are
        // applied to the object at relativePath under go; other properties have nothing to drive here.
        public void SampleAnimation(GameObject go, float time)
        {
            if ((object)go == null)
                throw new ArgumentNullException("go");
            foreach (Binding binding in m_Bindings)
            {
                if (binding.Type != typeof(Transform))
                    continue;
                Transform target = binding.Path.Length == 0 ? go.transform : go.transform.Find(binding.Path);
                if ((object)target == null)
                    continue;
                string property = binding.Property.StartsWith("m_") ? binding.Property.Substring(2) : binding.Property;
                int dot = property.LastIndexOf('.');
                if (dot < 0)
                    continue;
                string vector = property.Substring(0, dot).ToLowerInvariant();
                char axis = property[dot + 1];
                float value = binding.Curve.Evaluate(time);
                if (vector == "localposition")
                    target.localPosition = WithAxis(target.localPosition, axis, value);
                else if (vector == "localscale")
                    target.localScale = WithAxis(target.localScale, axis, value);
                else if (vector == "localeulerangles" || vector == "localeuleranglesraw")
                    target.localEulerAngles = WithAxis(target.localEulerAngles, axis, value);
            }
        }

        private static Vector3 WithAxis(Vector3 v, char axis, float value)
        {
            if (axis == 'x') v.x = value;
            else if (axis == 'y') v.y = value;
            else if (axis == 'z') v.z = value;
            return v;
        }
    }
}
