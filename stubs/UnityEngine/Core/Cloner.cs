// Stand-in for Unity's Instantiate (Unity engine, not served by any registry): clones a GameObject tree with
// all its components, copying fields by reflection and pointing references inside the tree at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject;
            if ((object)sourceGo == null && original is Component component)
                sourceGo = component.m_GameObject;
            if ((object)sourceGo == null)
                return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(sourceGo, map);
            root.name = sourceGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map, 0);

            Transform t = root.m_Transform;
            Transform source = sourceGo.m_Transform;
            if ((object)parent != null && parent.m_Destroyed)
                parent = null;
            if ((object)parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            else
                SceneManager.AddRoot(root, null);
            if (setPose)
            {
                t.rotation = rotation;
                t.position = position;
            }
            else if ((object)parent == null || worldSpace)
            {
                Vector3 scale = source.lossyScale;
                t.rotation = source.rotation;
                if ((object)parent != null)
                {
                    Vector3 ps = parent.lossyScale;
                    t.localScale = new Vector3(ps.x == 0f ? scale.x : scale.x / ps.x, ps.y == 0f ? scale.y : scale.y / ps.y, ps.z == 0f ? scale.z : scale.z / ps.z);
                }
                t.position = source.position;
            }
            Engine.RefreshActive(root, (object)parent == null || parent.m_GameObject.m_ActiveInHierarchy);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            go.hideFlags = source.hideFlags;
            map[source] = go;
            foreach (Component c in source.m_Components)
            {
                if (c.m_Destroyed)
                    continue;
                Component copy;
                if (c is Transform)
                {
                    Transform nt = c is RectTransform ? new RectTransform() : new Transform();
                    go.AttachTransform(nt);
                    copy = nt;
                }
                else
                {
                    copy = (Component)CreateInstance(c.GetType());
                    copy.m_GameObject = go;
                    go.m_Components.Add(copy);
                }
                Engine.Register(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                if (child.m_Destroyed)
                    continue;
                GameObject childCopy = CloneTree(child.m_GameObject, map);
                childCopy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)CreateInstance(original.GetType());
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            map[original] = copy;
            CopyFields(original, copy, map, 0);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so)
                ScriptableObject.Initialize(so);
            return copy;
        }

        internal static object CreateInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                object obj = RuntimeHelpers.GetUninitializedObject(type);
                if (obj is Object o)
                    o.NewInstanceId();
                return obj;
            }
        }

        private static bool IsBookkeeping(FieldInfo f)
        {
            Type d = f.DeclaringType;
            return d == typeof(Object) || d == typeof(Component) || d == typeof(MonoBehaviour) || d == typeof(ScriptableObject)
                || (d == typeof(Transform) && (f.Name == "m_Parent" || f.Name == "m_Children"));
        }

        private static bool IsDelegateLike(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return typeof(Delegate).IsAssignableFrom(t.GetElementType());
            if (t.IsGenericType)
                foreach (Type a in t.GetGenericArguments())
                    if (typeof(Delegate).IsAssignableFrom(a))
                        return true;
            return false;
        }

        // Copies what Unity would carry over: every field of the engine's own types (they stand for native
        // state), and the serialized fields of the game's types.
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = SerializedFields.IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsStatic || f.IsLiteral || IsBookkeeping(f))
                        continue;
                    if (engine ? IsDelegateLike(f.FieldType) : !SerializedFields.IsSerializedField(f))
                        continue;
                    f.SetValue(target, DeepCopy(f.GetValue(source), map, depth));
                }
            }
        }

        private static object DeepCopy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object obj)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
                return value;
            if (value is Delegate)
                return null;
            if (depth > 10)
                return value;
            if (value is Array array)
            {
                if (array.Rank != 1)
                    return array.Clone();
                Type element = t.GetElementType();
                Array copy = Array.CreateInstance(element, IsDelegateLike(element) ? 0 : array.Length);
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(DeepCopy(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                if (!IsDelegateLike(t))
                    foreach (object item in (IList)value)
                        list.Add(DeepCopy(item, map, depth + 1));
                return list;
            }
            bool engine = SerializedFields.IsEngineType(t);
            if (t.IsValueType)
            {
                if (engine || (t.Namespace != null && t.Namespace.StartsWith("System")))
                    return value;
                CopyFields(value, value, map, depth + 1);
                return value;
            }
            if (engine || t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = CreateInstance(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            // A reference of any other type, such as a Dictionary or a class without
            // [Serializable], is handed over as it is, so the source and the clone share one
            // object; Unity does not serialize such values, so its instantiated copies do not
            // share them.
            return value;
        }
    }
}
