/*
 * Base component for boosters: Awake calls the virtual Init, and ApplyBoost checks the virtual
 * IsCorrectChipType. On a mismatch it restarts the hints and returns false. Otherwise it starts
 * ApplyBoosterRoutine, which is empty by default, and returns true before the effect finishes.
 * LineExplodeRoutine sweeps a row or column through DoActionForSlot and keeps
 * SessionAssistant.matching raised for the whole sweep.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Match3Engine
{
	public class BoosterBase : MonoBehaviour
    {
		public BoosterType boosterType;

        void Awake()
        {
            Init();
        }

        public virtual void Init()
        {
           
        }

        public virtual bool ApplyBoost(Slot slot, UnityAction callback = null)
        {
	        if (!IsCorrectChipType(slot))
	        {
                MonoSingleton<SessionAssistant>.Instance.RestartHint();
		        return false;
	        }

            StartCoroutine(ApplyBoosterRoutine(slot, callback));
            return true;
        }

	    protected virtual bool IsCorrectChipType(Slot slot)
	    {
	        return true;
	    }

	   

	    protected IEnumerator 
        LineExplodeRoutine(Slot clickSlot, BombLine.Directions direction, bool reverse = false, float startDelay = 0f, float timeWaitNext = 0.1f)
		{
            var currField = FieldAssistant.main.field;
            // Example: horizontal from (2,5) with width 8 uses offset {1,0} and visits x = 0..8
            // with y fixed at 5. That is maxSize+1 steps, and reverse runs them from 8 down to 0.
            int[] offset = direction == BombLine.Directions.Vertical ? new[]{0,1} :  new[]{1,0};

            var sx = clickSlot.x;
		    var sy = clickSlot.y;
            var maxSize = direction == BombLine.Directions.Vertical ? currField.height : currField.width;

		    yield return new WaitForSeconds(startDelay);

			WaitForSeconds waitNext = new WaitForSeconds(timeWaitNext);
			MonoSingleton<SessionAssistant>.Instance.matching++;

			for (int time = 0; time <= maxSize; time++)
			{
				var t = !reverse? time : maxSize - time;
				var nx = (sx*offset[1]) + (t*offset[0]);
				var ny = (sy*offset[0]) + (t*offset[1]);
                DoActionForSlot(FieldAssistant.main.GetSlot(nx, ny));
				yield return waitNext;
			}

			MonoSingleton<SessionAssistant>.Instance.matching--;
		}

        /// <summary>
        /// Clears powerupCombo, then applies this boosterType to the slot; a null slot is skipped.
        /// </summary>
        protected virtual void DoActionForSlot(Slot slot, bool processNear = false)
        {
			if (slot != null) {
                Chip chip = slot.GetChip();
                if (chip)
                    chip.powerupCombo = false;
                slot.ProcessBooster(boosterType, processNear);
            }
        }

        protected virtual IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback)
        {
            yield break;
        }
    }
}
