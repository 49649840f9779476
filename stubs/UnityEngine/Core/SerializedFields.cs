// Stand-in for Unity's serialization rules (Unity engine, not served by any registry): which fields Unity
// would serialize (public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type).
// Used by Instantiate (copying components) and JsonUtility.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Cache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == s_EngineAssembly;
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                return false;
            return IsSerializableType(f.FieldType, false);
        }

        internal static bool IsSerializableType(Type t, bool inCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer)
                return false;
            if (t.IsArray)
                return !inCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return !inCollection && IsSerializableType(t.GetGenericArguments()[0], true);
            if (t.IsInterface || t.IsAbstract || t.ContainsGenericParameters)
                return false;
            if (IsEngineType(t))
                return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // As Unity's serializer does for a new component or ScriptableObject: a serialized string, array, list
        // or [Serializable] class field left null gets an empty value (a class nested in itself stops at depth 7).
        internal static void FillDefaults(object obj, int depth = 0)
        {
            if (obj == null || depth > 7)
                return;
            foreach (FieldInfo f in Get(obj.GetType()))
            {
                if (f.GetValue(obj) != null)
                    continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string))
                    value = "";
                else if (t.IsArray)
                    value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    value = Activator.CreateInstance(t);
                else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    value = Activator.CreateInstance(t, true);
                    FillDefaults(value, depth + 1);
                }
                if (value != null)
                    f.SetValue(obj, value);
            }
        }

        // Serialized fields of a type, base class fields first; the engine's own base classes hold none.
        internal static FieldInfo[] Get(Type type)
        {
            lock (s_Cache)
            {
                FieldInfo[] fields;
                if (s_Cache.TryGetValue(type, out fields))
                    return fields;
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    chain.Insert(0, t);
                List<FieldInfo> list = new List<FieldInfo>();
                HashSet<string> names = new HashSet<string>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(flags))
                        if (IsSerializedField(f) && names.Add(f.Name))
                            list.Add(f);
                fields = list.ToArray();
                s_Cache[type] = fields;
                return fields;
            }
        }
    }
}
