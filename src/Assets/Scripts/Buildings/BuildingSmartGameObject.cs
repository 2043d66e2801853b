/*
 * Switches a building to a named skin by turning on the skin component whose object name matches
 * and turning off the rest. It then refreshes the matching skin for the parent's current state
 * and, for any type other than None, runs the building transition.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingSmartGameObject : BuildingGameObject {
	public BuildingSkinComponent[] buildingSkinComponents;
	public override void UpdateSkin(string skinName, BuildingTransitionType transitionType) {
		foreach (BuildingSkinComponent buildingSkinComponent in buildingSkinComponents) {
			if (buildingSkinComponent == null) continue;

			bool b = skinName.Equals(buildingSkinComponent.name);
			// No transition type means an instant switch through ForceSetSkin; any other type
			// animates through SetSkin.
			if (transitionType != BuildingTransitionType.None)
				buildingSkinComponent.SetSkin(b, transitionType);
			else
				buildingSkinComponent.ForceSetSkin(b);
			if (b) {
				BuildingSkinGameObject wsgo = buildingSkinComponent.GetComponent<BuildingSkinGameObject>();
				if (wsgo != null) wsgo.UpdateByState(Parent.CurrentState);
			}
		}
		if (transitionType != BuildingTransitionType.None) AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
		if (_showIcons) UpdateIcon();
	}

	[ContextMenu("Fill Data")]
	public override void FillData() {
		base.FillData();
		BuildingSkinComponent[] list = gameObject.GetComponentsInChildren<BuildingSkinComponent>();
		List<BuildingSkinComponent> sources = new List<BuildingSkinComponent>();
		// The parent check keeps only direct children, dropping this object and any deeper
		// descendants.
		for (int i = 0; i < list.Length; i++) if (list[i].gameObject.transform.parent == gameObject.transform) sources.Add(list[i]);
		buildingSkinComponents = sources.ToArray();
	}
}
