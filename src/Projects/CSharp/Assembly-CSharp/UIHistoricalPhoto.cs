/*
 * Shows a historical photo in one of three states decided by its fragments: all locked, all
 * unlocked, or partly unlocked. Only the partly unlocked state fills the fragments container.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHistoricalPhoto : UIObject<HistoricalPhoto>
{
    public GameObject goLock;
    public Image imageUnlocked;
    public UIPhotoFragmentsContainer fragmentsContainer;

    public void UpdateImage()
    {
        // Fully locked shows only the lock.
        if (Origin.IsAllFragmentsLocked())
        {
            goLock.SetActive(true);
            imageUnlocked.gameObject.SetActive(false);
            fragmentsContainer.elementsRoot.gameObject.SetActive(false);
        }
        else if (Origin.IsAllFragmentsUnlocked())
        {
            goLock.SetActive(false);
            imageUnlocked.gameObject.SetActive(true);
            // A full photo is loaded from "commonresources"/"HistoricalPhotos" at "Id/Id", so Id
            // "p1" gives "p1/p1.png".
            imageUnlocked.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>(
                "commonresources",
                "HistoricalPhotos",
                Origin.Id + "/" + Origin.Id, 
                "png");
            fragmentsContainer.elementsRoot.gameObject.SetActive(false);
        }
        else
        {
            goLock.SetActive(false);
            imageUnlocked.gameObject.SetActive(false);
            // A partly unlocked photo shows just the unlocked fragments.
            fragmentsContainer.elementsRoot.gameObject.SetActive(true);
            fragmentsContainer.UpdateContainer(Origin.GetUnlockedFragments());
        }
    }
}
