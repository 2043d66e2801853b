/*
 * Forwards a skin switch, with its transition type, to a list of child skin components while
 * keeping this object active. ForceSetSkin instead toggles the object directly, and OnComplete
 * applies _value.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinWithChildsComponent : BuildingSkinComponent {
	[Tooltip("Components type of BuildingSkinChildItem (BuildingSkinHideChildItem etc.)")]
	public BuildingSkinComponent[] buildingSkinChildItems;
	protected bool _value;

	public override void ForceSetSkin(bool value) {
		_value = value;
		base.ForceSetSkin(value);
	}

	public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None) {
		_value = value;
		gameObject.SetActive(true);
		for (int i = 0, leng = buildingSkinChildItems.Length; i < leng;i++) {
			buildingSkinChildItems[i].SetSkin(value, type);
		}
	}

	public override void OnComplete() {
		gameObject.SetActive(_value);
	}
}
