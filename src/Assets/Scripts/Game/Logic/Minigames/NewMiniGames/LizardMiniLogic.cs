/*
 * Runs the lizard minigame. Each time the session's move count drops, it waits for the board to
 * settle and then steps every live lizard one slot toward topSlot, swapping with a non-lizard chip
 * there or moving into the slot. If a lizard then has no slot at y+1 and none above it in its
 * column, the check is repeated once the session can wait; if the lizard is still stranded, the
 * session is paused and the run-away window opens. The same routine spawns lizards at random
 * LizardHole positions up to _total births, with at most _maxOnField on the field. MoveLizardsDown
 * pushes lizards back down and clears _failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class LizardMiniLogic : LevelMiniLogic
	{
		int _maxOnField;
		int _total;
		int _bornCount;
		/// <summary>
		/// Last seen move count; comparing against it each frame detects when a move has been
		/// spent.
		/// </summary>
		int _prevMovesCount;
		float swapDuration = 0.5f;

		List<MonoBehaviour> _cachedLizardHoleList;
		List<MonoBehaviour> _cachedLizardList;

		public int NeedCollectCount
		{
			get { return _total; }
		}

		public override void Initialize(Match3Level.FieldData fd)
		{
			base.Initialize(fd);

			_complete = true;
			_maxOnField = fd.jellyfishOptions.maxOnField;
			_total = fd.jellyfishOptions.squidLevelTarget;
			_prevMovesCount = SessionAssistant.MovesCount;
			_cachedLizardList = FieldAssistant.main.ForceCachedItemsList(typeof(Lizard));
			// Lizards already on the field count as born, so pre-placed lizards use up part of
			// _total.
			_bornCount = _cachedLizardList.Count;
			// Without any LizardHole the routine never starts, so lizards neither move nor spawn.
			if (!FieldAssistant.main.HasCachedItems(typeof(LizardHole)))
				return;
			_cachedLizardHoleList = FieldAssistant.main.GetCachedItems(typeof(LizardHole));
			StartCoroutine(MainRoutine());
		}

		public override void ResetAll()
		{
			base.ResetAll();
			_maxOnField = 0;
			_total = 0;
			_bornCount = 0;
			_prevMovesCount = 0;
		}

		protected override IEnumerator MainRoutine()
		{
			if (_cachedLizardHoleList == null)
				yield break;
			while (true)
			{
				if (_failed)
					yield return 0;
				if (SessionAssistant.MovesCount <= 0)
					yield return 0;

				// A rise in the move count only resets the baseline. A drop (for example 10 to 9)
				// triggers one step for the lizards.
				if (SessionAssistant.MovesCount > _prevMovesCount)
				{
					_prevMovesCount = SessionAssistant.MovesCount;
				}
				else if (SessionAssistant.MovesCount < _prevMovesCount)
				{
					_prevMovesCount = SessionAssistant.MovesCount;
					// Waits a short delay, then until the session reports it can wait, then until
					// no lizard is moving, detached or being destroyed. Lizards therefore step
					// from settled positions.
					yield return new WaitForSeconds(0.3f);
					yield return StartCoroutine(Utils.WaitFor(MonoSingleton<SessionAssistant>.Instance.CanIWait, 0.1f));

					WaitWhile wait_while = new WaitWhile(() => HasMovingLizards());
					yield return wait_while;
					foreach (Lizard l in _cachedLizardList)
					{
						if (l.GetChip().IsDestroing)
							continue;
						Slot slotUp = l.GetChip().parentSlot.slot.topSlot;

						// An unlocked slot above with a live chip that is not "Empty" is swapped
						// with, unless that chip is another lizard, in which case this lizard
						// stays put. Any other unlocked slot is moved into directly.
						if (slotUp && !SessionAssistant.IsSlotLocked(slotUp))
						{
							Chip b = slotUp.GetChip();
							if (b && !b.IsDestroing && b.chipType != "Empty")
							{
								if (((Component) b).GetComponent<Lizard>() == null)
									StartCoroutine(SwapTwoItems(l, b));
							}
							else
								StartCoroutine(SwapOneItem(l, slotUp));
						}
					}

					// The check runs twice. The second run, after the session settles, fails the
					// level only if a lizard is still stranded once the swaps just started have
					// landed.
					if (HasCanRunAwayLizards())
					{
						WaitWhile wait = new WaitWhile(() => !MonoSingleton<SessionAssistant>.Instance.CanIWait());
						yield return wait;
						if (HasCanRunAwayLizards())
							ForceFailLevel();
					}
				}
				if (_bornCount < _total && _cachedLizardList.Count < _maxOnField)
				{
					// For example, with max 3 on field, 1 present, total 5 and 4 born: min(3-1,
					// 5-4) = 1 lizard is added.
					int count = Mathf.Min(_maxOnField - _cachedLizardList.Count, _total - _bornCount);
					AddLizardOnField(count);
				}
				yield return 0;
			}
		}

		/// <summary>
		/// A lizard counts as escaping when its column has no slot at y+1 and none from y+2 up to
		/// FieldAssistant.height. At y=5 with height 8, slots 7 and 8 are checked; at y=7 the scan
		/// range is empty, so the result is true.
		/// </summary>
		private bool HasCanRunAwayLizards()
		{
			foreach (Lizard lizard in _cachedLizardList)
			{
				if (lizard.GetChip().IsDestroing)
					continue;
				Slot fromSlot = lizard.GetChip().parentSlot.slot;
				Slot toSlot = FieldAssistant.main.GetSlot(fromSlot.x, fromSlot.y + 1);
				if (!toSlot)
				{
					if (fromSlot.y + 2 <= FieldAssistant.height)
					{
						bool notFree = false;
						for (int j = fromSlot.y + 2; j <= FieldAssistant.height; j++)
						{
							Slot toSlot2 = FieldAssistant.main.GetSlot(fromSlot.x, j);
							if ((bool) toSlot2)
							{
								notFree = true;
								break;
							}
						}
						if (!notFree)
							return true;
					}
					else
						return true;
				}
			}
			return false;
		}

		private void ForceFailLevel()
		{
			// Guards against starting the fail routine more than once; MoveLizardsDown clears the
			// flag again.
			if (_failed)
				return;
			_failed = true;
			StartCoroutine(ForceFailLevelRoutine());
		}

		private IEnumerator ForceFailLevelRoutine()
		{
			SessionAssistant.Instance.PauseSession();
			yield return new WaitForSeconds(0.5f);
			UILizardRunAwayWindow window = UIMainController.Instance.GetWindow<UILizardRunAwayWindow>("LizardRunAway");
			window.SetData(SessionAssistant.logic.GetMainTaskList());
			window.OpenWindow();
		}

		public void MoveLizardsDown(int steps)
		{
			_failed = false;
			foreach (Lizard lizard in _cachedLizardList)
			{
				if (lizard.GetChip().IsDestroing)
					continue;
				Slot fromSlot = lizard.GetChip().parentSlot.slot;
				Slot toSlot = null;
				// toSlot ends as the farthest qualifying slot within steps, even past a closer one
				// that fails. With steps 3, if y-1 qualifies, y-2 does not and y-3 does, y-3 is
				// chosen.
				for (int j = 1; j <= steps; j++)
				{
					Slot downSlot = FieldAssistant.main.GetSlot(fromSlot.x, fromSlot.y - j);
					if ((bool) downSlot && SessionAssistant.CanReplaceChip(downSlot, true))
						toSlot = downSlot;
				}
				if ((bool) toSlot)
					StartCoroutine(SwapOneItem(lizard, toSlot, true));
			}
		}

		private bool HasMovingLizards()
		{
			foreach (Lizard item in _cachedLizardList)
			{
				// A detached or dying lizard also counts as moving, so the main routine keeps
				// waiting on it.
				if (item.GetChip().move || item.GetChip().parentSlot == null || item.GetChip().IsDestroing)
					return true;
			}
			return false;
		}

		private void AddLizardOnField(int count)
		{
			List<MonoBehaviour> cachedItems = FieldAssistant.main.GetCachedItems(typeof (LizardHole));
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			// The first pick is made before the loop; the while loop then rerolls until it lands
			// on a hole not used yet in this call.
			MonoBehaviour monoBehaviour = cachedItems[UnityEngine.Random.Range(0, cachedItems.Count)];
			for (int i = 0; i < count; i++)
			{
				// Stops once every hole has been tried, so count can exceed the number of holes
				// without looping forever.
				if (list.Count >= cachedItems.Count)
					return;
				while (list.Contains(monoBehaviour))
				{
					monoBehaviour = cachedItems[UnityEngine.Random.Range(0, cachedItems.Count)];
				}
				list.Add(monoBehaviour);
				LizardHole lizardHole = monoBehaviour as LizardHole;
				if ((bool) lizardHole.GetChip())
				{
					// A hole already holding a lizard uses up one of the count without a birth,
					// and _bornCount is not incremented.
					if ((bool) ((Component) lizardHole.GetChip()).GetComponent<Lizard>())
						continue;
					lizardHole.GetChip().HideChip();
				}
				FieldAssistant.main.GetNewLizard(lizardHole.slot.x, lizardHole.slot.y, ((Component) lizardHole.slot).transform.position,
					   lizardHole.color != -1 ? lizardHole.color : ChipSet.GetRandomSimpleChipId());
				_bornCount++;
			}
		}

		IEnumerator SwapTwoItems(Lizard l, Chip b)
		{
			Chip a = l.GetChip();

			if (!a || !b)
				yield break;

			if (a.parentSlot.slot.locked || b.parentSlot.slot.locked)
				yield break;

			SlotForChip slotA = a.parentSlot;
			SlotForChip slotB = b.parentSlot;

			if (!slotA || !slotB)
				yield break;

			Vector3 posA = (slotA).transform.position;
			Vector3 posB = (slotB).transform.position;

			// waitChip is raised on both slots for the whole animation and lowered just before the
			// chips are assigned to their new slots.
			slotA.slot.waitChip++;
			slotB.slot.waitChip++;

			l.PlayAnim();
			var progress = 0.0f;
			// Progress grows by deltaTime until swapDuration (0.5 s). The lerp fraction stays
			// below 1, so the positions are snapped to their exact targets afterwards.
			while (progress < swapDuration)
			{
				if (a != null)
					((Component) a).transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
				if (b != null)
					((Component) b).transform.position = Vector3.Lerp(posB, posA, progress / swapDuration);
				progress += Time.deltaTime;
				yield return 0;
			}
			if (a != null)
			{
				((Component) a).transform.position = posB;
				a.movementID = MonoSingleton<SessionAssistant>.Instance.GetMovementID();
				l.StopAnim();
			}
			if (b != null)
			{
				((Component) b).transform.position = posA;
				b.movementID = MonoSingleton<SessionAssistant>.Instance.GetMovementID();
			}

			slotA.slot.waitChip--;
			slotB.slot.waitChip--;

			// Slot ownership is exchanged only after the animation; EventCount is bumped once per
			// completed swap.
			slotB.SetChip(a);
			slotA.SetChip(b);

			SessionAssistant.EventCount++;
		}

		/// <summary>
		/// Moves the lizard's chip into sb. With hideChip set, as MoveLizardsDown calls it, any
		/// chip already in sb is hidden first.
		/// </summary>
		IEnumerator SwapOneItem(Lizard l, Slot sb, bool hideChip = false)
		{
			Chip a = l.GetChip();

			if (!a || !sb)
				yield break;

			if (a.parentSlot.slot.locked || SessionAssistant.IsSlotLocked(sb))
				yield break;

			sb.waitChip++;

			SlotForChip slotA = a.parentSlot;
			SlotForChip slotB = ((Component) sb).GetComponent<SlotForChip>();

			// A missing source slot is only logged, and only in debug mode.
			if (!slotA && ResourceManager.GetGeneralSettings().DebugMode)
				Debug.Log("[LizardML.SwapOneItem] Chip not in slot!", a);

			Vector3 posA = (slotA).transform.position;
			Vector3 posB = ((Component) sb).transform.position;
			l.PlayAnim();
			var progress = 0.0f;
			while (progress < swapDuration)
			{
				if (a == null)
					break;
				((Component) a).transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
				progress += Time.deltaTime;
				yield return 0;
			}

			if (a != null)
			{
				((Component) a).transform.position = posB;
				a.movementID = MonoSingleton<SessionAssistant>.Instance.GetMovementID();
			}

			sb.waitChip--;

			if (hideChip)
				if ((bool) (UnityEngine.Object) slotB.GetChip())
				{
					slotB.GetChip().HideChip();
				}

			slotB.SetChip(a);
			l.StopAnim();

			SessionAssistant.EventCount++;
		}
	}
}
