/// <summary>
/// Kinds of movement; the enum's only member is StartEnd.
/// </summary>
public enum MovementType
{
    StartEnd
}
