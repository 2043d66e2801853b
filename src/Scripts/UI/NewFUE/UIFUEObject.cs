/*
 * A tutorial object split into ordered stages. Each stage turns on its elements and shows the
 * owning window's localized text box at its anchor, or hides the box when no anchor is set.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using TMPro;


using Match3Engine;

public class UIFUEObject : MonoBehaviour
{
  [Serializable]
  public class FUEObjectStage
  {
    public GameObject stageElements;

    public RectTransform textPanelPosition;

    public string localizationTextKey;

    public void Show(UIFUEObject fueObject)
    {
      stageElements.SetActive(true);
      if (textPanelPosition != null)
      {
        fueObject._fueWindow.ShowTextBox(localizationTextKey, textPanelPosition);
      }
      else
      {
        fueObject._fueWindow.HideTextBox();
      }
    }

    public void Hide()
    {
      stageElements.SetActive(false);
    }
  }

  public UIFUEObject.FUEObjectStage[] stages;

  protected UIGameFUEWindow _fueWindow;

  public virtual void OnOpen(UIGameFUEWindow fueWindow)
  {
    _fueWindow = fueWindow;
    SwitchStage(0);
  }

  public void SwitchStage(int stageIndex)
  {
    // Only the stage just before is hidden, so stages must advance one at a time; calling
    // SwitchStage(2) right after stage 0 would leave stage 0 shown.
    if (stageIndex > 0)
    {
      stages[stageIndex - 1].Hide();
    }

    stages[stageIndex].Show(this);
  }
}
