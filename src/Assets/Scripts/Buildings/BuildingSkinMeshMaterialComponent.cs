/*
 * Swaps a skinned mesh's material to this skin's material when switched on. ForceSetSkin only
 * swaps the material and leaves the active state alone, while SetSkin also toggles activation
 * through the base.
 */
using UnityEngine;

public class BuildingSkinMeshMaterialComponent : BuildingSkinComponent {
	public Material material;
	public SkinnedMeshRenderer targetSkinnedMeshRenderer;
	public override void ForceSetSkin(bool value) {
		if (value)
		{
			targetSkinnedMeshRenderer.material = material;
		}
		OnComplete();
	}
	public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None) {
		if (value)
		{
			targetSkinnedMeshRenderer.material = material;
		}
		base.SetSkin(value, type);
	}
}
