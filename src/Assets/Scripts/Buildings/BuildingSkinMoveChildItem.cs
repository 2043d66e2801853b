/*
 * Moves child items along their paths by tweening a local clock from 0 to duration and handing
 * each child the current time and the step since the last update. Switching on activates the
 * object and can reset children to their start. Switching off snaps them to the start and hides
 * them without a tween.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinMoveChildItem : BuildingSkinChildItem {

	public float duration;
	public float delay;
	public Ease ease;
	public MovementType movementType;
	private float time;
	protected bool _value;
	public BuildingChildItems.ChildMoveItem[] childItems;

	public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None) {
		_value = value;
		// Refreshed here because every loop below runs to childCount.
		childCount = childItems.Length;
		if (_value) {
			time = 0;
			gameObject.SetActive(true);
			if (movementType == MovementType.StartEnd) SetChildsStartPosition();
			tween = DOTween.To(() => time, x => {
				// The delta is the gap between successive tween values. For example, updates at
				// 0.20 and 0.25 pass 0.05.
				float dt = time;
				time = x;
				OnTimeChange(time - dt);
			}, duration, duration).SetEase(ease).OnComplete(OnComplete).Play();
		} else {
			SetChildsStartPosition();
			SetChildsActive(false);
		}
	}

	public override void OnComplete() {
		 gameObject.SetActive(_value);
		 // Leaves every child at its end position once the tween finishes or is completed early.
		 SetChildsEndPosition();
	}

	private void OnTimeChange(float deltaTime) {
		for (int i = 0; i < childCount; i++) {
			BuildingChildItems.ChildMoveItem childItem = childItems[i];
			childItem.Move(time, deltaTime, true);
		}
	}

	private void SetChildsStartPosition() {
		for (int i = 0; i < childCount; i++) {
			BuildingChildItems.ChildMoveItem childItem = childItems[i];
			childItem.SetStartPosition();
		}
	}

	private void SetChildsEndPosition() {
		for (int i = 0; i < childCount;i++) {
			BuildingChildItems.ChildMoveItem childItem = childItems[i];
			childItem.SetEndPosition();
		}
	}

	private void SetChildsActive(bool state) {
		for (int i = 0; i < childCount;i++) {
			BuildingChildItems.ChildMoveItem childItem = childItems[i];
			childItem.SetActive(state);
		}
	}
}
