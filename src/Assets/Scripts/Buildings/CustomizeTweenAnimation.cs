/*
 * Plays a short squash-and-stretch on animRoot when customized, ignoring calls while one is
 * running.
 */
using DG.Tweening;
using UnityEngine;

public class CustomizeTweenAnimation : BuildingAnimation {
	public Transform animRoot;

	private float _endAnimTime;
	public float animDuration = 0.15f;
	public float scaleX = 0.94f;
	public float scaleY = 1.1f;

  public void Start()
  {
    DOTween.Init();
  }

	public override void PlayCustomizeAnimation() {
		if (_endAnimTime < Time.time) {
			float y = transform.localScale.y;
			float x = transform.localScale.x;
			// For example, a local scale of (1,1,1) tweens to (0.94,1.1,1) and back at 0.15 s per
			// step, and further calls are ignored for 0.3 s.
			_endAnimTime = Time.time + 2 * animDuration;
			DOTween.Sequence().Append(animRoot.DOScale(new Vector3(x*scaleX, y*scaleY, transform.localScale.z), animDuration))
				.Append(animRoot.DOScale(new Vector3(transform.localScale.x, y, transform.localScale.z), animDuration));
		}
	}
}
