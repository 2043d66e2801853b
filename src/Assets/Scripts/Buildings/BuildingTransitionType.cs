/// <summary>
/// Four building transition kinds; None is the zero, unset value.
/// </summary>
public enum BuildingTransitionType
{
    None,
    Progress,
    FreeCustomization,
    MakeCustomizable
}
