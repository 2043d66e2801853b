/*
 * Runs a callback repeatedly while enabled: StartUpdater stores the callback and its interval and
 * enables Update, and StopUpdater disables Update and clears the callback.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Match3Engine;

public class UIUpdater : MonoBehaviour
{
  private System.Action _updateAction;
  private float _startDelay;
  private float _delay;

  public void StartUpdater(System.Action updateAction, float delay = 0.0f)
  {
    _updateAction = updateAction;
    _startDelay = delay;
    _delay = delay;

    enabled = true;
  }

  public void StopUpdater()
  {
    enabled = false;
    _updateAction = null;
  }

  private void Update()
  {
    _delay -= Time.deltaTime;
    // With a delay of 0 this fires every frame; with 0.5 it fires about once every half second.
    if (_delay < 0.0f)
    {
      if (_updateAction != null)
      {
        _updateAction();
      }
      
      _delay = _startDelay;
    }
  }
}
