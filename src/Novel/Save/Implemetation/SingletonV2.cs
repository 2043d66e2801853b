/*
 * Lazily creates one component of type T on a new GameObject named after T. A new one is created
 * whenever the cached reference compares as null, which includes after Unity destroys it.
 */
using UnityEngine;

public class SimpleMonoSingleton <T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            var go = new GameObject(typeof (T).Name);
            var c    = go.AddComponent(typeof (T)) as T;
            _instance = c;
            return c;
        }
    }
}
