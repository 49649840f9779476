/*
 * Reads building definitions from the settings XML and keeps them by name. After location asset
 * bundles load, it links those definitions to the matching building and plantation objects in the
 * scene. Loading pauses the action manager and shows a loading screen. The load callback records
 * success, links the buildings, hides the screen, resumes the action manager and raises the game
 * controller's location-loaded callback. Separately, it keeps one shadow controller per location
 * name and switches its colour on request.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using UnityEngine;

public class LocationController
{
    public const string CONFIG_PATH = "buildings";

    private LocationBundlesController _bundlesController;

    /// <summary>
    /// Keyed by building name and filled by ReadConfig.
    /// </summary>
    private Dictionary<string, Building> _buildings = new Dictionary<string, Building>();
    
    private Dictionary<string, LocationShadows> _locationShadows = new Dictionary<string, LocationShadows>();

    public LocationController()
    {
        // Reads the config before the bundles controller exists, so building definitions are ready
        // first.
        Initialize();
        _bundlesController = new LocationBundlesController();
    }

    public bool IsApplied { get; set; }

    #region Buildings

    public Dictionary<string, Building> GetBuildings()
    {
        return _buildings;
    }

    public Building GetBuildingByName(string nameId)
    {
        if (_buildings.ContainsKey(nameId))
        {
            return _buildings[nameId];
        }
        return null;
    }
    
    public void ProgressBuilding(string buildingName, string skinName)
    {
        var skin = GetBuildingByName(buildingName);
        if (skin != null)
        {
            skin.StepProgress(skinName);
        }
        // The save runs even when no building matched the name.
        StorageController.Instance.SaveAll(false);
    }

    #endregion
    
    public void Initialize()
    {
        ReadConfig(CONFIG_PATH);
    }

    public void LinkBuildings()
    {
        // Scene objects whose building name has no config entry are skipped.
        var buildingsGameObjects = Object.FindObjectsOfType<BuildingGameObject>();
        foreach (var building in buildingsGameObjects)
        {
            if (_buildings.ContainsKey(building.buildingName))
            {
                var b = _buildings[building.buildingName];
                b.SetGameObject(building);
            }
        }

        // Plantations are linked after plain buildings, so a name shared by both gets
        // SetGameObject with the plantation last.
        var plantations = Object.FindObjectsOfType<Plantation>();
        foreach (var plantation in plantations)
        {
            if (_buildings.ContainsKey(plantation.buildingName))
            {
                var b = _buildings[plantation.buildingName];
                b.SetGameObject(plantation);
            }
        }
    }

    public void LoadLocationAssets()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogWarning("Start load location bundles");
        }

        // Paused here and resumed only in OnAssetsLoad.
        ActionManager.Instance.Pause(true);
        _bundlesController.LoadAssetsToScene(OnAssetsStartLoad, OnAssetsLoad);
    }

    public string GetLoadingProgressString()
    {
        return _bundlesController.GetProgressString();
    }

    public float GetLoadingProgressValue()
    {
        return _bundlesController.GetProgressValue();
    }

    public IEnumerable<string> GetLoadedBundlesByLocationIndex()
    {
        return _bundlesController.GetLoadedBundlesByLocationIndex();
    }

    public void UnloadAllLocationBundles()
    {
        _bundlesController.UnloadAssetsFromScene();
    }

    private void UpdateBuildingByProgress()
    {
    }

    private void OnAssetsStartLoad()
    {
        ShowLoadingScreen();
    }

    private void OnAssetsLoad(bool value)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogWarningFormat("Location bundles loaded (result: {0})", value);
        }
        // Linking, hiding the screen and resuming run whether or not loading succeeded.
        IsApplied = value;
        LinkBuildings();
        HideLoadingScreen();
        ActionManager.Instance.Pause(false);

        if (GameController.Instance.OnLocationAssetsLoad != null)
        {
            GameController.Instance.OnLocationAssetsLoad();
        }
    }

    private void ShowLoadingScreen()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogWarning("Location bundles - show loading screen");
        }

        // When the scene loading screen is already showing, it is reused in locations mode;
        // otherwise the separate bundles loading screen is opened.
        var sceneLoadScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
        if (!sceneLoadScreen.IsWindowVisible())
        {
            var window = UIMainController.Instance.GetWindow("BundlesLoadingScreen");
            window.OpenWindow();
        }
        sceneLoadScreen.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Locations);
    }

    private void HideLoadingScreen()
    {
        var sceneLoadScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
        // Mirrors ShowLoadingScreen: closes whichever screen is showing, then resets the mode to
        // default.
        if (!sceneLoadScreen.IsWindowVisible())
        {
            var window = UIMainController.Instance.GetWindow("BundlesLoadingScreen");
            window.CloseWindow();
        }
        else
        {
            UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen").CloseWindow();
        }
        sceneLoadScreen.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
    }

    public bool ReadConfig(string path)
    {
        var locationAsset = AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, CONFIG_PATH);
        if (!locationAsset)
        {
            Debug.Log("Problem loading Location XML");
            return false;
        }
        MemoryStream stream = new MemoryStream(locationAsset.bytes);
        XmlReader reader = XmlReader.Create(stream);
        
        #region Building

        reader.MoveToContent();
        // ReadToFollowing finds every "building" element at any depth. A repeated name reuses the
        // existing Building and reads into it again.
        while (reader.ReadToFollowing("building"))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string nameId = reader.GetAttribute("name");
                if (!_buildings.ContainsKey(nameId))
                {
                    _buildings.Add(nameId, new Building() {buildingName = nameId});
                }
                // ReadSubtree limits the building's reader to this one element.
                _buildings[nameId].ReadXml(reader.ReadSubtree());
            }
        }
        #endregion
        return true;
    }

    public void AddLocationShadow(LocationShadows location)
    {
        // A later shadow registered under the same location name replaces the earlier one.
        if (!_locationShadows.ContainsKey(location.locationName))
        {
            _locationShadows.Add(location.locationName, location);
        }
        else
        {
            _locationShadows[location.locationName] = location;
        }
    }
    
    public void ChangeLocationShadow(string locationName, bool side)
    {
        // Unknown location names are ignored, and side picks the colour change (true) or the
        // restore to white (false).
        if (_locationShadows.ContainsKey(locationName))
        {
            if (side)
                _locationShadows[locationName].ChangeSpritesColorInTime();
            else
                _locationShadows[locationName].RestoreToWhiteInTime();
        }
    }
}
