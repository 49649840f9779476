using UnityEngine;

/// <summary>
/// Simple measely MonoBehaviour singleton
/// can be initialized if instance field accessed
/// will be destroyed on level change
/// </summary>
public class SimpleMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance != null) return _instance;
            // Create new instance if one doesn't already exist.
            var singleton = new GameObject(typeof (T).Name);
            // Add the component script.
            T component = singleton.AddComponent<T>();
            // Set the instance.
            _instance = component;
            return component;
        }
    }
}
