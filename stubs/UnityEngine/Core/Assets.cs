// Stand-in for Unity's assets as plain files (Unity engine, not served by any registry), shared by Resources
// and AssetBundle: a prefab is a JSON file {name, active, components: [{type, fields}], children: [...]}, read
// into a GameObject tree that is in no scene (an asset: no Awake, no Update until it is instantiated); a
// ScriptableObject is a JSON file filled like JsonUtility (its class named by "m_Script" where the caller asks
// for a base type); text files are TextAssets. A field that holds an engine object takes a path inside the
// prefab ("." the root, "Panel/Close") and gets that object or its component of the field's type; any other
// name is another asset, found by the file's owner (the same bundle, then Resources).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.StandIn
{
    internal static class Assets
    {
        internal static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".yml" };
        private static readonly Dictionary<string, Type> s_ComponentTypes = new Dictionary<string, Type>();

        // Whether a file with this extension can give an asset of the type (a component is found on its GameObject).
        internal static bool Accepts(Type type, string ext)
        {
            if (type == typeof(GameObject))
                return ext == ".prefab";
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return ext == ".json" || ext == ".asset";
            if (type == typeof(Object))
                return ext == ".prefab" || Array.IndexOf(TextExtensions, ext) >= 0;
            return typeof(TextAsset).IsAssignableFrom(type) && Array.IndexOf(TextExtensions, ext) >= 0;
        }

        // Art and other engine assets that are not written: a blank placeholder with that name.
        internal static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract || type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type) || type == typeof(GameObject)
                || typeof(ScriptableObject).IsAssignableFrom(type))
                return null;
            Object placeholder = (Object)Cloner.CreateInstance(type);
            placeholder.name = name;
            return placeholder;
        }

        // The asset that a file (accepted for the type) gives; findAsset finds the other assets it names.
        internal static Object Read(string name, string ext, byte[] data, Type type, Func<string, Type, Object> findAsset)
        {
            if (ext == ".prefab")
                return ReadPrefab(System.Text.Encoding.UTF8.GetString(data), name, findAsset);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return ReadScriptableObject(System.Text.Encoding.UTF8.GetString(data), type, name, findAsset);
            return new TextAsset(data, name);
        }

        private static ScriptableObject ReadScriptableObject(string json, Type type, string name, Func<string, Type, Object> findAsset)
        {
            string script = (string)JObject.Parse(json)["m_Script"];
            Type concrete = script == null ? type : FindType(script, typeof(ScriptableObject));
            if (concrete == null || !type.IsAssignableFrom(concrete) || concrete.IsAbstract)
                return null;
            ScriptableObject so = ScriptableObject.CreateUninitialized(concrete);
            so.name = name;
            WithResolver(findAsset, () => JsonUtility.FromJsonOverwrite(json, so));
            ScriptableObject.Initialize(so);
            return so;
        }

        private static void WithResolver(Func<string, Type, Object> resolve, Action read)
        {
            Func<string, Type, Object> outer = ObjectReferenceConverter.s_Resolve;
            ObjectReferenceConverter.s_Resolve = resolve;
            try
            {
                read();
            }
            finally
            {
                ObjectReferenceConverter.s_Resolve = outer;
            }
        }

        internal static GameObject ReadPrefab(string json, string name, Func<string, Type, Object> findAsset)
        {
            List<KeyValuePair<Component, JObject>> fields = new List<KeyValuePair<Component, JObject>>();
            GameObject root = BuildTree(JObject.Parse(json), null, fields);
            root.name = name;
            Func<string, Type, Object> resolve = (path, type) => FindInPrefab(root, path, type) ?? findAsset(path, type);
            JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new UnityContractResolver() });
            serializer.Converters.Add(new ObjectReferenceConverter());
            WithResolver(resolve, () =>
            {
                foreach (KeyValuePair<Component, JObject> pair in fields)
                    Fill(pair.Key, pair.Value, serializer);
            });
            return root;
        }

        private static GameObject BuildTree(JObject node, Transform parent, List<KeyValuePair<Component, JObject>> fields)
        {
            GameObject go = new GameObject((string)node["name"] ?? "GameObject", true);
            go.m_ActiveSelf = node["active"] == null || (bool)node["active"];
            JArray components = node["components"] as JArray ?? new JArray();
            bool rect = false;
            foreach (JToken c in components)
                rect |= (string)c["type"] == "RectTransform";
            go.AttachTransform(rect ? new RectTransform() : new Transform());
            if ((object)parent != null)
            {
                go.m_Transform.m_Parent = parent;
                parent.m_Children.Add(go.m_Transform);
            }
            foreach (JToken c in components)
            {
                string typeName = (string)c["type"];
                Type type = FindType(typeName, typeof(Component));
                Component component;
                if (type == null)
                {
                    Debug.LogWarning("The referenced script (" + typeName + ") on this Behaviour is missing!");
                    continue;
                }
                if (typeof(Transform).IsAssignableFrom(type))
                    component = go.m_Transform;
                else
                {
                    component = (Component)Cloner.CreateInstance(type);
                    if (!SerializedFields.IsEngineType(type))
                        SerializedFields.FillDefaults(component);
                    component.m_GameObject = go;
                    go.m_Components.Add(component);
                }
                if (c["fields"] is JObject values)
                    fields.Add(new KeyValuePair<Component, JObject>(component, values));
            }
            if (node["children"] is JArray children)
                foreach (JToken child in children)
                    BuildTree((JObject)child, go.m_Transform, fields);
            return go;
        }

        // A component's fields as JsonUtility fills them; the engine's own components take their public properties too.
        private static void Fill(Component component, JObject values, JsonSerializer serializer)
        {
            Type type = component.GetType();
            JObject rest = new JObject();
            foreach (JProperty p in values.Properties())
            {
                PropertyInfo property = SerializedFields.IsEngineType(type) ? type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance) : null;
                if (property != null && property.CanWrite)
                    property.SetValue(component, p.Value.ToObject(property.PropertyType, serializer));
                else
                    rest.Add(p.Name, p.Value);
            }
            if (rest.Count > 0)
                JsonUtility.FromJsonOverwrite(rest.ToString(), component);
        }

        private static Object FindInPrefab(GameObject root, string path, Type type)
        {
            Transform t = path == "." ? root.m_Transform : root.m_Transform.Find(path);
            if ((object)t == null)
                return null;
            if (type == typeof(GameObject) || type == typeof(Object))
                return t.m_GameObject;
            return typeof(Component).IsAssignableFrom(type) || type.IsInterface ? t.m_GameObject.GetComponent(type) : null;
        }

        // A class as a scene or asset names its script: by full name, else by its plain name.
        internal static Type FindType(string name, Type baseType)
        {
            lock (s_ComponentTypes)
            {
                Type found;
                string key = baseType.Name + "|" + name;
                if (s_ComponentTypes.TryGetValue(key, out found))
                    return found;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                        if (t != null && baseType.IsAssignableFrom(t) && (t.FullName == name || (found == null && t.Name == name)))
                            found = t;
                }
                if (found != null)
                    s_ComponentTypes[key] = found;
                return found;
            }
        }
    }
}
