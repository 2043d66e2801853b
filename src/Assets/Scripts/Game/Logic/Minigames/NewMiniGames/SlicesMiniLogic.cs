/*
 * Spawns slices of one chip type. The two-argument Initialize reads chance, max and total from the
 * matching collectSlice config, places one slice at a random slot if none of that type exist, and
 * hooks PostInitialize to fetch the collecting task. FixedUpdate, while the session plays,
 * subscribes to SlotGenerator.GenerationHandler for one slice at a time. This continues until
 * _total slices are born, with at most _maxOnField on the field, and _complete is set once that
 * total is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Match3Engine
{
	public class SlicesMiniLogic : LevelMiniLogic
	{
		int _sliceType;
		int _bornChance;
		int _maxOnField;
		int _total;
		int _bornCount;
		bool waitForGeneration;

		[SerializeField]
		private Constants.ChipType chipType;

		CollectingTask _collectTask;
		Coroutine _sliceAddGenCoroutine;
		private int sliceOnField;

		public void Initialize(Match3Level.FieldData fd, Constants.ChipType chipType)
		{
			base.Initialize(fd);

			_sliceType = (int) chipType;
			this.chipType = chipType;
			// Values are taken only from the config that matches chipType and is non-null;
			// otherwise the fields keep their previous values.
			if (chipType == Constants.ChipType.Slice_1 && fd.collectSlice1 != null)
			{
				_bornChance = fd.collectSlice1.chance;
				_maxOnField = fd.collectSlice1.max;
				_total = fd.collectSlice1.total;
			}
			else if (chipType == Constants.ChipType.Slice_2 && fd.collectSlice2 != null)
			{
				_bornChance = fd.collectSlice2.chance;
				_maxOnField = fd.collectSlice2.max;
				_total = fd.collectSlice2.total;
			}
			else if (chipType == Constants.ChipType.Slice_3 && fd.collectSlice3 != null)
			{
				_bornChance = fd.collectSlice3.chance;
				_maxOnField = fd.collectSlice3.max;
				_total = fd.collectSlice3.total;
			}
			else if (chipType == Constants.ChipType.Slice_4 && fd.collectSlice4 != null)
			{
				_bornChance = fd.collectSlice4.chance;
				_maxOnField = fd.collectSlice4.max;
				_total = fd.collectSlice4.total;
			}

			// With no slices of this type on the field, one is placed and _bornCount becomes 1.
			// Otherwise the existing slices all count as born.
			if (FieldAssistant.main.allSlices[_sliceType].Count == 0)
			{
				AddSliceInRandPos();
			}
			else
			{
				_bornCount = FieldAssistant.main.allSlices[_sliceType].Count;
			}
			// PostInitialize unsubscribes itself first, so it runs only once per Initialize.
			SessionAssistant.OnLogicInitialized += PostInitialize;
		}

		// useless
		public override void Initialize(Match3Level.FieldData fd)
		{		}

		private void PostInitialize()
		{
			SessionAssistant.OnLogicInitialized -= PostInitialize;
			CollectLevelLogic logic = SessionAssistant.logic;
			if (logic != null)
			{
				_collectTask = logic.GetTask((int) chipType);
			}
		}

		public override void ResetAll()
		{
			base.ResetAll();
			_bornChance = 0;
			_maxOnField = 0;
			_total = 0;
			_bornCount = 0;
			waitForGeneration = false;

            // Clears the slice lists of every type in allSlices, not only this component's type.
            foreach(var a in FieldAssistant.main.allSlices)
            {
                a.Value.Clear();
            }
			if (_sliceAddGenCoroutine != null) StopCoroutine(_sliceAddGenCoroutine);
            SlotGenerator.GenerationHandler -= ManualSliceGeneration;
        }

		private void FixedUpdate()
		{
			sliceOnField = FieldAssistant.main.allSlices[this._sliceType].Count;
			if (SessionAssistant.IsPlaying &&
				!this.waitForGeneration &&
				this._bornCount < this._total &&
				sliceOnField < this._maxOnField)
			{
				// StartCoroutine runs the body up to its first yield at once, so waitForGeneration
				// is already true before the next FixedUpdate.
				_sliceAddGenCoroutine = this.StartCoroutine(this.AddSliceManualGenAction());
			}
			// Completion counts births, not collected slices.
			if (!this._complete && this._bornCount >= this._total)
				this._complete = true;
		}

		private IEnumerator AddSliceManualGenAction()
		{
			waitForGeneration = true;
			SlotGenerator.GenerationHandler += this.ManualSliceGeneration;
			yield break;
		}

		private void ManualSliceGeneration(SlotGenerator slotGen)
		{
			// If the generator's slot already has a chip, the handler stays subscribed and waits
			// for a later generation.
			if ((bool)slotGen.slotForChip.GetChip())
				return;
			// The new slice starts 0.2 units above the generator; unsubscribing afterwards lets
			// FixedUpdate request the next one.
			FieldAssistant.main.GetNewSlice(slotGen.slot.x, slotGen.slot.y, slotGen.transform.position + new Vector3(0.0f, 0.2f, 0.0f), this._sliceType, 0);
			++this._bornCount;
			SlotGenerator.GenerationHandler -= this.ManualSliceGeneration;
			this.waitForGeneration = false;
		}

		private void AddSliceInRandPos()
		{
			Slot rnd_slot;
			do
			{
				// Retries until GetRandomSlotToReplaceChip returns a slot; any chip already there
				// is hidden before the slice takes its place.
				rnd_slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true, true, false);
			} while (rnd_slot == null);
            if ((bool) rnd_slot.GetChip())
            {
	            rnd_slot.GetChip().HideChip();
            }
            FieldAssistant.main.GetNewSlice(rnd_slot.x, rnd_slot.y, rnd_slot.transform.position, _sliceType, 0);
            _bornCount++;
		}

		private void OnDestroy()
		{
			SlotGenerator.GenerationHandler -= ManualSliceGeneration;
		}
	}
}
