using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: Instance finds the one component in the scene or creates it,
/// Init is the hook a singleton overrides, called when the component wakes.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    CreateInstance(false);
                }
            }
            return _instance;
        }
    }

    public static T CreateInstance(bool dontDestroyOnLoad = false)
    {
        var singleton = new GameObject(typeof(T).Name);
        if (dontDestroyOnLoad)
        {
            DontDestroyOnLoad(singleton);
        }
        _instance = singleton.AddComponent<T>();
        return _instance;
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
        Init();
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
