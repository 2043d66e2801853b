/*
 * The constructor parses the settings asset into Building entries keyed by name and leaves the map
 * empty when no asset is found. LoadLocationAssets links buildings to objects already in the
 * scene, then starts the bundle load. Once loading is done, OnAssetsLoaded links again, restores
 * the loading screen mode, finishes a new chapter's load and raises OnLocationAssetsLoad, in that
 * order.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

// The farm's buildings (read from Assets/SettingsBundles/buildings.xml of the "settings" bundle) joined to their
// objects under the scene's "Locations" root, and the loading of the location bundles into that root.
public class LocationController
{
    public const string SETTINGS_NAME = "buildings";

    private readonly Dictionary<string, Building> _buildings = new Dictionary<string, Building>();
    private LocationBundlesController _bundles;

    public LocationController()
    {
        var asset = AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, SETTINGS_NAME);
        if (asset == null)
        {
            return;
        }
        // ReadToFollowing finds each building element in document order. ReadSubtree confines
        // Building.ReadXml to that element, and closing the subtree leaves the outer reader at the
        // element's end, so the search resumes after it.
        using (var reader = XmlReader.Create(new System.IO.StringReader(asset.text)))
        {
            while (reader.ReadToFollowing("building"))
            {
                var building = new Building { buildingName = reader.GetAttribute("name") };
                using (var subtree = reader.ReadSubtree())
                {
                    building.ReadXml(subtree);
                }
                // A repeated building name replaces the earlier entry.
                _buildings[building.buildingName] = building;
            }
        }
    }

    public Dictionary<string, Building> GetBuildings()
    {
        return _buildings;
    }

    public Building GetBuildingByName(string buildingName)
    {
        Building building;
        // A null name returns null rather than reaching TryGetValue, which would throw.
        return buildingName != null && _buildings.TryGetValue(buildingName, out building) ? building : null;
    }

    public void ProgressBuilding(string buildingName, string progressSkin)
    {
        var building = GetBuildingByName(buildingName);
        if (building != null)
        {
            building.StepProgress(progressSkin);
        }
    }

    public void ProgressLastSkinBuilding(string buildingName)
    {
        var building = GetBuildingByName(buildingName);
        if (building != null)
        {
            building.ChangeToLastSkin();
        }
    }

    public void LoadLocationAssets()
    {
        LinkBuildingObjects();
        _bundles = new LocationBundlesController();
        _bundles.LoadAssetsToScene(OnAssetsStartLoad, OnAssetsLoaded);
    }

    public float GetLoadingProgressValue()
    {
        // Before loading starts there is no bundle controller, so progress reads as complete: 1
        // and an empty string.
        return _bundles != null ? _bundles.GetProgressValue() : 1f;
    }

    public string GetLoadingProgressString()
    {
        return _bundles != null ? _bundles.GetProgressString() : string.Empty;
    }

    private void LinkBuildingObjects()
    {
        // GameObject.Find only sees an active root, and without one nothing is linked; the
        // children search below includes inactive ones.
        var root = GameObject.Find(Constants.BUILDINGS_ROOT_GAMEOBJECT_NAME);
        if (root == null)
        {
            return;
        }
        foreach (var buildingObject in root.GetComponentsInChildren<BuildingGameObject>(true))
        {
            var building = GetBuildingByName(buildingObject.buildingName);
            // Objects without a matching building are skipped, and an object already linked is not
            // set again, so a second pass only attaches new or changed objects.
            if (building != null && building.Object != buildingObject)
            {
                building.SetGameObject(buildingObject);
            }
        }
    }

    private void OnAssetsStartLoad()
    {
        UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen")
            .ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Locations);
    }

    private void OnAssetsLoaded(bool result)
    {
        // Linking again picks up the building objects that the bundles have just added under the
        // root.
        LinkBuildingObjects();
        // The loading screen is touched only when it exists.
        if (UIMainController.Instance.HasWindow("SceneLoadingScreen"))
        {
            UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen")
                .ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
            // The farm's assets are in: the loading screen of the farm's load (from the start or a new chapter) closes.
            SceneLoader.Instance.CloseLoadingScreenAfterDelay("SceneLoadingScreen", 0.5f);
        }
        if (GameController.LoadingNewChapter)
        {
            GameController.Instance.FinishLoadNewChapter();
        }
        // This callback is raised last, after linking and after any chapter finish.
        if (GameController.Instance.OnLocationAssetsLoad != null)
        {
            GameController.Instance.OnLocationAssetsLoad();
        }
    }
}
