/*
 * Saves the buildings that have left their default state, with state, current skin and purchased
 * skins, and restores them on load. Update walks the location's buildings and rebuilds the list;
 * Apply looks each saved name up again, marks its saved skins purchased, then sets the initial
 * state and skin.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;

[Serializable]
public class BuildingData : BaseData
{
    [Serializable]
    public class SBuilding
    {
        public string Name;
        public string CurrentSkin;
        public Building.State State;
        public List<string> Skins;
    }

    public List<SBuilding> buildings = new List<SBuilding>();

    public override void Update()
    {
        base.Update();
        var initBuildings = GameController.Instance.Locations.GetBuildings();
        // With no buildings yet, this returns before Clear, so the previously saved list survives.
        if (initBuildings == null) return;
        if (initBuildings.Count == 0) return;

        buildings.Clear();
        foreach(var obj in initBuildings)
        {
            var building = obj.Value;
            // Buildings still in their default state are left out, so Apply never touches them and
            // they keep their defaults.
            if (building.IsDefaultState()) continue;

            var mb = new SBuilding();
            mb.Name = building.buildingName;
            mb.State = building.CurrentState;
            mb.CurrentSkin = building.CurrentSkin;

            mb.Skins = new List<string>();
            foreach (var skin in building.SkinOptions)
            {
                var option = skin.Value;
                if (option.Purchased)
                {
                    mb.Skins.Add(option.Name);
                }
            }

            buildings.Add(mb);
        }
    }

    public override void Apply()
    {
        foreach (var building in buildings)
        {
            // Saved names that no longer exist in the locations are skipped.
            if (!GameController.Instance.Locations.GetBuildings().ContainsKey(building.Name)) continue;

            var foundBuilding = GameController.Instance.Locations.GetBuildingByName(building.Name);
            foreach (var skinKey in building.Skins)
            {
                if (string.IsNullOrEmpty(skinKey))
                    continue;
                // Empty keys and keys missing from the building's skin options are passed over, so
                // such a skin is not restored.
                if (foundBuilding.SkinOptions.ContainsKey(skinKey))
                {
                    if (ResourceManager.GetGeneralSettings().DebugMode)
                        UnityEngine.Debug.LogWarning("smth went wrong");
                    foundBuilding.SkinOptions[skinKey].Purchased = true;
                }
            }

            foundBuilding.SetInitialState(building.State);
            foundBuilding.SetInitialSkin(building.CurrentSkin);
        }
    }
}
