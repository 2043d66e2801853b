/*
 * Carries the ad play records between the save and AdvertisementManager: Update takes the
 * manager's list, and Apply gives it back, then fills the defaults if the manager is not yet
 * filled.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts;

[Serializable]
public class AdvertisementData : BaseData
{
    [Serializable]
    public struct SAdvertisement{
        public PlayType playType;
        public int time;
        public int todayPlayed;
    }

    public List<SAdvertisement> advertisements = new List<SAdvertisement>();

    public override void Update()
    {
        // Assigning the list means the field and the manager refer to the same list object, not a
        // copy.
        advertisements = AdvertisementManager.Instance.advertisements;
    }

    public override void Apply()
    {
        if (!AdvertisementManager.HasInstance)
            return;
        // An empty saved list leaves the manager's own list in place.
        if(advertisements.Count > 0)        
            AdvertisementManager.Instance.advertisements = advertisements;
        if (!AdvertisementManager.Instance.isFilled)
            AdvertisementManager.Instance.FillDefaultList();
    }
}
