/*
 * Hands out copies of the field's prefabs by name: FieldAssistant asks it for slots, borders,
 * blocks, walls and the rest while it builds a level. Prefabs come from the cItems list set on
 * the component, or else from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class ContentAssistant : MonoBehaviour
    {
        public static ContentAssistant main;

        public List<GameObject> cItems = new List<GameObject>();

        void Awake()
        {
            main = this;
        }

        GameObject FindPrefab(string key)
        {
            foreach (GameObject item in cItems)
            {
                if (item != null && item.name == key)
                    return item;
            }
            return Resources.Load<GameObject>(key);
        }

        public GameObject GetItem(string key)
        {
            return GetItem(key, Vector3.zero, Quaternion.identity);
        }

        public GameObject GetItem(string key, Vector3 position)
        {
            return GetItem(key, position, Quaternion.identity);
        }

        public GameObject GetItem(string key, Vector3 position, Quaternion rotation)
        {
            GameObject prefab = FindPrefab(key);
            if (prefab == null)
            {
                Debug.LogError("ContentAssistant: no prefab named " + key);
                return null;
            }
            GameObject item = Instantiate(prefab, position, rotation);
            item.name = key;
            return item;
        }

        public T GetItem<T>(string key) where T : Component
        {
            GameObject item = GetItem(key);
            return item != null ? item.GetComponent<T>() : null;
        }
    }
}
