// Stand-in for UnityEngine.UnityException (Unity engine, not served by any registry): the engine's exception type.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() { }

        public UnityException(string message) : base(message) { }

        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
}
