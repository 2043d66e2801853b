using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Business;
using UnityEngine;

/*
 * Class for handling all things First Use Experience(FUE).
 * You can manualy trigger a particular FUE and it will trigger as soon as
 * it possible or schedule a new FUE. The scheduled FUE will be shown after
 * you enter the main menu or restart the app.
 */
public class FUEController
{
    List<SchedulableFUE> _schedulableFUEs = new List<SchedulableFUE>();

    public FUEController()
    {
        InitSchedulableFUEs();
    }

    /// <summary>
    /// Each FUE is scheduled at most once. ScheduleFUE also skips names that are already stored.
    /// </summary>
    public void TryScheduleNewFUE()
    {       
        foreach (SchedulableFUE fue in _schedulableFUEs)
        {
            // With ForceFue on, IsFUEScheduled is always true, so nothing gets scheduled here.
            if (!IsFUEScheduled(fue.Name) && fue.ShouldScheduleFUE())
            {
                ScheduleFUE(fue.Name);
            }
        }
    }

    /// <summary>
    /// Shows at most one FUE per call: the first in list order whose show condition holds. Returns
    /// true if one was shown.
    /// </summary>
    public bool TryShowScheduledFUE()
    {
        foreach (SchedulableFUE fue in _schedulableFUEs)
        {
            if (IsFUEScheduled(fue.Name) && fue.ShouldShowFUE())
            {
                // Cleared before the window opens, so the same FUE is not picked again on the next
                // call unless ForceFue is on.
                ClearScheduledFUE(fue.Name);
                var fueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
                fueWindow.OpenWindow();
                fueWindow.LoadFUE(fue.Name);
                return true;
            }
        }

        return false;
    }

	public void ScheduleFUE( string fueName )
	{
		if ( !MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Contains( fueName ) )
		{
			MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Add( fueName );
		}
    }

	public void ClearScheduledFUE( string fueName )
	{
		MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Remove( fueName );
	}
    
    public bool IsFUEScheduled( string fueName )
    {
        // ForceFue makes every FUE count as scheduled.
        return MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Contains(fueName) 
               || ResourceManager.GetGeneralSettings().ForceFue;
    }

    /*
     * It is done in FUE because FUE mechanics were in it from the start
     */
    public string GetUnlockBoosterFUEKey(BoosterType boosterType)
    {
        // For example, a member named FooBar gives "unlock_booster_foobar".
        return string.Format("unlock_booster_{0}", boosterType.ToString().ToLower());
    }

    /// <summary>
    /// An FUE is registered only when its name setting is non-empty. The order of registration sets
    /// the show priority.
    /// </summary>
    void InitSchedulableFUEs()
    {
        var gameSettings = ResourceManager.GetGameSettings();

        if (!string.IsNullOrEmpty(gameSettings.fueRecustomizationName))
        {
            // Scheduled when the current match-3 level equals the setting plus 1, so a setting of
            // 5 triggers at level 6. Shown only once the named building reports that it is
            // customizable.
            _schedulableFUEs.Add(new SchedulableFUE(gameSettings.fueRecustomizationName,
                () => GameController.Instance.GetMatch3Level() == gameSettings.fueRecustomizationMatch3Level + 1,
                () => GameController.Instance.Locations.GetBuildingByName(gameSettings.fueRecustomizationBuildingName).IsCustomizable()));
        }

        if (!string.IsNullOrEmpty(gameSettings.fueHistoryPhotosName))
        {
            // No show condition applies, so it is shown as soon as it is scheduled.
            _schedulableFUEs.Add(new SchedulableFUE(gameSettings.fueHistoryPhotosName,
                () => GameController.Instance.GetMatch3Level() == gameSettings.fueHistoryPhotosMatch3Level + 1,
                () => true));
        }
    }
}
