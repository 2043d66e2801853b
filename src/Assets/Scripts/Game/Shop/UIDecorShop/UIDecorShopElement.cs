/*
 * Shows one shop item. When the item is assigned, the element loads the item's icon prefab from an
 * asset bundle and places one copy under the normal icon root and another under the lock root. It
 * gives the locked copy a material and sets a localized title. UpdateStatus then walks the
 * serialized status objects, showing each one whose condition matches the item and hiding the
 * rest.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIDecorShopElement : UIObject<Shop.ShopItem>
{
    public Transform iconRoot;
    public Transform iconLockRoot;

    public Material materialToSet;
    public TMP_Text textElement;
    
    [SerializeField] private UIDecorShopElementStatus[] _statuses;

    protected override void OnOriginSet()
    {
        var prefab = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<GameObject>(Origin.iconPrefabBundleName, Origin.iconPrefabPath, true);
        
        gameObject.InstantiateClone(
            prefab.transform,
            iconRoot, 
            Sibling.SetAsLastSibling);
        
        gameObject.InstantiateClone(
            prefab.transform,
            iconLockRoot,
            Sibling.SetAsLastSibling);

        // The clone is added as the last sibling but child 0 is read, so the material lands on the
        // clone only when the lock root had no earlier children.
        Image image = iconLockRoot.GetChild(0).GetComponent<Image>();
        image.material = materialToSet;
        
        UpdateTitleText();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
       
        UpdateTitleText();
    }

    public void UpdateStatus()
    {
        Shop.Status shopItemStatus = Origin.status;
        
        for (int i = 0; i < _statuses.Length; i++)
        {
            UIDecorShopElementStatus statusObject = _statuses[i];

            if (statusObject.ShouldDisplay(Origin))
            {
                statusObject.Activate(Origin, element: this);
                continue;
            }
            
            statusObject.Deactivate();
        }
    }

    private void UpdateTitleText()
    {
        if (textElement != null && Origin != null)
        {
            textElement.text = Language.Get($"{Origin.name}.ShopTitle", "Buildings");
        }
    }
}
