/*
 * Base for building icons pinned to the map: AttachToBuilding stores the building and its attach
 * point, and icon clicks go to that building.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UIBuildingIconBase : UIMapAttachedElement
{
    protected Building _parent;

    public abstract BuildingIconType GetIconType();

    public void AttachToBuilding(Building building)
    {
        _parent = building;
        SetTarget(building.Object.iconAttachPoint);
    }

    public void OnIconClick()
    {
        _parent.OnBuildingClick();
    }
}
