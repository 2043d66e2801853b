/*
 * Turns a press on the field into a game action. Update maps the press to the nearest slot and
 * hands it to TapSlot, which tries these in order: applying a booster picked from a chip, applying
 * a selected field booster, selecting a booster chip, firing a powerup, and blasting the connected
 * group in BlastRoutine. The guards read SessionAssistant state and the swap lock shared with
 * ControlAssistant.cs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public partial class ControlAssistant
    {
        /// <summary>
        /// These are the boosters applied by tapping a slot; TapSlot applies the first selected one
        /// in this order.
        /// </summary>
        private static readonly BoosterType[] FieldBoosters =
        {
            BoosterType.Lasso, BoosterType.MowingMachine, BoosterType.Bull, BoosterType.Mole, BoosterType.Mill, BoosterType.Beehive
        };

        private void Update()
        {
            if (!Input.GetMouseButtonDown(0) || IsInputLocked() || !SessionAssistant.IsPlaying || FieldAssistant.main == null)
            {
                return;
            }
            // a field booster reaches every slot, also those a tutorial step leaves closed ("Now tap a fruit")
            var logic = SessionAssistant.logic;
            var slot = FindSlot(FieldCamera.ScreenToWorldPoint(Input.mousePosition), logic != null && Array.Exists(FieldBoosters, logic.IsBoosterSelected));
            if (slot != null)
            {
                TapSlot(slot);
            }
        }

        private static Slot FindSlot(Vector3 point, bool anySlot)
        {
            Slot best = null;
            // The search starts at half a slot spacing, so a press between slots or off the field
            // finds nothing.
            var bestDistance = FieldAssistant.main.slotOffset * 0.5f;
            foreach (var slot in FieldAssistant.main.allSlots)
            {
                if (slot == null)
                {
                    continue;
                }
                var slotCollider = slot.GetComponent<Collider2D>();
                // A slot with a disabled collider is skipped unless a field booster is selected.
                if (slotCollider != null && !slotCollider.enabled && !anySlot)
                {
                    continue;
                }
                var delta = slot.transform.position - point;
                // Each cell is a square measured by the larger axis offset: with spacing 1, a
                // press 0.3 right and 0.2 up gives 0.3, which is within 0.5; on a tie the later
                // slot wins.
                var distance = Mathf.Max(Mathf.Abs(delta.x), Mathf.Abs(delta.y));
                if (distance <= bestDistance)
                {
                    bestDistance = distance;
                    best = slot;
                }
            }
            return best;
        }

        public static bool TapSlot(Slot slot)
        {
            var logic = SessionAssistant.logic;
            var session = MonoSingleton<SessionAssistant>.Instance;
            if (logic == null || session == null)
            {
                return false;
            }
            var chip = slot.GetChip();
            var applier = chip != null ? chip.ChipBehaviour as IBoostApplierChip : null;
            // Tapping the very chip the pending booster came from falls through to the checks
            // below instead of applying it.
            if (logic.SelectedBoosterSourceChip != null && applier != logic.SelectedBoosterSourceChip)
            {
                return logic.ApplyChipBooster(slot);
            }
            foreach (var booster in FieldBoosters)
            {
                if (logic.IsBoosterSelected(booster))
                {
                    return logic.ApplyBoost(booster, slot);
                }
            }
            // The swap lock holds only while some booster is selected; the first tap with none
            // selected releases it.
            if (_swapLocked && !AnyBoosterSelected(logic))
            {
                _swapLocked = false;
            }
            if (_swapLocked || !session.CanIBlast() || chip == null || chip.destroing || SessionAssistant.IsSlotLocked(slot))
            {
                return false;
            }
            if (applier != null)
            {
                session.SelectBoosterChip(applier);
                return true;
            }
            if (chip.powerup != Chip.PowerupType.None)
            {
                // A powerup chip is destroyed by a single tap and costs one move.
                SessionAssistant.EventCount++;
                chip.DestroyChip();
                SessionAssistant.MovesCount--;
                return true;
            }
            var way = slot.FindWayForSlot();
            if (way == null)
            {
                AudioAssistant.Shot("NoMatch", 0.5f);
                return false;
            }
            session.StartCoroutine(BlastRoutine(slot, way));
            return true;
        }

        private static bool AnyBoosterSelected(LevelLogic logic)
        {
            // This checks every booster type, not just the field boosters.
            foreach (BoosterType type in Enum.GetValues(typeof(BoosterType)))
            {
                if (logic.IsBoosterSelected(type))
                {
                    return true;
                }
            }
            return false;
        }

        private static IEnumerator BlastRoutine(Slot tapped, List<Slot> way)
        {
            var session = MonoSingleton<SessionAssistant>.Instance;
            var powerup = FieldAssistant.main.GetBonusExploidTypeForWayCount(way.Count);
            // matching stays raised for the whole routine, including the wait below.
            session.matching++;
            SessionAssistant.EventCount++;
            SlotForChip.MatchTiles(way.Count);
            foreach (var slot in way)
            {
                var chip = slot.GetChip();
                if (chip != null)
                {
                    // The flag is set before ProcessMatch, so the chips know they collapse into a
                    // powerup; a positive powerup value means the group earned one.
                    chip.isCollapsedIntoBooster = powerup > 0;
                }
            }
            foreach (var slot in way)
            {
                slot.ProcessMatch(true);
            }
            SessionAssistant.MovesCount--;
            if (powerup > 0)
            {
                var pool = MonoSingleton<PoolManager>.Instance;
                foreach (var slot in way)
                {
                    var chip = slot.GetChip();
                    // Each other chip that collapses sends a flying effect to the tapped slot in
                    // 0.2 s.
                    if (slot != tapped && chip != null && chip.collapseToPowerup)
                    {
                        var fly = pool.FlyCollapseToBooster_Pool.GetObject().Spawn(null, slot.transform.position);
                        AnimationAssistant.main.CollectChipFlyTo(fly.transform, tapped.transform.position, 0.2f);
                    }
                }
                var timeout = Time.time + 1f;
                // Waits for the tapped chip to finish being destroyed, for at most 1 s, before the
                // powerup is placed at its coordinates.
                while (tapped.GetChip() != null && tapped.GetChip().destroing && Time.time < timeout)
                {
                    yield return null;
                }
                pool.CollapseIntoBoosterEffect_Pool.GetObject().Spawn(null, tapped.transform.position);
                AudioAssistant.Shot("CreateBomb", 0.5f);
                FieldAssistant.main.AddPowerup(tapped.x, tapped.y, powerup);
            }
            session.matching--;
        }
    }
}
