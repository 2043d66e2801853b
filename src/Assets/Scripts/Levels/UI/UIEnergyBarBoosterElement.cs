/*
 * Base energy-bar booster. It holds a fill Value and is usable only when Value is at least 1 and
 * the base checks pass. When its active flag flips, it selects the booster and blurs the slots in
 * the HUD, or resets the buttons and unblurs them.
 */
using UnityEngine;

public class UIEnergyBarBoosterElement : UIBoosterElementBase
{

    public virtual float Value { get; set; }

    public virtual void Use()
    {
    }

    public virtual Vector3 GetCollectPoint()
    {
        return transform.position;
    }

    protected override bool CanUse()
    {
        return Value >= 1 && base.CanUse();
    }

    public override void UpdateElement()
    {
        base.UpdateElement();

        if (_prevActive != _active)
        {
            if (_active)
            {
                HUDController.SelectBooster(boosterType);
                HUDController.BlurSlots();
            }
            else
            {
                HUDController.ResetBoosterButtons();
                HUDController.UnblurSlots();
            }
        }
    }
}
