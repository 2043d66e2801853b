/*
 * Switches a customizable building to a named skin. Running transition tweens are completed first,
 * every listed skin component gets an animated SetSkin, and the matching skin is refreshed for the
 * parent's current state. lastSkinName remembers the previous skin, so repeats are skipped and the
 * outgoing skin can finish its own transition.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingSmartCustomizableGameObject : BuildingSmartGameObject {
	public string lastSkinName = string.Empty;

	public override void UpdateSkin(string skinName, BuildingTransitionType transitionType) {
		// The same skin is reapplied only for FreeCustomization.
		if (lastSkinName == skinName && transitionType != BuildingTransitionType.FreeCustomization) return;
		for (int i = 0; i < goTransitions.Length; i++) {
			GameObject go = goTransitions[i];
			if (!go) continue;
			BuildingSkinChildItem childItem = go.GetComponent<BuildingSkinChildItem>();
			if (childItem && childItem.tween != null && childItem.tween.IsPlaying()) {
				// Jumps each running tween to its end, so the new transition starts from the final
				// state.
				childItem.tween.Complete();
			}
		}
		for (int i = 0; i < buildingSkinComponents.Length; i++) {
			BuildingSkinComponent buildingSkinComponent = buildingSkinComponents[i];
			if (buildingSkinComponent == null) continue;
			bool b = skinName.Equals(buildingSkinComponent.name);
			buildingSkinComponent.SetSkin(b, transitionType);
			if (b) {
				BuildingSkinGameObject wsgo = buildingSkinComponent.GetComponent<BuildingSkinGameObject>();
				if (wsgo != null) wsgo.UpdateByState(Parent.CurrentState);
				continue;
			}
			else {
				// Skins other than the outgoing one are hidden at once, while the outgoing skin is
				// left to its SetSkin transition. For example, switching from A to B leaves A
				// animating out while C is deactivated immediately.
				if (buildingSkinComponent.name != lastSkinName) buildingSkinComponent.gameObject.SetActive(b);
			}
		}
		if (transitionType != BuildingTransitionType.None) AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
		if (_showIcons) UpdateIcon();
		lastSkinName = skinName;
	}

	[ContextMenu("Fill Data")]
	public override void FillData() {
		// Sets buildingName itself rather than calling the base FillData. Only direct children
		// count as skin components, while transitions come from every BuildingTweenTransition
		// underneath.
		buildingName = gameObject.name;
		BuildingSkinComponent[] list = gameObject.GetComponentsInChildren<BuildingSkinComponent>();
		List<BuildingSkinComponent> sources = new List<BuildingSkinComponent>();
		for (int i = 0; i < list.Length; i++) if (list[i].gameObject.transform.parent == gameObject.transform) sources.Add(list[i]);
		buildingSkinComponents = sources.ToArray();

		BuildingTweenTransition[] tweenTransitions = gameObject.GetComponentsInChildren<BuildingTweenTransition>();
		List<GameObject> goTransitionsTemp = new List<GameObject>();
		for (int i = 0; i < tweenTransitions.Length; i++) {
			goTransitionsTemp.Add(tweenTransitions[i].gameObject);
		}
		goTransitions = goTransitionsTemp.ToArray();
	}
}
