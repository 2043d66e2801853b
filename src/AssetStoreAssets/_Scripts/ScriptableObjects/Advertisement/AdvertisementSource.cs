/// <summary>
/// A single-value enum naming the ad source, Supersonic.
/// </summary>
public enum AdvertisementSource
{
    Supersonic
}
