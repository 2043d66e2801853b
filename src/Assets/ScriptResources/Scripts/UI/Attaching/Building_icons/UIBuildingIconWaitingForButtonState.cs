/*
 * Icon for a building waiting for a button press; it only supplies its type.
 */
using UnityEngine;

public class UIBuildingIconWaitingForButtonState : UIBuildingIconBase
{
    public override BuildingIconType GetIconType()
    {
        return BuildingIconType.WaitingForButton;
    }
}
