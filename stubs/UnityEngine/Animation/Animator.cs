// Stand-in for UnityEngine's Animator, AnimatorStateInfo and AnimatorControllerParameter (Unity engine, not
// served by any registry): controller assets are not loaded, so an animator holds the parameters set on it
// and the state that Play names; its states have no clips, so each has zero length and counts as finished.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        private string m_Name = string.Empty;
        private AnimatorControllerParameterType m_Type;

        public string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public AnimatorControllerParameterType type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
    }

    public struct AnimatorStateInfo
    {
        private int m_FullPath;
        private int m_Name;
        private float m_Length;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float length)
        {
            m_FullPath = fullPathHash;
            m_Name = shortNameHash;
            m_Length = length;
        }

        public int fullPathHash { get { return m_FullPath; } }

        public int shortNameHash { get { return m_Name; } }

        public float length { get { return m_Length; } }

        // True for the state's own name or its full path ("Base Layer.Name").
        public bool IsName(string name)
        {
            if (m_FullPath == 0)
                return false;
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name || Animator.StringToHash(Animator.BaseLayer + name) == m_FullPath;
        }
    }

    public class Animator : Behaviour
    {
        internal const string BaseLayer = "Base Layer.";

        private sealed class Parameter
        {
            public AnimatorControllerParameterType Type;
            public float Value;
        }

        private readonly Dictionary<string, Parameter> m_Parameters = new Dictionary<string, Parameter>();
        private readonly List<string> m_ParameterOrder = new List<string>();
        private int m_StateFullPathHash;
        private int m_StateShortNameHash;

        // The parameters set on this animator so far, in the order they were first set.
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                AnimatorControllerParameter[] result = new AnimatorControllerParameter[m_ParameterOrder.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    string name = m_ParameterOrder[i];
                    result[i] = new AnimatorControllerParameter { name = name, type = m_Parameters[name].Type };
                }
                return result;
            }
        }

        // The engine's hash of a state or parameter name: CRC-32 of its UTF-8 bytes.
        public static int StringToHash(string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name ?? string.Empty);
            return unchecked((int)ImageConversion.Crc32(bytes, 0, bytes.Length));
        }

        public void SetFloat(string name, float value) { Set(name, AnimatorControllerParameterType.Float, value); }

        public void SetInteger(string name, int value) { Set(name, AnimatorControllerParameterType.Int, value); }

        public void SetBool(string name, bool value) { Set(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f); }

        // With no controller transitions to use it up, a trigger stays set.
        public void SetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, 1f); }

        // stateNameHash 0 keeps the current state; the state has no clip, so normalizedTime has nothing to move.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (stateNameHash == 0)
                return;
            m_StateFullPathHash = stateNameHash;
            m_StateShortNameHash = stateNameHash;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_StateFullPathHash, m_StateShortNameHash, 0f);
        }

        private void Set(string name, AnimatorControllerParameterType type, float value)
        {
            Parameter parameter;
            if (!m_Parameters.TryGetValue(name, out parameter))
            {
                parameter = new Parameter { Type = type };
                m_Parameters[name] = parameter;
                m_ParameterOrder.Add(name);
            }
            parameter.Value = value;
        }
    }
}
