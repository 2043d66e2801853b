/*
 * Maps thematic skin names to alternate offer card prefabs. GetThematicPrefab returns the first
 * variant whose name exactly equals the current skin name, or null when the array is null or
 * nothing matches.
 */
using System;
using UnityEngine;

[Serializable]
public class UIThematicOfferVariants
{
    public UIThematicOfferVariant[] variants;

    public UINewBankOfferElement GetThematicPrefab()
    {
        if (variants == null)
        {
            return null;
        }
        var skinName = ResourceManager.GetGameSettings().GetCurrentTematicSkinName();
        for (int i = 0; i < variants.Length; i++)
        {
            if (skinName.Equals(variants[i].name))
            {
                return variants[i].element;
            }
        }
        return null;
    }
}

[Serializable]
public class UIThematicOfferVariant
{
    public string name;
    public UINewBankOfferElement element;
}
