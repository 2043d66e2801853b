/*
 * Jelly is a layered ground tile whose level picks its sprite. A match or explosion in its slot
 * starts JellyCrush, which plays an effect and sound. It then drops one level, or at level 1 fades
 * out, clears the jellies grid entry and destroys itself. The object stays in the FieldAssistant
 * cache from Awake to OnDestroy.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class Jelly : Immovable
	{
		public Slot slot;
		public Sprite[] sprites;
		public int level = 1;
		
		private SpriteRenderer sr;

		private void Awake()
		{
			sr = GetComponent<SpriteRenderer>();
			FieldAssistant.main.CacheItem(this);
		}
		
		private void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override void Initialize()
		{
			// The sprite is set only when level - 1 indexes into sprites.
			if (level - 1 < sprites.Length)
				sr.sprite = sprites[level - 1];
		}

		public override Chip GetChip()
		{
			return slot.GetChip();
		}
		
		public bool ProcessMatchIn()
		{
			StartCoroutine(JellyCrush());
			return false;
		}
		
		public bool ProcessExplodeIn()
		{
			StartCoroutine(JellyCrush());
			return false;
		}

		private IEnumerator JellyCrush()
		{
			// Effect pool 0 is used for the last layer and pool 1 for outer layers.
			var num = (level == 1) ? 0 : 1;
			MonoSingleton<PoolManager>.Instance.GrassCrushEffect_Pools[num].GetObject().Spawn(null, transform.position);
			AudioAssistant.Shot("GrassCrush", 0.5f);
			
			if (level == 1)
			{
				var anim = GetComponent<Animation>();
				anim.Play("FadeOutAnim");
				// The grid entry is cleared only after the fade animation ends.
				var wait = new WaitWhile(() => { return anim.isPlaying; });
				yield return wait;

				FieldAssistant.main.field.jellies[slot.x, slot.y] = 0;
				Destroy(gameObject);
			}
			else
			{
				// Level 3 drops to 2 and shows sprites[1].
				level--;
				sr.sprite = sprites[level - 1];
			}
		}
	}
}
