/// <summary>
/// Whether the saves are resolved, or the case in which they are being resolved.
/// </summary>
public enum ResolveStatus
{
    Resolved,
    ResolvingSaves,
    ResolvingSavesOnMismatch,
    ResolvingSavesOnInternetBecameAvailable
}
