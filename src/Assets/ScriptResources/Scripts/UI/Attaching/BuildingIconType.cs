/// <summary>
/// Two icon kinds; BuildingState is the zero value, used when unset.
/// </summary>
public enum BuildingIconType
{
    BuildingState,
    WaitingForButton
}
