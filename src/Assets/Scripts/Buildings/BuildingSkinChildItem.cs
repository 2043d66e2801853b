/*
 * Turns a fixed set of child objects on or off together; the subclasses here reuse the childs
 * array and the tween field for their own animated transitions.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinChildItem : BuildingSkinComponent {
	[Tooltip("Childs of current object")]
	public GameObject[] childs;
	public Tweener tween;
	public int childCount;

	public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None) {
		for (int i = 0, leng = childs.Length; i < leng; i++) {
			childs[i].SetActive(value);
		}
	}

	public override void OnComplete() {

	}
}
