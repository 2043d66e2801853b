/*
 * Icon for a building under construction; its progress bar fills as the building's quest time runs
 * down.
 */
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildingIconBuildingState : UIBuildingIconBase
{
    public Image progressBarImage;

    public float minValue = 0.05f;

    protected override void UpdateState()
    {
        base.UpdateState();
        Quest quest = _parent.Parent;
        // Example: 30 of 120 seconds remaining gives 0.75; a fresh quest gives 0, which is clamped
        // up to minValue.
        float f = 1 - (float)quest.GetRemainingTime() / (float)quest.DurationTotal;
        progressBarImage.fillAmount = Mathf.Clamp(f, minValue, 1);
    }

    public override BuildingIconType GetIconType()
    {
        return BuildingIconType.BuildingState;
    }
}
