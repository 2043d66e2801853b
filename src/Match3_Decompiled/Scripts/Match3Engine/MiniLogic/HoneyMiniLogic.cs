/*
 * Spreads honey to a neighbouring slot after each move that left the honey count unchanged.
 * Initialize shares the field's occupant list, optionally registers a honey collect task, and
 * starts a coroutine. Each frame the coroutine compares the move count with a stored baseline and,
 * when moves drop, waits for the session and picks one random eligible neighbour of any honey. It
 * then spawns honey there and may raise the collect task's need by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class HoneyMiniLogic : LevelMiniLogic
	{
		private int _prevMovesCount;

		private int _prevHoneyCount;

		private List<Honey> _cachedHoneyList;

		private List<Slot> _avalableHoneyMoveSlots = new List<Slot>();

		private bool _plague;

		private bool _incremented;

		private CollectLevelLogic _collectLogic;

		public override void Initialize(Match3Level.FieldData fd)
		{
			base.Initialize(fd);
			// Marked complete immediately, so honey does not hold back level completion.
			_complete = true;
			_prevMovesCount = SessionAssistant.MovesCount;
			if (FieldAssistant.main.allOccupant.Count <= 0)
			{
				return;
			}
			_cachedHoneyList = FieldAssistant.main.allOccupant;
			_prevHoneyCount = _cachedHoneyList.Count;
			// With collect-occupant data, a task for honey is added; if incremented is set, every
			// spread raises that task's need.
			_plague = fd.collectOccupants != null;
			if (_plague)
			{
				_incremented = fd.collectOccupants.incremented;
				_collectLogic = SessionAssistant.logic;
				if (_collectLogic != null)
				{
					_collectLogic.AddTask(new PanelCollectingTask(16, fd.collectOccupants.need));
				}
			}
			StartCoroutine(MainRoutine());
		}

		public override void ResetAll()
		{
			base.ResetAll();
			_prevMovesCount = 0;
			_prevHoneyCount = 0;
		}

		protected override IEnumerator MainRoutine()
		{
			if (_cachedHoneyList == null)
			{
				yield break;
			}
			while (true)
			{
				// With no moves left, it yields one frame but still runs the checks below in that
				// same pass.
				if (SessionAssistant.MovesCount <= 0)
				{
					yield return 0;
				}
				// A rise in moves only moves the baseline up and never starts a spread.
				if (SessionAssistant.MovesCount > _prevMovesCount)
				{
					_prevMovesCount = SessionAssistant.MovesCount;
				}
				// A drop in moves means a move was spent; a baseline of 20 and a current count of
				// 19 starts a spread check.
				if (SessionAssistant.MovesCount < _prevMovesCount && !SessionAssistant.logic.IsFinished)
				{
					yield return new WaitWhile(() => !MonoSingleton<SessionAssistant>.Instance.CanIWait());
					// A spread happens only if no honey was removed since the last frame, so a
					// move that cleared honey skips it.
					if (_cachedHoneyList.Count == _prevHoneyCount)
					{
						_avalableHoneyMoveSlots.Clear();
						foreach (Honey cachedHoney in _cachedHoneyList)
						{
							Side[] straightSides = Utils.straightSides;
							foreach (Side side in straightSides)
							{
								// The neighbour needs no honey, lock or blister, no pending chip,
								// and a chip without a blocking shell; the type tests pass only
								// for Berry. A slot next to two honeys is added twice, doubling
								// its chance.
								if (cachedHoney.slot[side] != null && cachedHoney.slot[side].GetHoney() == null && cachedHoney.slot[side].GetChip() != null && (!cachedHoney.slot[side].GetChip().shell || !cachedHoney.slot[side].GetChip().shell.blocker) && cachedHoney.slot[side].waitChip <= 0 && !(cachedHoney.slot[side].GetChip().chipType == "Lizard") && !(cachedHoney.slot[side].GetChip().chipType != "Berry") && !(cachedHoney.slot[side].GetLock() != null) && !(cachedHoney.slot[side].GetBlister() != null))
								{
									_avalableHoneyMoveSlots.Add(cachedHoney.slot[side]);
								}
							}
						}
						if (_avalableHoneyMoveSlots.Count > 0 && SessionAssistant.MovesCount < _prevMovesCount)
						{
							Slot slot = _avalableHoneyMoveSlots[UnityEngine.Random.Range(0, _avalableHoneyMoveSlots.Count)];
							FieldAssistant.main.GetNewHoney(slot.x, slot.y, slot.transform.position);
							AudioAssistant.Shot("GroundSpawn", 0.5f);
							if (_plague && _incremented)
							{
								_collectLogic = SessionAssistant.logic;
								if (_collectLogic != null)
								{
									CollectingTask task = _collectLogic.GetTask(16);
									if (task != null)
									{
										task.Need++;
									}
								}
							}
							yield return null;
							MonoSingleton<SessionAssistant>.Instance.RestartHint();
						}
					}
					// The baseline is reset even when nothing spread, so each move triggers at
					// most one spread check.
					_prevMovesCount = SessionAssistant.MovesCount;
				}
				_prevHoneyCount = _cachedHoneyList.Count;
				yield return 0;
			}
		}
	}
}
