/*
 * Keeps at most one status icon per building, keyed by buildingName, and creates icons under
 * iconsRoot from one prefab per icon type. Adding an icon of the type already shown does nothing,
 * while a different type replaces the old icon. A single shared arrow icon marks the building to
 * press and is moved between buildings rather than created for each one. Awake must run before any
 * icon is added, because it builds the type-to-prefab map.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBuildingIconsContainer : MonoBehaviour
{
    public UIBuildingIconBuildingState buildingStatePrefab;
    public UIBuildingIconWaitingForButtonState waitingForButtonStatePrefab;
    public Transform iconsRoot;
    public UIBuildingArrowIcon buildingArrowIcon;

    /// <summary>
    /// Buildings with the same buildingName share one entry, so names must be unique per building.
    /// </summary>
    private Dictionary<string, UIBuildingIconBase> _icons = new Dictionary<string, UIBuildingIconBase>();
    private Dictionary<BuildingIconType, UIBuildingIconBase> _prefabs;

    private void Awake()
    {
        // Only these two types have prefabs; any other type makes the dictionary lookup in
        // CreateBuildingIcon throw KeyNotFoundException.
        _prefabs = new Dictionary<BuildingIconType, UIBuildingIconBase>()
        {
            {BuildingIconType.BuildingState, buildingStatePrefab},
            {BuildingIconType.WaitingForButton, waitingForButtonStatePrefab}
        };
    }

    public void AddBuildingIcon(Building building, BuildingIconType type)
    {
        string buildingName = building.buildingName;
        if (_icons.ContainsKey(buildingName))
        {
            // If there is an icon but with the other state
            UIBuildingIconBase oldIcon = _icons[buildingName];
            if (type != oldIcon.GetIconType())
            {
                // The new icon is created and attached before the old one is destroyed, so the
                // building is never left without an icon.
                UIBuildingIconBase newIcon = CreateBuildingIcon(type);
                newIcon.AttachToBuilding(building);
                _icons[buildingName] = newIcon;
                DestoryBuildingIcon(oldIcon);
            }
        }
        else
        {
            UIBuildingIconBase newIcon = CreateBuildingIcon(type);
            newIcon.AttachToBuilding(building);
            _icons.Add(buildingName, newIcon);
        }
    }

    public void RemoveBuildingIcon(Building building)
    {
        string buildingName = building.buildingName;
        if (_icons.ContainsKey(buildingName))
        {
            UIBuildingIconBase icon = _icons[buildingName];
            _icons.Remove(buildingName);
            DestoryBuildingIcon(icon);
        }
    }

    public void ShowPressArrow(BuildingInteract buildingInteract)
    {
        buildingArrowIcon.AttachToBuildingInteract(buildingInteract);
    }

    public void HidePressArrow(BuildingInteract buildingInteract)
    {
        // The argument is not used; the one shared arrow is detached whichever building is passed.
        buildingArrowIcon.DetachIcon();
    }

    private UIBuildingIconBase CreateBuildingIcon(BuildingIconType type)
    {
        UIBuildingIconBase icon = Instantiate(_prefabs[type].gameObject).GetComponent<UIBuildingIconBase>();
        // Passing false keeps the prefab's local layout instead of preserving its world position.
        icon.transform.SetParent(iconsRoot, false);
        MakeDirtyIconsRoot();
        // Cast with as, so the value is null if the container has no RectTransform.
        icon.parentRectTransform = this.transform as RectTransform;
        return icon;
    }

    private void DestoryBuildingIcon(UIBuildingIconBase icon)
    {
        Destroy(icon.gameObject);
    }

    /// <summary>
    /// Switching the root off and on re-runs OnDisable and OnEnable on it and its children after a
    /// new icon is parented.
    /// </summary>
    private void MakeDirtyIconsRoot()
    {
        iconsRoot.gameObject.SetActive(false);
        iconsRoot.gameObject.SetActive(true);
    }
}
