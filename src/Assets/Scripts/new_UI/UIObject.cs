using UnityEngine;

/// <summary>
/// Базовый класс для элемента с типовой модчелью
/// </summary>
/// <typeparam name="T"></typeparam>
public class UIObject<T> : MonoBehaviour, IPoolableObject
{
    private T _origin;

    /// <summary>
    /// Setting Origin always calls OnOriginSet, even with the same value. Reset clears the value
    /// without calling it.
    /// </summary>
    public T Origin
    {
        get { return _origin; }
        set
        {
            _origin = value;
            OnOriginSet();
        }
    }

    public virtual void Reset()
    {
        _origin = default(T);
    }

    protected virtual void OnOriginSet()
    {
    }

    protected virtual void OnEnable()
    {
    }

    public void InitPool()
    {
        
    }
}
