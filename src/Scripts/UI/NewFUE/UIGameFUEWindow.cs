/*
 * Window that hosts one tutorial object at a time, loaded by name from the Resources folder
 * "FUEPrefabs" and parented under fueObjectsRoot, and that places a shared text box for that
 * object's stages. Closing or hiding the window clears the action manager's FUE-running flag when
 * that singleton exists, and Escape does nothing.
 */
using Match3Engine;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIGameFUEWindow : UIBaseWindow
{
  public Transform fueObjectsRoot;
  public RectTransform textPanel;
  public TMP_Text textElement;

  private Dictionary<string, UIFUEObject> _fueObjects = new Dictionary<string, UIFUEObject>();

  public override void CloseWindow()
  {
    base.CloseWindow();

    if((MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.HasInstance))
    {
      Assets.Scripts.Cutscene.ActionManager.Instance.IsFUERunning = false;
    }
  }

  public override void HideWindowImmediately()
  {
    base.HideWindowImmediately();

    if((MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.HasInstance))
    {
      Assets.Scripts.Cutscene.ActionManager.Instance.IsFUERunning = false;
    }
  }

  public void LoadFUE(string stageName)
  {
    // Clearing first leaves the cache empty here, so each load instantiates a fresh prefab.
    ClearFUEObjects();
    UIFUEObject fueGO = GetFUEGO(stageName);
    fueGO.OnOpen(this);
  }

  public void UnloadFUE(string stageName)
  {
    ClearFUEObjects();
    CloseWindow();
  }

  public void ShowTextBox(string localizationTextKey, RectTransform targetRect)
  {
    textPanel.gameObject.SetActive(true);
    // Copies the anchor's world position, so the panel lands on the anchor whatever its parent is.
    textPanel.transform.position = targetRect.position;
    textElement.text = Language.Get(localizationTextKey, "FUE");
  }

  public void HideTextBox()
  {
    textPanel.gameObject.SetActive(false);
  }

  public override void TryCloseWindowByEscapeButton()
  {

  }

  private UIFUEObject GetFUEGO(string fueObjectName)
  {
    if (!_fueObjects.ContainsKey(fueObjectName))
    {
      CreateFUEGO(fueObjectName);
    }

    return _fueObjects[fueObjectName];
  }

  private void CreateFUEGO(string fueObjectName)
  {
    GameObject prefab = Resources.Load<GameObject>("FUEPrefabs/" + fueObjectName);

    UIFUEObject fueObject = GameObject.Instantiate(prefab).GetComponent<UIFUEObject>();
    fueObject.transform.SetParent(fueObjectsRoot, false);

    _fueObjects.Add(fueObjectName, fueObject);

    SetRootDirty();
  }

  private void ClearFUEObjects()
  {
    foreach (var fueObject in _fueObjects.Values)
    {
      GameObject.Destroy(fueObject.gameObject);
    }

    _fueObjects.Clear();
  }

  private void SetRootDirty()
  {
    // Deactivating and then reactivating the root makes Unity run OnDisable and OnEnable on it and
    // on its active children.
    fueObjectsRoot.gameObject.SetActive(false);
    fueObjectsRoot.gameObject.SetActive(true);
  }
}
