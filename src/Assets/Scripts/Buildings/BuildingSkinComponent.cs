/*
 * Base skin piece. A skin switch activates or deactivates this object, with revert inverting the
 * request, and then calls OnComplete, which subclasses override to finish their animated
 * transitions.
 */
using UnityEngine;

public class BuildingSkinComponent : MonoBehaviour {
	[System.Flags]
	public enum BuildingTransitionAnimationType {
		None = 1,
		Progress = 2,
		FreeCustomization = 4,
		MakeCustomizable = 8,
		FromCustomize = 16,
		InCustomize = 32
	}
	public bool revert;
	public BuildingTransitionAnimationType transitionType = BuildingTransitionAnimationType.None;
	public virtual void ForceSetSkin(bool value) {
		if (revert) value = !value;
		gameObject.SetActive(value);
		OnComplete();
	}
	public virtual void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None) {
		if (revert) value = !value;
		gameObject.SetActive(value);
		OnComplete();
	}
	public virtual void OnComplete() {

	}

	/// <summary>
	/// Tests bit 1 &lt;&lt; b against the flags. For example, b = 2 gives 4, which matches
	/// FreeCustomization, and b = 0 gives 1, which matches None.
	/// </summary>
	public static bool HasFlag(BuildingTransitionAnimationType a, BuildingTransitionType b) {
		var bInt = 1 << (int) b;
		var aInt = (int) a;

		return (aInt & bInt) == bInt;
	}
}
