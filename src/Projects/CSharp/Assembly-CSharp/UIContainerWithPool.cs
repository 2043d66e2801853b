
/// <summary>
/// Container base that takes its element views from a UIPool instead of creating and destroying
/// them. Init must run before any element is added or removed, since the pool is built there from
/// elementTemplate, elementsRoot, initialPoolSize and poolContainer. The origin given to
/// GetInstance does not affect which pooled view is returned.
/// </summary>
public abstract class UIContainerWithPool<T, TOrigin> : UIContainer<T, TOrigin>
    where T : UIObject<TOrigin>, IPoolableObject
{
    public int initialPoolSize;
    public UnityEngine.GameObject poolContainer;

    private UIPool<T> _elementsPool;

    protected UIContainerWithPool()
    {
    }

    public void Init()
    {
        _elementsPool = new UIPool<T>(elementTemplate, elementsRoot, initialPoolSize, poolContainer);
    }

    protected override T GetInstance(TOrigin origin)
    {
        return _elementsPool.Get(true);
    }

    protected override void DestroyInstance(T uiObject)
    {
        _elementsPool.Destroy(uiObject);
    }

    protected override void DestroyAllInstances()
    {
        _elementsPool.DestroyAll();
    }
}
