/*
 * Builds a replace-locked chip that is collected rather than crushed when it is destroyed.
 * DestroyChipFunction sends the session logic a collect request with the fixed id 15, not the
 * chip's own id. On success the chip is removed from its slot and despawned; on failure it plays a
 * sound and stays. Pool enter and exit remove and re-add the component in the field cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Match3Engine;

namespace Match3Engine {
	public class Lizard : ChipBehaviour {
		public SpriteRenderer Sr;
		public Sprite[] sprites;
		public Sprite[] frames;

		Chip chip;

		int _frameNum;
		int _framesCount;

		float _timeline;
		bool _animate;

		void Awake() {
			if (!Sr) {
				Sr = GetComponentInChildren<SpriteRenderer>();
			}
			// Counts frames at Awake, so the frames array must be assigned on the prefab.
			_framesCount = frames.Length;
			chip = GetComponent<Chip>();
			chip.chipType = "Lizard";
			chip.lockReplace = true;
			FieldAssistant.main.CacheItem(this);

			chip.DestroyChipAction += () => {
				StartCoroutine(DestroyChipFunction());
			};
		}

		void OnDestroy() {
			matching = false;
			FieldAssistant.main.RemoveCachedItem(this);
		}
		
		void Update() {
		
		}

		public override Chip GetChip() {
			return chip;
		}

		public void PlayAnim() {
			_animate = true;
		}

		public void StopAnim() {
			_animate = false;
		}

		IEnumerator DestroyChipFunction() {
			matching = true;
			var collect = SessionAssistant.logic;
			CollectItemData collectData = new CollectItemData() { id = 15, item = transform, bornPos = transform.position, upScale = 0.7f };
			if (collect.Collect(collectData)) {
				// Cleared before removal so the chip does not also turn into a powerup.
				chip.collapseToPowerup = false;
				matching = false;
				chip.ParentRemove();
				Despawn();
			}
			else {
				AudioAssistant.Shot("JamBottom", 0.5f);
				if (ResourceManager.GetGeneralSettings().DebugMode) {
					Debug.Log("<color=red>Error - Not Collect Lizard!</color>");
				}
				// On failure the chip stays in its slot and only the matching flag is reset.
				matching = false;
			}
			yield break;
		}

		public override void OnPoolEnter() {
			base.OnPoolEnter();

			matching = false;
			chip.animController.Stop();
			StopAllCoroutines();
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override void OnPoolExit() {
			base.OnPoolExit();
			chip.lockReplace = true;

			// PlayFadeIn
			chip.animController.Play("FadeInAnim");

			FieldAssistant.main.CacheItem(this);
		}
	}
}
