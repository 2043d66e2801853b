/*
 * One cell of the match-3 field at (x, y). It keeps a reference to each layer that sits on it
 * (chip, block, lock, blister, honey, jelly and others) and routes hits to them. Setting gravity,
 * locked, passable, the block or the obstacle calls SlotGravity.Reshading. FindWayForSlot and
 * FindWayForPowerup flood out from this slot through neighbours not cut off by walls, and return a
 * connected group only if it has at least two slots. ProcessMatch, ProcessExplode and
 * ProcessBooster hit this slot's layers and can pass a near-match to the four neighbours; a
 * neighbour ignores a second near-match in the same event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Slot : MonoBehaviour
    {
        public int x;
        public int y;

        /// <summary>
        /// Above zero, it keeps the slot out of collected ways. FindWayForPowerup checks it
        /// directly; CanJoinWay reaches it through the chip's parent slot.
        /// </summary>
        [NonSerialized] public int waitChip;

        public readonly int[,] straightSidesOffsets = { { 1, 0 }, { 0, 1 }, { -1, 0 }, { 0, -1 } };

        private bool _gravity = true;
        private bool _locked;
        private bool _passable;
        /// <summary>
        /// The SessionAssistant.EventCount at which this slot last took a near-match. A second
        /// near-match in the same event is ignored.
        /// </summary>
        private int _nearHitEvent = -1;

        private SlotForChip _slotForChip;
        private Block _block;
        private Lock _lock;
        private Blister _blister;
        private Honey _honey;
        private Jelly _jelly;
        private Collector _collector;
        private Portal _portal;
        private GoodsKit _goodsKit;
        private Obstacle _obstacle;
        private Transporter _transporter;
        private BeehivePart _beehivePart;

        public bool gravity
        {
            get { return _gravity; }
            set { _gravity = value; SlotGravity.Reshading(); }
        }

        public bool locked
        {
            get { return _locked; }
            set { _locked = value; SlotGravity.Reshading(); }
        }

        public bool passable
        {
            get { return _passable; }
            set { _passable = value; SlotGravity.Reshading(); }
        }

        public SlotForChip slotForChip
        {
            // The component is found on first use, or added if the object has none, so GetChip and
            // SetChip always have a component to call.
            get
            {
                if (_slotForChip == null)
                {
                    _slotForChip = GetComponent<SlotForChip>();
                    if (_slotForChip == null)
                    {
                        _slotForChip = gameObject.AddComponent<SlotForChip>();
                    }
                }
                return _slotForChip;
            }
        }

        public Slot topSlot { get { return this[Side.Top]; } }
        public Slot bottomSlot { get { return this[Side.Bottom]; } }
        public Slot leftSlot { get { return this[Side.Left]; } }
        public Slot rightSlot { get { return this[Side.Right]; } }

        public Slot this[Side side]
        {
            get
            {
                // Null while no field exists. This lookup does not check walls; GetNeighbour adds
                // that check.
                return FieldAssistant.main == null ? null : FieldAssistant.main.GetNearSlot(x, y, side);
            }
        }

        public void Initialize()
        {
            // The getter above guarantees slotForChip, so this adds SlotGravity only when it is
            // missing. Reshading runs in either case.
            if (slotForChip != null && GetComponent<SlotGravity>() == null)
            {
                gameObject.AddComponent<SlotGravity>();
            }
            SlotGravity.Reshading();
        }

        private void OnDestroy()
        {
            if (FieldAssistant.main != null)
            {
                // The slot leaves the field's allSlots list when destroyed, so no destroyed slot
                // stays listed.
                FieldAssistant.main.allSlots.Remove(this);
            }
        }

        /// <summary>
        /// Walls are kept in two grids: wallsH[x, y] is the wall above (x, y), and wallsV[x, y] is
        /// the wall to its right. Bottom and left read the neighbour's entry. For example, slot (2,
        /// 3) reads Top at wallsH[2, 3] and Bottom at wallsH[2, 2]. At y = 0, Bottom is false
        /// without indexing y - 1.
        /// </summary>
        public bool IsWall(Side side)
        {
            var field = FieldAssistant.main.field;
            switch (side)
            {
                case Side.Top: return y + 1 < field.height && field.wallsH[x, y];
                case Side.Bottom: return y > 0 && field.wallsH[x, y - 1];
                case Side.Right: return x + 1 < field.width && field.wallsV[x, y];
                default: return x > 0 && field.wallsV[x - 1, y];
            }
        }

        public Slot GetNeighbour(Side side)
        {
            // Null across a wall, or where the field gives no neighbour.
            return IsWall(side) ? null : this[side];
        }

        public Chip GetChip() { return slotForChip.GetChip(); }
        public void SetChip(Chip chip) { slotForChip.SetChip(chip); }

        public Block GetBlock() { return _block; }
        public void SetBlock(Block block) { _block = block; SlotGravity.Reshading(); }
        public Lock GetLock() { return _lock; }
        public void SetLock(Lock value) { _lock = value; }
        public Blister GetBlister() { return _blister; }
        public void SetBlister(Blister value) { _blister = value; }
        public Honey GetHoney() { return _honey; }
        public void SetHoney(Honey value) { _honey = value; }
        public Jelly GetJelly() { return _jelly; }
        public void SetJelly(Jelly value) { _jelly = value; }
        public Collector GetCollector() { return _collector; }
        public void SetCollector(Collector value) { _collector = value; }
        public Portal GetPortal() { return _portal; }
        public void SetPortal(Portal value) { _portal = value; }
        public GoodsKit GetGoodsKit() { return _goodsKit; }
        public void SetGoodsKit(GoodsKit value) { _goodsKit = value; }
        public Obstacle GetObstacle() { return _obstacle; }
        public void SetObstacle(Obstacle value) { _obstacle = value; SlotGravity.Reshading(); }
        public Transporter GetTransporter() { return _transporter; }
        public void SetTransporter(Transporter value) { _transporter = value; }
        public BeehivePart GetBeehivePart() { return _beehivePart; }
        public void SetBeehivePart(BeehivePart value) { _beehivePart = value; }

        public Shell GetShell()
        {
            var chip = GetChip();
            return chip != null ? chip.shell : null;
        }

        public static int MatchColor(Chip chip)
        {
            // Timer tiles compare by id % 60 and other ids as they are. So if 63 is a timer id, it
            // has the same colour as a chip with id 3.
            if (Utils.IsTimerTile(chip.id))
            {
                return chip.id % 60;
            }
            return chip.id;
        }

        private bool CanJoinWay(Chip origin, Chip chip)
        {
            // A chip joins only when it is idle: not lockMatch, destroying, matching or moving. It
            // must also have no power-up, share the origin's colour, and sit in a slot that is not
            // waiting and has no honey.
            return chip != null && !chip.lockMatch && !chip.destroing && !chip.matching && !chip.move
                && chip.powerup == Chip.PowerupType.None && MatchColor(chip) == MatchColor(origin)
                && chip.parentSlot.slot.waitChip <= 0 && chip.parentSlot.slot.GetHoney() == null;
        }

        public List<Slot> FindWayForSlot()
        {
            var origin = GetChip();
            // The origin must itself be a standard or timer tile that could join. Otherwise there
            // is no way.
            if (origin == null || !(Utils.IsStandardTile(origin.id) || Utils.IsTimerTile(origin.id)) || !CanJoinWay(origin, origin))
            {
                return null;
            }
            var way = Collect(s => CanJoinWay(origin, s.GetChip()));
            // A lone chip is not a way: fewer than two connected slots gives null.
            return way.Count >= 2 ? way : null;
        }

        public List<Slot> FindWayForPowerup(Chip.PowerupType type)
        {
            var origin = GetChip();
            if (origin == null || origin.powerup != type)
            {
                return null;
            }
            // The origin counts even while it is being destroyed; other power-ups of this type
            // must not be.
            var way = Collect(s => s.GetChip() != null && s.GetChip().powerup == type && s.waitChip <= 0 && (s.GetChip() == origin || !s.GetChip().destroing));
            return way.Count >= 2 ? way : null;
        }

        private List<Slot> Collect(Predicate<Slot> joins)
        {
            // A breadth-first fill in which way is both the result and the queue. It grows while i
            // walks it, and Contains adds each slot only once. The start slot is added without
            // being tested by joins.
            var way = new List<Slot> { this };
            for (int i = 0; i < way.Count; i++)
            {
                foreach (var side in Utils.straightSides)
                {
                    var next = way[i].GetNeighbour(side);
                    if (next != null && !way.Contains(next) && joins(next))
                    {
                        way.Add(next);
                    }
                }
            }
            return way;
        }

        public void ProcessMatch(bool checkNear)
        {
            // The chip is read before any layer reacts, so ProcessNearSlots gets the chip as it
            // was.
            var chip = GetChip();
            var absorbed = false;
            // A lock or blister that reports absorbing the match keeps the chip from being
            // matched. Jelly is hit too, but its answer does not shield the chip.
            if (_lock != null)
            {
                absorbed = _lock.ProcessMatchIn();
            }
            if (_blister != null)
            {
                absorbed |= _blister.ProcessMatchIn();
            }
            if (_jelly != null)
            {
                _jelly.ProcessMatchIn();
            }
            if (chip != null && !absorbed)
            {
                chip.ProcessMatchIn();
            }
            if (checkNear)
            {
                ProcessNearSlots(chip);
            }
        }

        public void ProcessExplode()
        {
            ProcessHit(null);
        }

        public void ProcessBooster(BoosterType type, bool checkNear = false)
        {
            // The lasso on a beehive part goes to the part alone; the slot's other layers are
            // untouched.
            if (_beehivePart != null && type == BoosterType.Lasso)
            {
                _beehivePart.ProcessBooster(type);
                return;
            }
            var chip = GetChip();
            ProcessHit(type);
            if (checkNear)
            {
                ProcessNearSlots(chip);
            }
        }

        /// <summary>
        /// Each call delivers one hit to the topmost layer, in the order honey, lock, blister,
        /// block, and any of these stops it there. Jelly does not stop it: on a slot without those
        /// layers, both jelly and chip are hit. Only honey and lock tell a booster apart from an
        /// explosion (null).
        /// </summary>
        private void ProcessHit(BoosterType? booster)
        {
            if (_honey != null)
            {
                if (booster.HasValue)
                {
                    _honey.ProcessBooster(booster.Value);
                }
                else
                {
                    _honey.ProcessExplodeIn();
                }
                return;
            }
            if (_lock != null)
            {
                if (booster.HasValue)
                {
                    _lock.ProcessBooster(booster.Value);
                }
                else
                {
                    _lock.ProcessExplodeIn();
                }
                return;
            }
            if (_blister != null)
            {
                _blister.ProcessExplodeIn();
                return;
            }
            if (_block != null)
            {
                _block.TryCrush();
                return;
            }
            if (_jelly != null)
            {
                _jelly.ProcessExplodeIn();
            }
            var chip = GetChip();
            if (chip != null)
            {
                chip.ProcessExplodeIn();
            }
        }

        private void ProcessNearSlots(Chip near)
        {
            foreach (var side in Utils.straightSides)
            {
                var next = GetNeighbour(side);
                if (next != null)
                {
                    next.ProcessMatchNear(near);
                }
            }
        }

        public void ProcessMatchNear(Chip near)
        {
            // A slot between two matched slots is hit once per event, not twice.
            if (_nearHitEvent == SessionAssistant.EventCount)
            {
                return;
            }
            _nearHitEvent = SessionAssistant.EventCount;
            if (_honey != null)
            {
                _honey.ProcessMatchNear(near);
                return;
            }
            // Lock and blister stop the near-hit only when they report that they handled it;
            // otherwise it passes on to the block or chip.
            if (_lock != null && _lock.ProcessMatchNear(near))
            {
                return;
            }
            if (_blister != null && _blister.ProcessMatchNear(near))
            {
                return;
            }
            if (_block != null)
            {
                _block.ProcessMatchNear(near);
                return;
            }
            var chip = GetChip();
            // The matched chip itself, and any chip already matching, is not hit by the
            // near-match.
            if (chip != null && chip != near && !chip.matching)
            {
                chip.ProcessMatchNear(near);
            }
        }
    }
}
