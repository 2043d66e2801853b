/*
 * Closes the FUE window when OnFinish fires.
 */
using Business;
using DG.Tweening;
using UnityEngine;

public class UIFUEObjectBoughtTree : UIFUEObject
{
    public void OnFinish()
    {
        _fueWindow.CloseWindow();
    }
}
