/*
 * Gives each component type T one shared instance. Instance falls back to the first T found in the
 * scene, and the first Awake claims the slot; a later T destroys its whole GameObject. OnDestroy
 * frees the slot. HasInstance only checks the stored field, so it stays false until Instance is
 * read or an Awake has run. CreateInstance returns any existing instance or builds one from a
 * prefab or an empty GameObject.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    public static T CreateInstance()
    {
        return CreateInstance(false);
    }

    public static T CreateInstance(bool dontDestroyOnLoad)
    {
        return CreateInstance(dontDestroyOnLoad, null);
    }

    public static T CreateInstance(bool dontDestroyOnLoad, GameObject prefab)
    {
        if (HasInstance)
        {
            return _instance;
        }
        var go = prefab != null ? Instantiate(prefab) : new GameObject(typeof(T).Name);
        var instance = go.GetComponent<T>();
        if (instance == null)
        {
            instance = go.AddComponent<T>();
        }
        if (dontDestroyOnLoad)
        {
            DontDestroyOnLoad(go);
        }
        return instance;
    }

    /// <summary>
    /// A subclass overriding Awake must call base, or the slot is never set and Init never runs.
    /// </summary>
    protected virtual void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = (T)this;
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
