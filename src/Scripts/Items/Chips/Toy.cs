/*
 * A toy chip that cannot be matched, destroyed or replaced, and that leaves the board only through
 * collection. Each frame, Update checks whether the toy rests exactly on a slot with a collector
 * while gravity is allowed, and if so starts a collect routine; a failed collection frees it to
 * retry later. It is tracked in the field's toy list for its id: added on pool exit, removed on
 * pool entry or destruction.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
    public class Toy : ChipBehaviour
    {
        public TweenSet FlySet;
        
        public SpriteRenderer Sr;
        public Sprite[] sprites;

        Chip chip;

        public Spine.Unity.SkeletonAnimation Skeleton;
        
        void Awake()
        {
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
            chip = GetComponent<Chip>();
            chip.lockDestroy = true;
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.chipType = "Toy";
            chip.bonus = Chip.BonusType.Bonus;
            chip.DestroyChipAction += delegate()
            {
                // Destroy requests only clear the destroying flag, so matches and explosions leave
                // the toy in place.
                DestroyChipFunction();
            };
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                chip.HideChipAction += delegate ()
                {
                    Debug.LogError("Hide Toy chip!");
                };
            }
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.allToys[chip.id].Remove(this);
        }

        static System.Action cachedAction;

        void LateUpdate()
        {
            var tr = chip.artRoot.transform;
            var pos = tr.position;
            // Sets depth from height, so each height gets its own depth; for example, y = 3 gives
            // z = 0.03.
            pos.z = 0.01f * pos.y;
            tr.position = pos;
        }

        void Update()
        {
            // The collect routine sets matching to true at its start, which keeps later frames
            // from starting it again.
            if (chip.parentSlot && transform.position == chip.parentSlot.transform.position
                && !chip.swappingAnim && !matching
                && chip.parentSlot.slot && chip.parentSlot.slot.GetCollector()
                && SessionAssistant.Instance.CanIGravity())
            {
                StartCoroutine(CollectChipFunction());
            }
        }

        public override Chip GetChip()
        {
            return chip;
        }

        public void DestroyChipFunction()
        {
            chip.destroing = false;
        }

        private IEnumerator CollectChipFunction()
        {
            matching = true;
            yield return null;

            CollectLevelLogic logic = SessionAssistant.logic;
            CollectItemData collect_data = new CollectItemData 
            { 
                id = chip.id,
                item = transform, 
                bornPos = Skeleton.transform.position,
                upScale = 0.7f
            };
            // If collection fails, matching is reset so that Update on a later frame can try
            // again.
            if (logic.Collect(collect_data))
            {
                matching = false;
                chip.ParentRemove();
                Despawn();
                yield break;
            }
            AudioAssistant.Shot("ToyBottom", 0.5f);

            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("<color=red>Error - Not Collect Toy!</color>");
            }
            matching = false;
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            matching = false;
            chip.animController.Stop();
            StopAllCoroutines();
            FieldAssistant.main.allToys[chip.id].Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            // Locks and bonus type are set again on every pool exit, the same as on Awake.
            chip.lockDestroy = true;
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.bonus = Chip.BonusType.Bonus;
            chip.animController.Play("FadeInAnim");
            FieldAssistant.main.allToys[chip.id].Add(this);
        }
    }
}
