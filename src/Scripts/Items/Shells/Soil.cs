/*
 * A shell that covers a chip and locks it from swaps, matches and replacement. It loses one power
 * level per session event when hit by a match inside it, a match next to it or an explosion.
 * Initialize saves the chip's lock flags, raises the chip's draw order and adds an overlay. When
 * power reaches zero, the flags and draw order are restored and the shell destroys itself. Update
 * rechecks neighbours after board changes so the bordered tile shows edges toward cells that are
 * not soil.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
    public class Soil : Shell
    {
        public Sprite chipOverlay;
        public float chipScale = 1.0f;
        protected BorderedTile _tile;

        protected SpriteRenderer _midSr;
        protected SpriteRenderer _topSr;

        protected bool _defChipLockMatch;
        
        void Awake()
        {
            FieldAssistant.main.CacheItem(this);
            _chip = GetComponent<Chip>();
            _sr = GetComponent<SpriteRenderer>();
            _tile = GetComponent<BorderedTile>();
            _eventCountBorn = SessionAssistant.EventCount;
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        string prevAnim;

        int _prevChangesId;
        bool _updateBorders;
        float _nextUpdateTime;

        void Update()
        {
            // The session's changes counter marks board edits, and a new value schedules a border
            // refresh.
            if (_prevChangesId != SessionAssistant.Instance.changes)
            {
                _prevChangesId = SessionAssistant.Instance.changes;
                _updateBorders = true;
            }

            // Refreshes run at most once every 0.2 seconds and are delayed by 0.1 seconds, so
            // several changes close together produce a single refresh.
            if (_updateBorders && Time.time > _nextUpdateTime)
            {
                _updateBorders = false;
                _nextUpdateTime = Time.time + .2f;
                InvokeHelper.Invoke(DetectBorders, 0.1f);
            }
            if (_chip != null)
                transform.position = _chip.transform.position;
        }

        public override void SetChip(Chip chip)
        {
            _chip = chip;
            transform.SetParent(chip.transform, false);
            Initialize();
        }

        public override void Initialize()
        {
            if (_chip)
            {
                // The chip's own lock flags are saved before locking so they can be restored when
                // the soil breaks.
                _defChipLockSwap = _chip.lockSwap;
                _defChipLockMatch = _chip.lockMatch;
                _defChipLockReplace = _chip.lockReplace;
                _chip.lockSwap = true;
                _chip.lockMatch = true;
                _chip.lockReplace = true;
                // Chips with id 20 keep their draw order and get no overlay.
                if (_chip.id != 20)
                {

                    int sortingOrder = 0;

                    // The shell, a child of the chip, is deactivated so the active-only searches
                    // skip its own renderers. Every other chip sprite and particle renderer is
                    // raised by 40 in sorting order, and the overlay goes one above the highest
                    // sprite; for example, a highest order of 5 becomes 45 and the overlay sits at
                    // 46.
                    gameObject.SetActive(false);

                    foreach (var spriteRenderer in _chip.GetComponentsInChildren<SpriteRenderer>(false))
                    {
                        spriteRenderer.sortingOrder += 40;
                        if(spriteRenderer.sortingOrder > sortingOrder)
                            sortingOrder = spriteRenderer.sortingOrder;
                    }
                    foreach (var particleSystem in _chip.GetComponentsInChildren<ParticleSystem>(false))
                    {
                        particleSystem.GetComponent<Renderer>().sortingOrder += 40;
                    }

                    gameObject.SetActive(true);
                    
                    {
                        Animation anim = _chip.GetComponentInChildren<Animation>();

                        anim.Play("LockedAnim");

                        _midSr = Utils.CreateChildSprite(transform, "MidSr", sortingOrder + 1);
                        _midSr.sprite = chipOverlay;
                    }
                }
            }
            SetPower(power);
            DetectBorders();
        }

        
        public override void SetPower(int power)
        {
            // Power is floored at zero. Above 1, a top sprite shows sprites[power - 2]; for
            // example, power 3 uses sprites[1]. At power 1 or 0 the top sprite is removed.
            this.power = Mathf.Max(0, power);
            if (this.power > 1)
            {
                if (_topSr == null)
                {
                    _topSr = Utils.CreateChildSprite(transform, "TopSr", _sr.sortingOrder + 2);
                }
                _topSr.sprite = sprites[this.power - 2];
            }
            else
            {
                if (_topSr)
                {
                    Destroy(_topSr);
                }
            }
        }
        
        public override bool ProcessMatchIn()
        {
            StartCoroutine(TryDestroyFunction());
            // TryDestroyFunction has no yield before its end, so StartCoroutine runs it to
            // completion first and power here is already lowered. The result is false only for a
            // bonus chip with power 1 or less.
            return GetChip().bonus != Chip.BonusType.Bonus || power > 1;
        }

        public override bool ProcessExplodeIn()
        {
            StartCoroutine(TryDestroyFunction());
            return GetChip().bonus != Chip.BonusType.Bonus || power > 1;
        }

        public override bool ProcessMatchNear(Chip near)
        {
            if (GetChip() == null)
                return false;
            
            StartCoroutine(TryDestroyFunction());
            return GetChip().bonus != Chip.BonusType.Bonus || power > 1;
        }

        protected override IEnumerator TryDestroyFunction()
        {
            // Only one power level is lost per session event count, and a shell never loses power
            // during the event count in which it was created.
            if (_eventCountBorn != SessionAssistant.EventCount && power > 0)
            {
                _eventCountBorn = SessionAssistant.EventCount;

                SetPower(power - 1);

                MonoSingleton<PoolManager>.Instance.SoilCrushEffect_Pool.GetObject().Spawn(null, transform.position);
                AudioAssistant.Shot(CrushSoundName, 0.5f);

                if (power == 0)
                {
                    _chip.lockSwap = _defChipLockSwap;
                    _chip.lockMatch = _defChipLockMatch;
                    _chip.lockReplace = _defChipLockReplace;

                    // At zero power, the chip gets its saved locks back and is unlinked from this
                    // shell before the 40 added to its sorting order is removed.
                    _chip.shell = null;

                    if (_chip.id != 20)
                    foreach (var spriteRenderer in _chip.GetComponentsInChildren<SpriteRenderer>())
                    {
                        spriteRenderer.sortingOrder -= 40;
                    }

                    if (_chip.id != 20)
                    foreach (var particleSystem in _chip.GetComponentsInChildren<ParticleSystem>(false))
                    {
                        particleSystem.GetComponent<Renderer>().sortingOrder -= 40;
                    }

                    gameObject.SetActive(false);

                    {
                        _chip.GetComponentInChildren<Animation>().Play("IdleAnim");
                        
                        Destroy(gameObject);
                    }
                }
            }
            yield break;
        }

        private void DetectBorders()
        {
            if (_chip == null || _chip.parentSlot == null)
            {
                return;
            }

            Slot slot = _chip.parentSlot.slot;
            foreach (var kvp in Utils.DirMap)
            {
                var dir = kvp.Value;
                Slot nextSlot = FieldAssistant.main.GetSlot(slot.x + dir[0], slot.y + dir[1]);
                if (nextSlot != null && nextSlot.GetChip() != null)
                {
                    // A side is marked true when the neighbouring slot is missing or empty, or
                    // when its chip is neither id 12 nor covered by soil.
                    _tile.Env[kvp.Key] = nextSlot.GetChip().id != 12 && (nextSlot.GetChip().shell == null || !(nextSlot.GetChip().shell is Soil));
                }
                else
                {
                    _tile.Env[kvp.Key] = true;
                }
            }
            _tile.UpdateState();
        }
    }
}
