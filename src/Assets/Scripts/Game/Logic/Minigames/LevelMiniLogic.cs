/*
 * Base for level minigames: four protected flags exposed through virtual getters, with Initialize,
 * ResetAll and MainRoutine for subclasses to override. Initialize only sets _playing, so the other
 * flags keep their current values until ResetAll restores the defaults.
 */
using System.Collections;
using UnityEngine;
namespace Match3Engine
{
	public class LevelMiniLogic : MonoBehaviour
	{
		protected bool _complete = false;
		protected bool _failed = false;
		protected bool _finished = false;
		protected bool _playing = true;
		public virtual bool IsPlaying { get { return _playing;  } }
		public virtual bool IsComplete { get { return _complete;  } }
		public virtual bool IsFailed { get { return _failed;  } }
		public virtual bool IsFinished { get { return _finished;  } }

		public virtual void Initialize(Match3Level.FieldData fd)
		{
			_playing = true;
		}

		public virtual void ResetAll()
		{
			_playing = true;
			_complete = false;
			_failed = false;
			_finished = false;
			// Stops every coroutine started on this component, including subclass routines, so
			// none keeps acting after a reset.
			StopAllCoroutines();
		}
		
		protected virtual IEnumerator MainRoutine()
		{
			yield break;
		}
	}
}
