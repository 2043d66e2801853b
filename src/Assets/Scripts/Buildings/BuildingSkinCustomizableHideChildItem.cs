/*
 * Ignores the first SetSkin call on each instance, then forwards later calls to the hide-child
 * fade, always with no transition type.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinCustomizableHideChildItem : BuildingSkinHideChildItem {

	bool isStart = true;
	public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None) {
		if (isStart) isStart = false;
		else base.SetSkin(value, BuildingTransitionType.None);
	}
}
