/*
 * Names a mini pack element prefab in the "uibundle" asset bundle and loads it, returning its
 * UISpecialOfferElement.
 */
using UnityEngine;

public class CombinedSpecialOfferSO : SpecialOfferSO
{
    public string miniPackElementName;

    public UISpecialOfferElement GetMiniPackElementPrefab()
    {
        var go = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", miniPackElementName, true);
        return go.GetComponent<UISpecialOfferElement>();
    }
}
