/*
 * Runs the placement of business buildings on the farm's build zones. Init gathers the zones under
 * the BuildingZones object, builds the business items from the settings asset and restores built
 * ones as scene objects. StartBuild or StartMove enters build mode and tints the zones;
 * UIBuildPanel then moves the selected building onto clicked zones. ConfirmBuild, Cancel or Remove
 * ends build mode and resets the panel buttons and zone colors. businessBuilding carries the
 * building being placed between these calls.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;

namespace Business
{
    public class BuildManager
    {
        public bool available;

        /// <summary>
        /// Filled by Init; searched by id in FindBuildZoneByID and tinted during build mode.
        /// </summary>
        public List<BuildZone> zones;

        public List<BusinessItem> items;

        /// <summary>
        /// Set true by StartBuild and false by Cancel, ConfirmBuild and Remove; UIBuildPanel
        /// handles zone clicks only while it is true.
        /// </summary>
        public bool buildMode;

        /// <summary>
        /// Set by StartBuild and read by the panel, Cancel, ConfirmBuild and Remove, so those need
        /// a StartBuild first.
        /// </summary>
        public BusinessBuilding businessBuilding;

        private UIBuildPanel _buildPanel;

        /// <summary>
        /// Saved by StartMove so that Cancel can put an already built business back where it stood.
        /// </summary>
        private BuildZone _lastBuildZone;

        public BuildManager()
        {
            // The BuildWindow must already exist when the manager is constructed; all three
            // buttons start disabled until build mode enables them.
            GetBuildPanel();
            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
        }

        public void Init()
        {
            var buildingZonesParent = GameObject.Find("BuildingZones");
            // GetComponentsInChildren also returns a BuildZone on the parent itself and skips
            // inactive children.
            zones = new List<BuildZone>(buildingZonesParent.transform.GetComponentsInChildren<BuildZone>());
            // Zones and items must exist before loadBuildings, which places buildings on zones by
            // buildZoneID.
            LoadItemsList();
            loadBuildings();
        }

        public void LoadItemsList()
        {
            // A fresh list on each call, so BusinessStore.UpdateStoreInfo has to re-find its slot
            // items by name.
            items = new List<BusinessItem>();
            //Business Items Factory -> items
            var businessPackSetting = MonoSingleton<AssetBundlesLoader>.Instance.GetBusinessPackSettingsAsset();
            businessPackSetting.SetBusinessItems(items);
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log(items);
        }

        // The saved businesses on their zones; when Init runs again (after a match-3 trip) a business whose building is on
        // the farm keeps the item that its building and its cloud hold.
        public void loadBuildings()
        {
            StorageController.Instance.SavesData.businessData.Apply();
            var placed = Object.FindObjectsOfType<BusinessBuilding>();
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // Matched by name; buildings whose item is null are skipped and the first match
                // wins.
                var building = System.Array.Find(placed, b => b.item != null && b.item.name == item.name);
                if (building != null)
                    items[i] = building.item;
                else if (item.state == BusinessItem.State.Built)
                {
                    // A Built item with no building in the scene gets one from its prefab, linked
                    // both ways and set on its saved zone; other items get no building.
                    building = Object.Instantiate(item.businessBuildingPrefab).GetComponent<BusinessBuilding>();
                    item.businessBuilding = building;
                    building.item = item;
                    building.SetBuildZone(FindBuildZoneByID(item.buildZoneID));
                    building.SetVisible();
                }
            }
        }

        /// <summary>
        /// Linear search returning the first exact name match, or null.
        /// </summary>
        public BusinessItem GetItemWithName(string name)
        {
            foreach (var it in items)
            {
                if (it.name == name)
                    return it;
            }

            return null;
        }

        /// <summary>
        /// Returns the first zone with this id, or null; with duplicate ids the earlier child wins.
        /// </summary>
        public BuildZone FindBuildZoneByID(int id)
        {
            foreach (var bz in zones)
            {
                if (bz.id == id)
                    return bz;
            }

            return null;
        }

        public void StartBuild(BusinessItem item)
        {
            if (_buildPanel == null)
                GetBuildPanel();
            
            _buildPanel.OpenWindow();
            _buildPanel.CancelSetInteractable(true);
            buildMode = true;

            // A new purchase gets a hidden building that waits for a zone click; a moved or
            // rebuilt item reuses its existing building.
            if (item.businessBuilding == null)
            {
                businessBuilding = GameObject.Instantiate(item.businessBuildingPrefab).GetComponent<BusinessBuilding>();
                item.businessBuilding = businessBuilding;
                businessBuilding.item = item;
                businessBuilding.Disable();

            }
            else
            {
                businessBuilding = item.businessBuilding;
            }

            // Only empty zones are tinted, green where the zone type matches the item's buildType
            // and red otherwise; occupied zones keep their color.
            foreach (var bz in zones)
            {
                if (bz.empty)
                {
                    if (bz.type == item.buildType)
                    {
                        bz.SetGreen();
                    }
                    else
                    {
                        bz.SetRed();
                    }
                }
            }
        }

        public void StartMove(BusinessItem item)
        {
            if (_buildPanel == null)
                GetBuildPanel();
            
            _buildPanel.OpenWindow();
            _buildPanel.RemoveSetInteractable(true);
            // The item must already stand on a zone; that zone is remembered for Cancel and marked
            // empty so it shows green and can be picked again.
            _lastBuildZone = item.businessBuilding.buildZone;
            item.businessBuilding.buildZone.empty = true;
            StartBuild(item);
        }

        public void Cancel()
        {
            buildMode = false;
            if (_buildPanel == null)
                GetBuildPanel();
            
            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
            _buildPanel.CloseWindow();
            foreach (var bz in zones)
            {
                bz.SetDefault();
            }

            // A built business being moved returns to the zone saved by StartMove; an unconfirmed
            // building frees any zone it previewed on and is destroyed.
            if (businessBuilding.item.state == BusinessItem.State.Built)
            {
                businessBuilding.SetBuildZone(_lastBuildZone);
                businessBuilding.SetVisible();
            }
            else
            {
                businessBuilding.Disable();
                if (businessBuilding.buildZone != null)
                    businessBuilding.buildZone.empty = true;
                GameObject.Destroy(businessBuilding.buildingObject.gameObject);
            }
            
            UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
        }

        public void ConfirmBuild()
        {
            businessBuilding.SetVisible();
            // Build charges the price only if the item is not already bought.
            businessBuilding.item.Build();

            buildMode = false;
            if (_buildPanel == null)
                GetBuildPanel();
            
            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
            _buildPanel.CloseWindow();
            foreach (var bz in zones)
            {
                bz.SetDefault();
            }
        }

        public void Remove()
        {
            buildMode = false;
            if (_buildPanel == null)
                GetBuildPanel();

            _buildPanel.CancelSetInteractable(false);
            _buildPanel.ConfirmSetInteractable(false);
            _buildPanel.RemoveSetInteractable(false);
            _buildPanel.CloseWindow();
            foreach (var bz in zones)
            {
                bz.SetDefault();
            }
            
            // The zone is freed before item.Remove, which sets AvailableFree so a later rebuild is
            // free, and destroys the building object.
            businessBuilding.buildZone.empty = true;
            businessBuilding.Disable();
            businessBuilding.item.Remove();
            UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
        }

        private void GetBuildPanel()
        {
            _buildPanel = UIMainController.Instance.GetWindow<UIBuildPanel>("BuildWindow");
        }
    }
}
