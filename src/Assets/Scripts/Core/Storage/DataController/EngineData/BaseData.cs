/// <summary>
/// Base of the save blocks, whose Update and Apply do nothing unless overridden.
/// </summary>
public abstract class BaseData
{
    public virtual void Update(){}

    public virtual void Apply(){}
}
