/*
 * Portals are linked through Connected. A negative id makes an input portal, and every other
 * portal is turned 180 degrees. Each frame an input portal checks that it holds a chip, the linked
 * portal is empty, both slots are unlocked with gravity, and no move is running. It then waits 0.1
 * s and until gravity is allowed, checks again, and hands the chip to Connected.Transfer. The
 * receiver hides the chip, moves it into its own slot, replays its animations and calls
 * EndTransferChip on its own Connected.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class Portal : Immovable
	{
		public int id;
		public Slot slot;
		public Sprite[] sprites;

		public Portal Connected;

		private Coroutine _moveCoroutineRef;
		/// <summary>
		/// Set only in Initialize, from a negative id.
		/// </summary>
		private bool isInput;

		public override void Initialize()
		{
			if (id < 0)
			{
				isInput = true;
			}

			if (!isInput)
			{
				transform.Rotate(Vector3.forward * 180);
			}
		}

		protected void Update()
		{
			// A non-null _moveCoroutineRef means a move is already under way, which blocks a
			// second one.
			if (isInput && GetChip() != null && Connected.GetChip() == null && _moveCoroutineRef == null
			    && !Connected.slot.locked && !slot.locked && Connected.slot.gravity && slot.gravity)
			{
				_moveCoroutineRef = StartCoroutine(MoveChipsRoutine(0.1f));
			}
		}

		private IEnumerator MoveChipsRoutine(float delay)
		{
			yield return new WaitForSeconds(delay);
			
			var wait_gravity = new WaitWhile(() => { return !SessionAssistant.Instance.CanIGravity(); });
			yield return wait_gravity;
			
			// The state may have changed during the waits, so it is checked again, and the ref is
			// cleared so Update can retry.
			if (GetChip() == null || Connected.GetChip() != null)
			{
				_moveCoroutineRef = null;
				yield break;
			}

			Connected.Transfer(GetChip());
		}
		
		protected void Transfer(Chip chip)
		{
			StartCoroutine(TransferChipRoutine(chip));
		}

		private IEnumerator TransferChipRoutine(Chip chip)
		{
			var chipAnim = chip.GetComponent<Animation>();
			SessionAssistant.Instance.matching++; //waiting until hide animation will be end
			var prevChipAnim = string.Empty;
			if (chipAnim)
			{
				if (chipAnim.isPlaying)
				{
					// The playing clip's name is kept so it can resume after AppearAnim.
					prevChipAnim = Utils.GetCurrAnimationName(chipAnim);
				}

				chipAnim.Play("HideAnim");
				if (chipAnim.isPlaying)
				{
					yield return new WaitForSeconds(chipAnim.GetClip("HideAnim").length);
				}
			}

			SessionAssistant.Instance.matching--;
			
			SetChip(chip);
			if (chip != null)
			{
				chip.transform.position = transform.position;
				if (chipAnim)
				{
					chipAnim.Play("AppearAnim");
					if (!string.IsNullOrEmpty(prevChipAnim) && chipAnim.GetClip(prevChipAnim))
					{
						chipAnim.PlayQueued(prevChipAnim);
					}
				}
			}

			// Clearing _moveCoroutineRef on the linked portal lets it start its next move.
			Connected.EndTransferChip();
		}

		public void EndTransferChip()
		{
			_moveCoroutineRef = null;
		}

		protected void SetChip(Chip chip)
		{
			slot.SetChip(chip);
		}

		public override Chip GetChip()
		{
			return slot.GetChip();
		}
	}
}
