/*
 * Implements an overlay that attaches to a chip and locks its destroy, swap and replace flags
 * while it still has power. Each match or explosion hit costs one power, at most once per session
 * event. At zero power it restores the chip's saved flags, clears chip.shell if that points to it,
 * and destroys itself. Sprites are indexed by power, and MaxPower is the sprite count.
 */
using UnityEngine;
using System.Collections;
using Match3Engine;

namespace Match3Engine {
	public class Shell : MonoBehaviour {
		public string CrushEffectName;
		public string CrushSoundName;
		
		public Sprite[] sprites;
		public int power = 0;
		public bool blocker = false;

		protected SpriteRenderer _sr;
		protected Chip _chip;
		
		protected int _eventCountBorn;

		protected bool _defChipLockSwap;
		protected bool _defChipLockDestroy;
		protected bool _defChipLockReplace;

		void Awake() {
			FieldAssistant.main.CacheItem(this);
			_sr = GetComponent<SpriteRenderer>();
			_eventCountBorn = SessionAssistant.EventCount;
		}

		void OnDestroy() {
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public int MaxPower {
			get {
				return sprites.Length;
			}
		}

		/// <summary>
		/// Saves the chip's current flags before locking them so they can be restored at zero
		/// power. Does nothing when no chip is set.
		/// </summary>
		public virtual void Initialize() {
			if (!_chip) {
				return;
			}
			_defChipLockDestroy = _chip.lockDestroy;
			_defChipLockSwap = _chip.lockSwap;
			_defChipLockReplace = _chip.lockReplace;
			_chip.lockDestroy = true;
			_chip.lockSwap = true;
			_chip.lockReplace = true;
		}

		/// <summary>
		/// SetChip must run before any hit, because TryDestroyFunction uses _chip.
		/// </summary>
		public virtual void SetChip(Chip chip) {
			_chip = chip;
			if (chip.shellRoot != null) {
				transform.SetParent(chip.shellRoot, false);
			}
			else {
				transform.SetParent(chip.transform, false);
			}
			Initialize();
		}

		public virtual Chip GetChip() {
			return _chip;
		}
		
		/// <summary>
		/// Negative powers clamp to 0. At power 0 the sprite is left unchanged.
		/// </summary>
		public virtual void SetPower(int power) {
			this.power = Mathf.Max(0, power);
			if (this.power > 0) {
				_sr.sprite = sprites[this.power - 1];
			}
		}
		
		public virtual bool ProcessMatchIn() {
			StartCoroutine(TryDestroyFunction());
			return true;
		}
		
		/// <summary>
		/// Near matches only count for friable chips.
		/// </summary>
		public virtual bool ProcessMatchNear(Chip near) {
			if (!GetChip() || !GetChip().friable) {
				return false;
			}
			StartCoroutine(TryDestroyFunction());
			return true;
		}

		/// <summary>
		/// _eventCountBorn starts at the Awake event, so a new shell ignores hits in that event,
		/// and repeated hits in one event count once. Example with power 2: a hit in event 7 drops
		/// it to 1, another hit in event 7 is ignored, and a hit in event 8 drops it to 0 and
		/// removes the shell.
		/// </summary>
		protected virtual IEnumerator TryDestroyFunction() {
			if (_eventCountBorn == SessionAssistant.EventCount || power <= 0) {
				yield break;
			}
			_eventCountBorn = SessionAssistant.EventCount;

			SetPower(power - 1);

			GameObject effect = ContentAssistant.main.GetItem(CrushEffectName);
			effect.transform.position = transform.position;

			AudioAssistant.Shot(CrushSoundName, 0.5f);

			if (power == 0) {
				_chip.lockDestroy = _defChipLockDestroy;
				_chip.lockSwap = _defChipLockSwap;
				_chip.lockReplace = _defChipLockReplace;
				if (_chip.shell == this) {
					_chip.shell = null;
				}
				Destroy(gameObject);
			}
		}
		
		public virtual bool ProcessExplodeIn() {
			StartCoroutine(TryDestroyFunction());
			return true;
		}
	}
}
