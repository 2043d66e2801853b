/// <summary>
/// Hooks that UIPool calls: InitPool once when it creates an item, and Reset when an item is
/// returned.
/// </summary>
public interface IPoolableObject
{
    void Reset();

    void InitPool();
}
