/*
 * Base for the status widgets of a shop cell. Subclasses decide ShouldDisplay, and showing or
 * hiding toggles this GameObject; Activate's element argument lets overrides refresh the owning
 * cell.
 */
using Shop;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public abstract class UICharacterCustomizationElementStatus : MonoBehaviour
{
    public abstract bool ShouldDisplay(ShopItem origin);

    public virtual void Activate(ShopItem origin, UICharacterCustomizationElement element = null)
    {
        gameObject.SetActive(true);
    }

    public virtual void Deactivate() 
    {
        gameObject.SetActive(false);
    }
}
