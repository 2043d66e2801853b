using UnityEngine;

// A settings asset read from Resources under its type name, or created empty where none ships.
public class AutoCreatedScriptableObject<T> : ScriptableObject where T : AutoCreatedScriptableObject<T>
{
    private static T _asset;

    public static T Asset
    {
        get
        {
            if (_asset == null)
            {
                _asset = Resources.Load<T>(typeof(T).Name);
                if (_asset == null)
                {
                    _asset = CreateInstance<T>();
                }
            }
            return _asset;
        }
    }
}
