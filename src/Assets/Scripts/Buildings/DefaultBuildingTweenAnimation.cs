/*
 * Squashes animRoot vertically on click and springs it back, ignoring clicks during the animation.
 */
using DG.Tweening;
using UnityEngine;

public class DefaultBuildingTweenAnimation : BuildingAnimation {
	public Transform animRoot;

	private float _endAnimTime;
	public float animDuration = 0.15f;
	public float minScale = 0.94f;
	private Transform _transform;

  public void Start()
  {
    DOTween.Init();
    _transform = transform;
  }

  public override void AnimateClick() {
		if (_endAnimTime < Time.time) {
			float y = _transform.localScale.y;
			// For example, a y scale of 2 goes to 1.88 and back over 0.3 s; the scale is read from
			// this transform, not from animRoot.
			_endAnimTime = Time.time + 2 * animDuration;
			DOTween.Sequence().Append(animRoot.DOScale(new Vector3(_transform.localScale.x, y*minScale, _transform.localScale.z), animDuration))
				.Append(animRoot.DOScale(new Vector3(_transform.localScale.x, y, _transform.localScale.z), animDuration));
		}
	}
}
