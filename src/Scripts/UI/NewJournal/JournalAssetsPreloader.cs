/*
 * Each time the object is enabled, preloads the KatieSpine textures if the wardrobe tab is
 * available, and the HorseSpine textures if the horse tab or horse feeding is available.
 */
using Shop;
using UnityEngine;

public class JournalAssetsPreloader : MonoBehaviour
{
  [SerializeField]
  private SpineGraphicTexturePreloadable KatieSpine;
  [SerializeField]
  private SpineGraphicTexturePreloadable HorseSpine;

  private void OnEnable()
  {
    if (ShopController.Instance.isAvailableWardobeTab)
    {
      KatieSpine.Preload();
    }

    if (ShopController.Instance.isAvailableHorseTab || ShopController.Instance.isAvailableHorseFeed)
    {
      HorseSpine.Preload();
    }
  }
}
