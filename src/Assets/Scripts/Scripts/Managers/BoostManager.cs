/*
 * Runs the animated board effects of boosters and bombs as coroutines hosted on a scene singleton.
 * The static ApplyChipConvert entry points pick random eligible slots, fly newly made chips of one
 * id into them from given transforms, fade the old chips out and swap the new ones in.
 * ActivateExploudeForBomb locks input while the game is not finished, picks a routine by bomb type
 * or by the pair of types in a combo, and waits before unlocking. Those routines spawn a pooled
 * effect, bracket their work with SessionAssistant's animate counter, and build slot sets by shape
 * (line, cross, random share, mask, square, diamond) for DoActionForSlot to match or boost.
 * WaitForSeconds between steps makes slots clear in a staggered order rather than all at once.
 */
namespace Match3Engine
{
    using System.Collections;
    using System.Collections.Generic;
    using DG.Tweening;
    using System;
    using System.Linq;
    using UnityEngine;

    public class BoostManager : MonoSingleton<BoostManager>
    {
        public Color ConvertChipLightColor;

        /// <summary>
        /// Static entry point that does nothing when no BoostManager exists; otherwise the routine
        /// runs as a coroutine on the singleton, so it stops if that object is destroyed or
        /// disabled.
        /// </summary>
        public static void ApplyChipConvert(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            if (MonoSingleton<BoostManager>.HasInstance)
            {
                Instance.StartCoroutine(Instance.ChipConvertRoutine(pos, centerX, centerY, chipId, pointsCount));
            }
        }

        /// <summary>
        /// Same as ApplyChipConvert but starts the Well variant, which filters by Well ids and caps
        /// the conversions at the number of spawn transforms.
        /// </summary>
        public static void ApplyChipConvertWell(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            if (MonoSingleton<BoostManager>.HasInstance)
            {
                Instance.StartCoroutine(Instance.ChipConvertRoutineWell(pos, centerX, centerY, chipId, pointsCount));
            }
        }

        /// <summary>
        /// Picks up to pointsCount random slots and converts their chips to chipId: each new chip
        /// starts at pos[k] and flies to its slot. The old chips fade out and are then replaced.
        /// The slot set is built first with null values so the same slot cannot be picked twice,
        /// and the chips are filled in afterwards. Fewer than pointsCount slots are converted when
        /// GetRandomSlot runs out of candidates.
        /// </summary>
        protected IEnumerator ChipConvertRoutine(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            Slot center = FieldAssistant.main.GetSlot(centerX, centerY);
            if (center == null)
            {
                yield break;
            }
            Dictionary<Slot, Chip> usedSlots = new Dictionary<Slot, Chip>();
            List<GameObject> particles = new List<GameObject>();

            // Collects each distinct Id of the cached Flowerbed items; chips whose id matches one
            // of these are excluded from conversion.
            var ids = new List<int>();
            var flowerbeds = FieldAssistant.main.GetCachedItems(typeof(Flowerbed));
            foreach (Flowerbed item in flowerbeds)
            {
                if (!ids.Contains(item.Id))
                {
                    ids.Add(item.Id);
                }
            }

            // The counter only advances when a slot is accepted, and the loop breaks as soon as no
            // slot is returned, so it cannot spin forever on a full board.
            for (int i = 0; i < pointsCount;)
            {
                Slot s = FieldAssistant.main.GetRandomSlot(
                    (Slot slot) =>
                    {
                        // A candidate must be unused, hold a chip whose id is not a Flowerbed id,
                        // and not be a collection item. The second predicate adds the
                        // CanReplaceChip check; both are passed to GetRandomSlot.
                        return !usedSlots.ContainsKey(slot) && slot.GetChip() && ids.IndexOf(slot.GetChip().id) == -1 && NonCollectionItem(slot.GetChip());
                    },
                    (Slot slot) =>
                    {
                        return SessionAssistant.CanReplaceChip(slot, true, false, false);
                    }
                );
                if (s != null)
                {
                    Chip chip = s.GetChip();
                    // Rechecks the chip after selection and adds the slot with a placeholder value
                    // that is replaced once the new chip is created.
                    if (chip && NonCollectionItem(chip))
                    {
                        usedSlots.Add(s, null);
                        ++i;
                    }
                }
                else
                    break;
            }
            // The matching counter is raised for the whole conversion and lowered only after the
            // final half-second wait at the end.
            MonoSingleton<SessionAssistant>.Instance.matching++;

            int counter = 0;
            // Iterating over a copy of the keys lets the loop assign dictionary values without
            // changing the collection it enumerates.
            var keys = new List<Slot>(usedSlots.Keys);
            foreach (var s in keys) 
            {
                // pos is indexed by the order of the chosen slots, so the first selected slot
                // takes its chip from pos[0], the next from pos[1], and so on.
                usedSlots[s] = FieldAssistant.main.GetNewSimpleChip(s.x, s.y, pos[counter++].position, chipId);
                var r = usedSlots[s].GetComponentInChildren<SpriteRenderer>();
                // The sorting order is raised by 50 so the flying chip draws over the board; the
                // same 50 is subtracted once it settles in the slot.
                r.sortingOrder += 50;
                var g = MonoSingleton<PoolManager>.Instance.FlyParticle_Pool.GetObject().Spawn(position: transform.position);
                g.transform.SetParent(usedSlots[s].transform, false);
                particles.Add(g.gameObject);
            }

            var maxDuration = 0f;

            foreach (KeyValuePair<Slot, Chip> slot in usedSlots)
            {
                // Each chip flies with a random 0 to 360 degree rotation of a half-unit up vector,
                // which gives each flight its own curve. The longest returned duration sets the
                // wait that follows.
                var duration = AnimationAssistant.main.CollectElemFlyTo(slot.Value.transform, slot.Key.transform.position, Utils.Rotate2DVec(Vector3.up * 0.5f, (float)UnityEngine.Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, false, 8f);
                if (duration > maxDuration)
                    maxDuration = duration;
            }

            // The fade of the old chips starts 0.2 s before the slowest flight ends, so the swap
            // overlaps the arrival.
            yield return new WaitForSeconds(maxDuration - 0.2f);

            foreach (var pair in usedSlots)
            {
                // GetChip here still returns the old chip, because the new chips are not set into
                // their slots until the loop further down.
                if (pair.Key.GetChip())
                    pair.Key.GetChip().GetComponentInChildren<SpriteRenderer>().DOColor(Color.clear, 0.4f);
            }

            yield return new WaitForSeconds(0.3f);

            foreach (var g in particles)
            {
                Destroy(g.gameObject);
            }

            // For each pair, the old chip is hidden, then the new chip is set into the slot and
            // its sorting order is put back to normal.
            foreach (KeyValuePair<Slot, Chip> pair in usedSlots)
            {
                if (pair.Key.GetChip())
                {
                    pair.Key.GetChip().HideChip();
                }
                pair.Key.SetChip(pair.Value);
                var r = pair.Value.GetComponentInChildren<SpriteRenderer>();
                r.sortingOrder -= 50;
            }

            yield return new WaitForSeconds(0.5f);

            MonoSingleton<SessionAssistant>.Instance.matching--;
        }

        /// <summary>
        /// True when the game logic does not treat the chip's id as a collection item.
        /// </summary>
        bool NonCollectionItem(Chip chip)
        {
            return !SessionAssistant.logic.CollectionItem(chip.id);
        }

        /// <summary>
        /// Well variant of ChipConvertRoutine. Only chips whose id matches a cached Well are
        /// excluded, and slots beyond the number of spawn transforms are dropped. Flight, fade and
        /// swap timing are the same.
        /// </summary>
        protected IEnumerator ChipConvertRoutineWell(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            Slot center = FieldAssistant.main.GetSlot(centerX, centerY);
            if (center == null)
            {
                yield break;
            }
            Dictionary<Slot, Chip> usedSlots = new Dictionary<Slot, Chip>();
            List<GameObject> particles = new List<GameObject>();

            var ids = new List<int>();
            var wells = FieldAssistant.main.GetCachedItems(typeof(Well));
            foreach (Well item in wells)
            {
                if (!ids.Contains(item.Id))
                {
                    ids.Add(item.Id);
                }
            }

            for (int i = 0; i < pointsCount;)
            {
                Slot s = FieldAssistant.main.GetRandomSlot(
                    (Slot slot) =>
                    {
                        return !usedSlots.ContainsKey(slot) && slot.GetChip() && ids.IndexOf(slot.GetChip().id) == -1;
                    },
                    (Slot slot) =>
                    {
                        return SessionAssistant.CanReplaceChip(slot, true, false, false);
                    }
                );
                if (s != null)
                {
                    Chip chip = s.GetChip();
                    if (chip)
                    {
                        usedSlots.Add(s, null);
                        ++i;
                    }
                }
                else
                    break;
            }
            MonoSingleton<SessionAssistant>.Instance.matching++;

            int counter = 0;
            var keys = new List<Slot>(usedSlots.Keys);
            Debug.Log(pos.Length);
            // Slots after the first pos.Length are removed, so the later loops only touch slots
            // that received a new chip. For example, 5 chosen slots and 3 transforms give 3
            // conversions. The copied key list makes this removal possible while iterating.
            foreach (var s in keys) 
            { 
                if(counter < pos.Length)
                {
                    Debug.Log(pos[counter].position);
                    usedSlots[s] = FieldAssistant.main.GetNewSimpleChip(s.x, s.y, pos[counter].position, chipId);
                    var r = usedSlots[s].GetComponentInChildren<SpriteRenderer>();
                    r.sortingOrder += 50;
                    var g = MonoSingleton<PoolManager>.Instance.FlyParticle_Pool.GetObject().Spawn(position: transform.position);
                    g.transform.SetParent(usedSlots[s].transform, false);
                    particles.Add(g.gameObject);
                    counter++;
                }
                else
                    usedSlots.Remove(s);
            }

            var maxDuration = 0f;

            foreach (KeyValuePair<Slot, Chip> slot in usedSlots)
            {
                var duration = AnimationAssistant.main.CollectElemFlyTo(slot.Value.transform, slot.Key.transform.position, Utils.Rotate2DVec(Vector3.up * 0.5f, (float)UnityEngine.Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, false, 8f);
                if (duration > maxDuration)
                    maxDuration = duration;
            }

            yield return new WaitForSeconds(maxDuration - 0.2f);

            foreach (var pair in usedSlots)
            {
                if (pair.Key.GetChip())
                    pair.Key.GetChip().GetComponentInChildren<SpriteRenderer>().DOColor(Color.clear, 0.4f);
            }

            yield return new WaitForSeconds(0.3f);

            foreach (var g in particles)
            {
                Destroy(g.gameObject);
            }

            foreach (KeyValuePair<Slot, Chip> pair in usedSlots)
            {
                if (pair.Key.GetChip())
                {
                    pair.Key.GetChip().HideChip();
                }
                pair.Key.SetChip(pair.Value);
                var r = pair.Value.GetComponentInChildren<SpriteRenderer>();
                r.sortingOrder -= 50;
            }

            yield return new WaitForSeconds(0.5f);

            MonoSingleton<SessionAssistant>.Instance.matching--;
        }

        /// <summary>
        /// Waits for the routine that matches the bomb's type, then waits 0.5 s more. Input stays
        /// locked throughout unless the logic already reports the game finished. A bomb of any
        /// other type gets only the wait.
        /// </summary>
        public IEnumerator ActivateExploudeForBomb(BombBase bomb)
        {
            bool lockInput = !SessionAssistant.logic.IsFinished;
            if (lockInput)
                ControlAssistant.LockInput();

            if (bomb is BombLine)
            {
                yield return LineBombExploudeRoutine(bomb as BombLine);
            }
            else if(bomb is BombCross)
            {
                yield return CrossBombExploudeRoutine(bomb as BombCross);
            }
            else if(bomb is Tornado)
            {
                yield return TornadoExploudeRoutine(bomb as Tornado);
            }

            yield return new WaitForSeconds(0.5f);
            if (lockInput)
                ControlAssistant.UnlockInput();
        }

        /// <summary>
        /// Combo entry point. With no second bomb, it defers to the single-bomb overload, which
        /// takes its own lock and unlock inside this one. Otherwise, it plays the HUD character
        /// action and the combo appear effect, then picks a routine by the unordered pair of types.
        /// Every combo routine is centred on bombA's slot.
        /// </summary>
        public IEnumerator ActivateExploudeForBomb(BombBase bombA, BombBase bombB)
        {
            bool lockInput = !SessionAssistant.logic.IsFinished;
            if (lockInput)
                ControlAssistant.LockInput();

            if (bombB == null)
            {
                yield return ActivateExploudeForBomb(bombA);
            }
            else
            {
                PlayPanelCharacterAction();
                var eff = MonoSingleton<PoolManager>.Instance.ComboAppearEffect_Pool.GetObject().Spawn(position: bombA.transform.position);
                yield return new WaitForSeconds(0.4f);

                if (bombA is BombLine && bombB is BombLine)
                {
                    yield return Line_Line_BombExploudeRoutine(bombA);
                }
                else if (bombA is BombCross && bombB is BombCross)
                {
                    yield return Cross_Cross_BombExploudeRoutine(bombA);
                }
                else if (bombA is Tornado && bombB is Tornado)
                {
                    yield return Tornado_Tornado_BombExploudeRoutine(bombA);
                }
                else if (
                    (bombA is BombLine && bombB is BombCross) ||
                    (bombA is BombCross && bombB is BombLine)
                )
                {
                    yield return Line_Cross_BombExploudeRoutine(bombA);
                }
                else if (
                    (bombA is BombLine && bombB is Tornado) ||
                    (bombA is Tornado && bombB is BombLine)
                )
                {
                    yield return Line_Tornado_BombExploudeRoutine(bombA);
                }
                else if (
                    (bombA is BombCross && bombB is Tornado) ||
                    (bombA is Tornado && bombB is BombCross)
                )
                {
                    yield return Cross_Tornado_BombExploudeRoutine(bombA);
                }
            }

            yield return new WaitForSeconds(0.5f);
            if (lockInput)
                ControlAssistant.UnlockInput();
        }

        #region Exploude routines
        /// <summary>
        /// Single line bomb: a directional effect (pool 1 for vertical, 0 otherwise) is turned 180
        /// degrees when flipped. A line clear of depth one runs at the bomb's own stagger, and the
        /// effect despawns 1.5 s after the line finishes.
        /// </summary>
        IEnumerator LineBombExploudeRoutine(BombLine bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            var eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[bomb.lineDirection == BombLine.Directions.Vertical ? 1 : 0].GetObject().Spawn(position: bomb.transform.position);
            eff.transform.localRotation = Quaternion.Euler(0f, 0f, bomb.IsFlipped ? 180 : 0);
            if (eff != null)
            {
                // Shifts the effect's render order by -5 times the bomb's row.
                eff.AddToOrder(-5 * bomb.GetChip().parentSlot.slot.y);
            }

            yield return new WaitForSeconds(0.2f);
            yield return LineExplodeRoutine(bomb.GetChip().parentSlot.slot, bomb.lineDirection, BoosterType.Bomb_line, bomb.timeWaitNext);
            if (eff != null)
                eff.Invoke("Despawn", 1.5f);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Single cross bomb: the bomb's prioritySideExplode enum values are converted to ints so
        /// they can index the sides in CrossExplodeRoutine. A 0.7 s tail is held before the animate
        /// counter drops.
        /// </summary>
        IEnumerator CrossBombExploudeRoutine(BombCross bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[2].GetObject().Spawn(position: bomb.transform.position);
            eff.AddToOrder(-5 * bomb.GetChip().parentSlot.slot.y);

            yield return new WaitForSeconds(0.2f);
            yield return CrossExplodeRoutine(bomb.GetChip().parentSlot.slot, bomb.Radius, Array.ConvertAll<BombCross.Directions, int>(bomb.prioritySideExplode, x => (int)x), BoosterType.Bomb_Cross, bomb.timeWaitNext);

            yield return new WaitForSeconds(0.7f);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Single tornado: explodes a random share of the board given by the bomb's percent, using
        /// the bomb's own delay between hits.
        /// </summary>
        IEnumerator TornadoExploudeRoutine(Tornado bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            EffectBase eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[3].GetObject().Spawn(position: bomb.transform.position);
            eff.AddToOrder(-1 * bomb.GetChip().parentSlot.slot.y);

            yield return RandomExplodeRoutine(bomb.GetChip().parentSlot.slot, bomb.percent, BoosterType.Tornado, bomb.timeWaitNext);

            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Two line bombs: the horizontal line is started in parallel and only the vertical one is
        /// awaited, so the horizontal clear can still be running when this routine resumes.
        /// </summary>
        IEnumerator Line_Line_BombExploudeRoutine(BombBase bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            var eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[4].GetObject().Spawn(position: bomb.transform.position);

            float timeWaitNext = 0.2f;
            StartCoroutine(LineExplodeRoutine(bomb.GetChip().parentSlot.slot, BombLine.Directions.Horisontal, BoosterType.Bomb_line, timeWaitNext));

            yield return LineExplodeRoutine(bomb.GetChip().parentSlot.slot, BombLine.Directions.Vertical, BoosterType.Bomb_line, timeWaitNext);
            if (eff != null)
                eff.Invoke("Despawn", 3);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Two cross bombs: explodes a fixed 17-cell pattern around the bomb's slot, one cell every
        /// 0.03 s, after a 0.7 s lead-in. The list starts with the centre, so reversing it makes
        /// the centre cell fire last.
        /// </summary>
        IEnumerator Cross_Cross_BombExploudeRoutine(BombBase bomb)
        {
            int[][] explodeMask = new int[][]
                {
                    new int [2] {0, 0},

                    new int [2] {-1, 0},
                    new int [2] {-2, 1},
                    new int [2] {-1, 1},
                    new int [2] {0, 1},
                    new int [2] {-1, 2},
                    new int [2] {1, 2},
                    new int [2] {1, 1},
                    new int [2] {2, 1},
                    new int [2] {1, 0},
                    new int [2] {2, -1},
                    new int [2] {1, -1},
                    new int [2] {1, -2},
                    new int [2] {0, -1},
                    new int [2] {-1, -2},
                    new int [2] {-1, -1},
                    new int [2] {-2, -1},
                };
            Array.Reverse(explodeMask);

            MonoSingleton<SessionAssistant>.Instance.animate++;
            var eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[5].GetObject().Spawn(position: bomb.transform.position);
            eff.AddToOrder(-5 * bomb.GetChip().parentSlot.slot.y);
            // When the effect carries EffectColliders, they are given the field bounds.
            var colliders = eff.GetComponent<EffectColliders>();
            if (colliders)
                colliders.Setup(FieldAssistant.bounds);

            yield return new WaitForSeconds(0.7f);
            float timeWaitNext = 0.03f;
            yield return MaskExplodeRoutine(bomb.GetChip().parentSlot.slot, explodeMask, BoosterType.Bomb_Cross, timeWaitNext);

            yield return new WaitForSeconds(1.3f);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Two tornadoes: explodes 90% of the random share instead of the bomb's own percent, with
        /// a short 0.03 s stagger.
        /// </summary>
        IEnumerator Tornado_Tornado_BombExploudeRoutine(BombBase bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            var eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[6].GetObject().Spawn(position: bomb.transform.position);
            eff.AddToOrder(-1 * bomb.GetChip().parentSlot.slot.y);

            float percent = 0.9f;
            float timeWaitNext = 0.03f;
            yield return RandomExplodeRoutine(bomb.GetChip().parentSlot.slot, percent, BoosterType.Tornado, timeWaitNext);

            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Line plus cross: runs horizontal and vertical lines of depth 2, so each line is two
        /// slots wide, centred on bombA. Only the vertical one is awaited.
        /// </summary>
        IEnumerator Line_Cross_BombExploudeRoutine(BombBase bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            var eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[7].GetObject().Spawn(position: bomb.transform.position);
            eff.AddToOrder(-1 * bomb.GetChip().parentSlot.slot.y);
            var colliders = eff.GetComponent<EffectColliders>();
            if (colliders)
                colliders.Setup(FieldAssistant.bounds);

            float timeWaitNext = 0.1f;
            StartCoroutine(LineExplodeRoutine(bomb.GetChip().parentSlot.slot, BombLine.Directions.Horisontal, BoosterType.Bomb_line, timeWaitNext, 2));

            yield return LineExplodeRoutine(bomb.GetChip().parentSlot.slot, BombLine.Directions.Vertical, BoosterType.Bomb_line, timeWaitNext, 2);

            yield return new WaitForSeconds(0.25f);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Line plus tornado: explodes a 25% random share, then places powerups in 3 random slots.
        /// Random.Range(1, 3) on ints gives 1 or 2. Their Energy is zeroed, and they are destroyed
        /// later by CollapsePowerups, which is started but not awaited, so the animate counter
        /// drops before they go off.
        /// </summary>
        IEnumerator Line_Tornado_BombExploudeRoutine(BombBase bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            var eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[8].GetObject().Spawn(position: bomb.transform.position);
            eff.AddToOrder(-1 * bomb.GetChip().parentSlot.slot.y);
            yield return RandomExplodeRoutine(bomb.GetChip().parentSlot.slot, 0.25f, BoosterType.Tornado, 0.1f);

            var slotsForReplace = FieldAssistant.main.GetRandomSlots(3, true);
            var chips = new List<Chip>();
            foreach (var s in slotsForReplace)
            {
                Chip newChip = FieldAssistant.main.AddPowerup(s.x, s.y, UnityEngine.Random.Range(1, 3));
                chips.Add(newChip);

                var chipBomb = newChip.GetComponent<BombBase>();
                if (chipBomb != null)
                {
                    chipBomb.Energy = 0;
                }   
            }

            StartCoroutine(CollapsePowerups(chips));
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Cross plus tornado: like the line plus tornado combo, but every placed powerup is of
        /// type 3, and one frame passes between placements.
        /// </summary>
        IEnumerator Cross_Tornado_BombExploudeRoutine(BombBase bomb)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            var eff = MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[9].GetObject().Spawn(position: bomb.transform.position);
            eff.AddToOrder(-1 * bomb.GetChip().parentSlot.slot.y);

            float percent = 0.25f;
            float timeWaitNext = 0.1f;
            yield return RandomExplodeRoutine(bomb.GetChip().parentSlot.slot, percent, BoosterType.Tornado, timeWaitNext);

            var slotsForReplace = FieldAssistant.main.GetRandomSlots(3, true);
            var chips = new List<Chip>();
            foreach (var s in slotsForReplace)
            {
                Chip newChip = FieldAssistant.main.AddPowerup(s.x, s.y, 3);
                chips.Add(newChip);

                var chipBomb = newChip.GetComponent<BombBase>();
                if (chipBomb != null)
                {
                    chipBomb.Energy = 0;
                }
                yield return 0;
            }

            StartCoroutine(CollapsePowerups(chips));
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        /// <summary>
        /// Maps 0, 1, 2, 3, 4, … to +1, -1, +2, -2, +3, …, which alternates sides while moving
        /// outwards. For example, counter 3 gives sign -1 and 3 / 2 + 1 = 2, so -2.
        /// </summary>
        int CalculateMultiplier(int counter)
        {
            int sign = counter % 2 == 0 ? 1 : -1;
            return ((counter / 2) + 1) * sign;
        }

        /// <summary>
        /// Clears a line through the bomb's slot that spreads outwards to both sides, optionally
        /// several slots thick. Vertical moves along x (offset {1, 0}) and Horisontal along y.
        /// depth sets the thickness across the line. maxSize is twice the field height or width, so
        /// the outward steps reach that many slots on each side. Positions off the board give null
        /// slots, which DoActionForSlot ignores.
        /// </summary>
        IEnumerator LineExplodeRoutine(Slot bombSlot, BombLine.Directions direction, BoosterType type, float timeWaitNext = 0.1f, int depth = 1)
        {
            Field currField = FieldAssistant.main.field;

            int[] offset = direction == BombLine.Directions.Vertical ? new int[] { 1, 0 } : new int[] { 0, 1 };
            int sx = bombSlot.x;
            int sy = bombSlot.y;
            bombSlot.ProcessBooster(type);
            int maxSize = (direction == BombLine.Directions.Vertical ? currField.height : currField.width) * 2;
            Slot[,] slotsForExplode = new Slot[maxSize, depth];
            int nx = sx, ny = sy;
            // Row i = 0 is the bomb's own position; row i > 0 is at CalculateMultiplier(i - 1)
            // along the line. So rows 1, 2, 3, 4 sit at +1, -1, +2, -2.
            for (int i = 0; i < maxSize; ++i)
            {
                int startY = 0;
                for (int j = 0; j < depth; ++j)
                {
                    if (i > 0)
                    {
                        int currentMultiplier = CalculateMultiplier(i - 1);
                        nx = sx + offset[0] * currentMultiplier + startY * offset[1];
                        ny = sy + offset[1] * currentMultiplier + startY * offset[0];
                    }
                    else
                    {
                        nx = sx + startY * offset[1];
                        ny = sy + startY * offset[0];
                    }

                    // startY is read before it is updated, so thickness step j uses
                    // CalculateMultiplier(j - 1), or 0 for j = 0. Depth 2 therefore covers offsets
                    // 0 and +1 across the line. Resetting startY per row keeps every row aligned.
                    startY = CalculateMultiplier(j);
                    slotsForExplode[i, j] = FieldAssistant.main.GetSlot(nx, ny);
                }
            }
            for (int i = 0; i < maxSize; ++i)
            {
                // The wait follows each odd row, so rows fire in pairs: rows 0 and 1, then 2 and
                // 3, and so on. That gives one timeWaitNext pause per pair.
                var wait = ((i % 2) != 0 ? true : false);
                for (int j = 0; j < depth; ++j)
                {
                    DoActionForSlot(slotsForExplode[i, j], BoosterType.Bomb_line);
                }
                if (wait)
                    yield return new WaitForSeconds(timeWaitNext);
            }
        }

        /// <summary>
        /// Clears radius slots outwards on each side given by the slot's straightSidesOffsets, one
        /// side at a time in prioritySideExplode order, with a wait after each side. The buffer
        /// holds radius * 4 entries, which fits four sides.
        /// </summary>
        IEnumerator CrossExplodeRoutine(Slot bombSlot, int radius, int[] prioritySideExplode, BoosterType type, float timeWaitNext = 0.1f)
        {
            int[,] offset = bombSlot.straightSidesOffsets;
            int sx = bombSlot.x;
            int sy = bombSlot.y;

            bombSlot.ProcessBooster(type);
            Slot[] slotForExplode = new Slot[radius * 4];
            int ptr = 0;

            const int startRadius = 1;
            for (int j = 0; j < offset.GetLength(0); ++j)
            {
                for (int i = startRadius; i <= radius; ++i)
                {
                    int newX = sx + offset[j, 0] * i;
                    int newY = sy + offset[j, 1] * i;
                    Slot s = FieldAssistant.main.GetSlot(newX, newY);
                    if (s != null)
                    {
                        slotForExplode[ptr] = s;
                    }
                    // ptr advances even when a slot is missing, so side j always occupies indices
                    // j*radius to j*radius + radius - 1. For example, with radius 2, side 1 sits
                    // at 2 and 3.
                    ++ptr;
                }
            }
            foreach (int sideNum in prioritySideExplode)
            {
                for (int j = 0; j < radius; ++j)
                {
                    Slot s = slotForExplode[sideNum * radius + j];
                    if (s != null)
                    {
                        DoActionForSlot(s, BoosterType.Bomb_Cross);
                    }
                }
                yield return new WaitForSeconds(timeWaitNext);
            }
            yield break;
        }

        /// <summary>
        /// Targets a share of the board's simple chips: 40 simple chips at percent 0.25 gives
        /// (int)10 slots. The random slots come from GetRandomSlots and are hit one by one, each
        /// after a timeWaitNext delay.
        /// </summary>
        IEnumerator RandomExplodeRoutine(Slot bombSlot, float percent, BoosterType type, float timeWaitNext = 0.1f)
        {
            int chipsCount = FieldAssistant.main.allSlotsForChip.Count(slot => slot.GetChip() != null && Utils.IsSimpleChip(slot.GetChip().chipType));

            int needChipsCount = (int)(chipsCount * percent);

            bombSlot.ProcessBooster(type);

            var slotsForExplode = new List<Slot>();

            slotsForExplode = FieldAssistant.main.GetRandomSlots(needChipsCount, true, false, true);

            foreach (var s in slotsForExplode)
            {
                yield return new WaitForSeconds(timeWaitNext);
                DoActionForSlot(s, type, true);
            }
            yield break;

        }

        /// <summary>
        /// Clears the (2r+1) by (2r+1) square around the bomb slot, so radius 1 gives 9 cells. It
        /// walks column by column and skips cells with no slot. type goes to the bomb slot, while
        /// every cleared cell receives Dynamite.
        /// </summary>
        IEnumerator SqareExplodeRoutine(Slot bombSlot, int radius, BoosterType type, float timeWaitNext = 0.1f)
        {
            int sx = bombSlot.x;
            int sy = bombSlot.y;
            bombSlot.ProcessBooster(type);

            var slotForExplode = new List<Slot>();

            int startx = sx - radius;
            int starty = sy - radius;
            int endx = sx + radius;
            int endy = sy + radius;

            for (int i = startx; i <= endx; i++)
            {
                for (int j = starty; j <= endy; j++)
                {
                    var viewSlot = FieldAssistant.main.GetSlot(i, j);
                    if (viewSlot != null)
                    {
                        slotForExplode.Add(viewSlot);
                    }
                }
            }

            foreach (var s in slotForExplode)
            {
                DoActionForSlot(s, BoosterType.Dynamite);
                yield return new WaitForSeconds(timeWaitNext);
            }

            yield break;

        }

        /// <summary>
        /// Clears a diamond around the bomb slot. The half-width x grows by one per row above the
        /// centre row and shrinks by one from the centre row on. For radius 2, the rows have 1, 3,
        /// 5, 3 and 1 cells, 13 in total. Each cell receives Lightning.
        /// </summary>
        IEnumerator RhombExplodeRoutine(Slot bombSlot, int radius, BoosterType type, float timeWaitNext = 0.1f)
        {
            int sx = bombSlot.x;
            int sy = bombSlot.y;
            bombSlot.ProcessBooster(type);

            var slotForExplode = new List<Slot>();

            int starty = sy - radius;
            int endy = sy + radius;

            int x = 0;
            for (int j = starty; j <= endy; j++)
            {
                int startx = sx - x;
                int endx = sx + x;

                for (int i = startx; i <= endx; i++)
                {
                    var viewSlot = FieldAssistant.main.GetSlot(i, j);
                    if (viewSlot != null)
                    {
                        slotForExplode.Add(viewSlot);
                    }
                }
                x += j >= sy ? -1 : 1;
            }

            foreach (var s in slotForExplode)
            {
                DoActionForSlot(s, BoosterType.Lightning);
                yield return new WaitForSeconds(timeWaitNext);
            }

            yield break;

        }

        /// <summary>
        /// Clears the slots at the mask's (dx, dy) offsets from the bomb slot, in mask order,
        /// skipping offsets with no slot. It waits timeWaitNext after each one.
        /// </summary>
        IEnumerator MaskExplodeRoutine(Slot bombSlot, int[][] mask, BoosterType type, float timeWaitNext = 0.1f)
        {
            int sx = bombSlot.x;
            int sy = bombSlot.y;
            bombSlot.ProcessBooster(type);

            var slotForExplode = new List<Slot>();

            foreach (var offset in mask)
            {
                int nx = sx + offset[0];
                int ny = sy + offset[1];
                var viewSlot = FieldAssistant.main.GetSlot(nx, ny);
                if (viewSlot != null)
                {
                    slotForExplode.Add(viewSlot);
                }
            }

            foreach (var s in slotForExplode)
            {
                DoActionForSlot(s, type);
                yield return new WaitForSeconds(timeWaitNext);
            }
            yield break;
        }
        #endregion // Exploude routines

        /// <summary>
        /// Applies one hit to a slot, and null slots are ignored. Berry chips are resolved through
        /// ProcessMatch rather than the booster. Any other chip has powerupCombo cleared before
        /// ProcessBooster runs, and an empty slot still gets ProcessBooster.
        /// </summary>
        private void DoActionForSlot(Slot slot, BoosterType type, bool checkNear = false)
        {
            if (slot != null)
            {
                var chip = slot.GetChip();
                if (chip && chip.chipType == "Berry")
                {
                    slot.ProcessMatch(checkNear);
                }
                else
                {
                    if (chip)
                        chip.powerupCombo = false;
                    slot.ProcessBooster(type, checkNear);
                }
            }
        }

        /// <summary>
        /// Waits frame by frame until the session reports it can wait, then raises EventCount once.
        /// It destroys each powerup that still exists, since chips removed in the meantime compare
        /// false and are skipped.
        /// </summary>
        private IEnumerator CollapsePowerups(List<Chip> powerUp)
        {
            while (!MonoSingleton<SessionAssistant>.Instance.CanIWait())
            {
                yield return 0;
            }
            SessionAssistant.EventCount++;

            foreach (var p in powerUp)
            {
                if (p)
                {
                    p.powerupCombo = false;
                    p.DestroyChip();
                }
            }
        }

        /// <summary>
        /// Plays the progress panel's character action only when a HUDController exists.
        /// </summary>
        void PlayPanelCharacterAction()
        {
            if (MonoSingleton<HUDController>.HasInstance)
            {
                var panel = HUDController.GetProgressPanel();
                panel.PlayCharacterAction();
            }
        }
    }
}
