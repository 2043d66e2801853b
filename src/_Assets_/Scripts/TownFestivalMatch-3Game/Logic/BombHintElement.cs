/*
 * Shows a bomb-type sprite for a 1-based explode type and fades it in; any out-of-range type fades
 * the sprite out. Each fade kills any tween still running, so only one tween drives the alpha at a
 * time.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
	public class BombHintElement : MonoBehaviour
	{
		public Sprite[] sprites;

		private Tween _fadeTween;

		private SpriteRenderer Sr;

		private void Awake()
		{
			Sr = GetComponent<SpriteRenderer>();
			Sr.sprite = null;
		}

		public void SetSpriteByPowerup(int exploidType)
		{
			if (Sr == null)
			{
				return;
			}

			if (exploidType <= 0 || exploidType > sprites.Length)
			{
				DoFade(0, 0.25f);
				return;
			}
			
			Sr.sprite = sprites[exploidType - 1];
			DoFade(1, 0.35f);
		}

		private void DoFade(float to, float duration)
		{
			if (_fadeTween != null)
			{
				_fadeTween.Kill();
			}

			_fadeTween = Sr.DOFade(to, duration);
			_fadeTween.OnKill(() =>
			{
				_fadeTween = null;
			});
		}
	}
}
