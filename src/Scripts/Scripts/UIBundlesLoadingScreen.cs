/*
 * A loading window whose text shows the location controller's progress string, refreshed by
 * UIUpdater from open until close. The updater starts before the base open and stops before the
 * base close.
 */
using TMPro;
using UnityEngine;

public class UIBundlesLoadingScreen : UIBaseWindow
{
    public TMP_Text progressTextElement;

    public UIUpdater progressTextUpdater;

    public override void OpenWindow()
    {
        progressTextUpdater.StartUpdater(UpdateProgressText, 0f);
        
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        progressTextUpdater.StopUpdater();
        base.CloseWindow();
    }

    private void UpdateProgressText()
    {
        var locationController = GameController.Instance.Locations;

        // With no location controller, the text keeps its last value.
        if (locationController != null)
        {
            progressTextElement.text = locationController.GetLoadingProgressString();
        }
    }
    
}
