/// <summary>
/// A settings object with a readable and writable float weight.
/// </summary>
public interface IWeightObject
{
    float Weight { get; set; }
}
