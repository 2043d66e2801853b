/*
 * A fixed chip under one or three covers. Each destroy attempt strips one cover, and only the last
 * lets destruction go on. The kit then reports collectables, leaves its slot and destroys itself.
 * Initialize must run before any hit: it sets the cover count and the locks against matching,
 * falling, swapping and replacing.
 */
using UnityEngine;

namespace Match3Engine
{
    public class GoodsKit : ChipBehaviour
    {
        public enum CoverType
        {
            One,
            Three
        }

        public Slot slot;
        public int[] goods = new int[0];
        public CoverType coverType;
        public GameObject[] covers = new GameObject[0];

        private Chip _chip;
        private int _coversLeft;

        private void Awake()
        {
            _chip = GetComponent<Chip>();
            _chip.chipType = "GoodsKit";
            _chip.DestroyPredicate += HitCover;
            _chip.DestroyChipAction += Open;
        }

        public override Chip GetChip()
        {
            return _chip;
        }

        public void Initialize()
        {
            _coversLeft = coverType == CoverType.One ? 1 : 3;
            _chip.friable = true;
            _chip.lockMatch = true;
            _chip.lockReplace = true;
            _chip.lockGravity = true;
            _chip.lockSwap = true;
            UpdateCovers();
        }

        private void UpdateCovers()
        {
            for (int i = 0; i < covers.Length; i++)
            {
                if (covers[i] != null)
                {
                    // Cover i shows while i is below the covers left, so with 2 left, covers 0 and
                    // 1 stay visible.
                    covers[i].SetActive(i < _coversLeft);
                }
            }
        }

        private bool HitCover()
        {
            _coversLeft--;
            UpdateCovers();
            MonoSingleton<PoolManager>.Instance.GoodsKitCoverEffect_Pool.GetObject().Spawn(null, transform.position);
            AudioAssistant.Shot("GoodsKitCrush", 0.5f);
            // With Three, hits leave 2, 1, then 0 covers, so only the third hit returns true; any
            // later hit also returns true.
            return _coversLeft <= 0;
        }

        private void Open()
        {
            MonoSingleton<PoolManager>.Instance.GoodsKitBaseEffect_Pool.GetObject().Spawn(null, transform.position);
            var logic = SessionAssistant.logic;
            if (logic != null)
            {
                // Reports the kit itself as collect id 18, then each good with a non-negative id;
                // negative entries are skipped.
                logic.Collect(new CollectItemData { id = 18, item = transform, bornPos = transform.position, upScale = 0.7f });
                foreach (var good in goods)
                {
                    if (good >= 0)
                    {
                        logic.Collect(new CollectItemData { id = good, item = transform, bornPos = transform.position, upScale = 0.7f });
                    }
                }
            }
            // Clears the slot's kit only if the slot still points to this one.
            if (slot != null && slot.GetGoodsKit() == this)
            {
                slot.SetGoodsKit(null);
            }
            _chip.ParentRemove();
            Destroy(gameObject);
        }
    }
}
