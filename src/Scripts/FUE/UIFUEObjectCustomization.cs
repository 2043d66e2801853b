/*
 * Closes the FUE window when the customize button is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class UIFUEObjectCustomization : UIFUEObject
{
    public void OnCustomizeButtonClick()
    {
        _fueWindow.CloseWindow();
    }
}
