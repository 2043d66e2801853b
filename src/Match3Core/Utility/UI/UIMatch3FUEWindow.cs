/*
 * Holds the FUE objects shown over a match-3 level. Each object is a prefab loaded from Resources
 * by name and parented under fueObjectsRoot. It is cached in a dictionary keyed by that name, so
 * asking for the same name again returns the existing instance. Unloading destroys every cached
 * object, empties the cache and closes the window, and closing also takes the window out of the
 * main controller's queue. A text panel can be shown with a localized string or hidden again. The
 * escape-button override has an empty body, so the back button does nothing while this window is
 * up.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Window for showing FUE related GOs for Match3 level
/// </summary>
public class UIMatch3FUEWindow : UIBaseWindow
{
    public Transform fueObjectsRoot;
    public RectTransform textPanel;
    public TMP_Text textElement;
    
    /// <summary>
    /// Cache of instantiated FUE objects keyed by prefab name, so each name has at most one live
    /// instance.
    /// </summary>
    private readonly Dictionary<string, UIFUEObject> _fueObjects = new Dictionary<string, UIFUEObject>();
    
    public void CloseWindowButtonAction()
    {
        // The window closes only when the in-progress FUE has a current mask; otherwise the button
        // does nothing.
        if (Match3Engine.FUEController.fueInProgress._currMask)
        {
            base.CloseWindow();
            Match3Engine.FUEController.fueInProgress.CloseFue();
        }
    }
    
    public override void CloseWindow()
    {
        base.CloseWindow();
        UIMainController.Instance.RemoveWindowFromQueue(this);
    }
    
    UIFUEObject GetFUEGO(string fueObjectName)
    {
        // On a cache miss the object is created first, so the lookup below always finds the key.
        if (!_fueObjects.ContainsKey(fueObjectName))
        {
            CreateFUEGO(fueObjectName);
        }

        return _fueObjects[fueObjectName];
    }

    void CreateFUEGO(string fueObjectName)
    {
        // Prefabs are expected under a "FUEPrefabs" folder in Resources, for example
        // "FUEPrefabs/Arrow" for the name "Arrow".
        var prefab = Resources.Load<GameObject>($"FUEPrefabs/{fueObjectName}");
        var fueObject = Instantiate(prefab).GetComponent<UIFUEObject>();
        fueObject.transform.SetParent(fueObjectsRoot, false);
        _fueObjects.Add(fueObjectName, fueObject);
        // Runs after the new child is parented so the root re-lays out with it included.
        SetRootDirty();
    }

    void ClearFUEObjects()
    {
        foreach (var fueObject in _fueObjects.Values)
        {
            Destroy(fueObject.gameObject);
        }
        // The cache is emptied after the destroys so that later requests build fresh instances
        // instead of returning destroyed ones.
        _fueObjects.Clear();
    }

    public void LoadFUE(string stageName)
    {

    }
    
    public void UnloadFUE(string stageName)
    {
        ClearFUEObjects();
        CloseWindow();
    }

    public void ShowTextBox(string localizationTextKey)
    {
        textPanel.gameObject.SetActive(true);
        // The second argument selects the "FUE" group of localized strings for the key.
        textElement.text = Language.Get(localizationTextKey, "FUE");
    }
    
    public void HideTextBox()
    {
        textPanel.gameObject.SetActive(false);
    }

    public override void TryCloseWindowByEscapeButton()
    {
        //removing this backbutton action from here
    }

    void SetRootDirty()
    {
        //Workaround for Unity UI Layout Group component issue:
        fueObjectsRoot.gameObject.SetActive(false);
        // Turning the root off and on again in the same call makes its layout recalculate with the
        // newly added child.
        fueObjectsRoot.gameObject.SetActive(true);
    }
}
