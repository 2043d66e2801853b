/*
 * A level-editor cell: on a left click inside its square it hands itself to
 * CreatorControlAssistant.DoAction. Its methods change the Slot on the same object (chips, locks,
 * blisters, ice shells, goods kits, gnomes, flowerbeds, grounds, honey) and write matching codes
 * into the current field's arrays: slots, chips, lockchip, blocks and honey. The public flags and
 * color record what the cell holds. RemoveChip is the shared reset step: several adders call it
 * first, and it also drops the chip's lock and blister.
 */
using System.Linq;
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CreatorSlot : MonoBehaviour
    {
        private const int LawnmowerColor = 29; // a lawnmower cell's colour (AddLawnmowerAction, FieldAssistant.GenerateChips)

        public bool exist = true;
        /// <summary>
        /// -1 means no chip. Otherwise it holds the code last given to AddChip, a goods kit's id or
        /// a flowerbed colour.
        /// </summary>
        public int color = -1;
        public bool isBurnPoint;
        public bool passable;
        public bool isExitPoint;
        public int exploidType;
        public bool hasFlowerbed;
        public bool hasWell;
        public bool hasGround;
        public bool hasGroundwithBomb;
        public bool hasOccupant;
        /// <summary>
        /// Ground lock power, 0 to 2. AddOrRemoveGround raises it one step per click and resets it
        /// to 0 when the ground is added or removed.
        /// </summary>
        public int GroundType;
        /// <summary>
        /// Cycles 0→1→2→0 through AddOrRemoveGroundDiamond and is passed to Ground.SetJewels.
        /// </summary>
        public int GroundDiamondType;

        /// <summary>
        /// Marker made by CreateBurnPoint as a child of this cell; null while there is none.
        /// </summary>
        private GameObject _burnPoint;

        public Slot Slot
        {
            get { return GetComponent<Slot>(); }
        }

        private Field Field
        {
            // Field data of the current field; the editor methods keep its arrays in step with the
            // live Slot.
            get { return FieldAssistant.main.field; }
        }

        private void Update()
        {
            // Runs only on the frame the left button goes down. Each cell tests the same click
            // against its own square.
            if (!Input.GetMouseButtonDown(0) || FieldCamera.Instance == null)
            {
                return;
            }
            var point = FieldCamera.ScreenToWorldPoint(Input.mousePosition);
            var delta = transform.position - point;
            var half = FieldAssistant.main.slotOffset * 0.5f;
            // Square test: with slotOffset 1, the click must fall within 0.5 of the cell's centre
            // on both x and y.
            if (Mathf.Abs(delta.x) <= half && Mathf.Abs(delta.y) <= half)
            {
                MonoSingleton<CreatorControlAssistant>.Instance.DoAction(this);
            }
        }

        public void SetExist(bool value)
        {
            exist = value;
            // Field.slots stores whether the cell exists. A missing cell is drawn at 20% opacity
            // and also loses its chip.
            Field.slots[Slot.x, Slot.y] = value;
            var sr = GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.color = value ? Color.white : new Color(1f, 1f, 1f, 0.2f);
            }
            if (!value)
            {
                RemoveChip();
            }
        }

        public void SetPassable(bool value)
        {
            passable = value;
            Slot.passable = value;
            if (value)
            {
                RemoveChip();
            }
        }

        public void AddChip(int chip, SChipAddingArgs args = null)
        {
            if (!exist)
            {
                return;
            }
            // Without ground the old chip goes first. With ground the ground chip stays, and only
            // color and Field.chips change below.
            if (!hasGround)
            {
                RemoveChip();
            }
            var s = Slot;
            var fa = FieldAssistant.main;
            var pos = s.transform.position;
            var type = (Constants.ChipType)chip;
            if (hasGround)
            {
                // a ground is the slot's chip (GenerateGround): the cell keeps it and only notes its colour, as a play of the level shows it
            }
            else if (chip == (int)Constants.SimpleChipType.RandomColor)
            {
                // A random-colour cell shows one of colours 0–5, while Field.chips keeps the
                // random-colour code itself.
                fa.GetNewSimpleChip(s.x, s.y, pos, Random.Range(0, 6));
            }
            else if (chip == (int)Constants.ChipType.Acorn)
            {
                fa.GetNewAcorn(s.x, s.y, pos);
            }
            else if (chip == (int)Constants.ChipType.Magic_Hat)
            {
                fa.GetNewCap(s.x, s.y, pos, 1);
            }
            else if (chip == (int)Constants.ChipType.Firework)
            {
                fa.GetNewFirework(s.x, s.y, pos, 0);
            }
            else if (chip == (int)Constants.ChipType.Empty_Generator)
            {
                fa.GetNewEmptyChip(s.x, s.y, pos);
            }
            else if (Utils.IsToy(chip))
            {
                fa.GetNewToy(s.x, s.y, pos, chip);
            }
            else if (Utils.IsTimerTile(chip))
            {
                fa.GetNewTimerBomb(s.x, s.y, pos, type, args != null ? args.TimerBombMovesCount : 10);
            }
            else if (chip >= (int)Constants.ChipType.Slice_Gum && chip <= (int)Constants.ChipType.Slice_Cherrie)
            {
                fa.GetNewSlice(s.x, s.y, pos, chip);
            }
            else if (chip < 0 || chip == (int)Constants.ChipType.GoodsKit || chip == LawnmowerColor)
            {
                // no chip: -2 is a box, stone or water cell (GenerateChips); GenerateGoodsKits and GenerateBlocks place the goods kit and the lawnmower of a loaded cell
            }
            else
            {
                fa.GetNewSimpleChip(s.x, s.y, pos, chip);
            }
            color = chip;
            // Codes above 11 are stored as they are, and lower codes are shifted up by one. Colour
            // 3 becomes 4, 12 stays 12, and -1 becomes 0, the value RemoveChip writes for an empty
            // cell.
            Field.chips[s.x, s.y] = chip > 11 ? chip : chip + 1;
        }

        public void RemoveChip()
        {
            // The lock and blister are removed before the chip is hidden, so the chip's lock flags
            // are cleared through Unlock.
            var chip = Slot.GetChip();
            if (chip != null)
            {
                RemoveLock();
                RemoveBlister();
                chip.HideChip();
            }
            // The goods kit link is cleared too, and the cell then reads as empty: color -1 and
            // Field.chips 0.
            var kit = Slot.GetGoodsKit();
            if (kit != null)
            {
                Slot.SetGoodsKit(null);
            }
            color = -1;
            Field.chips[Slot.x, Slot.y] = 0;
        }

        /// <summary>
        /// Acts only when the cell holds that code: RemoveChip(5) leaves a cell with color 3 alone.
        /// </summary>
        public void RemoveChip(int chip)
        {
            if (color == chip)
            {
                RemoveChip();
            }
        }

        /// <summary>
        /// Toggles. An existing lock is removed; otherwise a lock of the given power is added, but
        /// only over a chip, and Field.lockchip records that power.
        /// </summary>
        public void AddOrRemoveLock(int power)
        {
            if (Slot.GetLock() != null)
            {
                RemoveLock();
            }
            else if (Slot.GetChip() != null)
            {
                FieldAssistant.main.GetNewLock(Slot.x, Slot.y, transform.position, power);
                Field.lockchip[Slot.x, Slot.y] = power;
            }
        }

        public void RemoveLock()
        {
            var lockItem = Slot.GetLock();
            if (lockItem == null)
            {
                return;
            }
            Slot.SetLock(null);
            // Removing the lock turns gravity back on for the slot and frees the chip underneath.
            Slot.gravity = true;
            Field.lockchip[Slot.x, Slot.y] = 0;
            Unlock(Slot.GetChip());
            Destroy(lockItem.gameObject);
        }

        public void AddOrRemoveBlister()
        {
            if (Slot.GetBlister() != null)
            {
                RemoveBlister();
            }
            else if (Slot.GetChip() != null)
            {
                FieldAssistant.main.GetNewBlister(Slot.x, Slot.y, transform.position);
            }
        }

        public void RemoveBlister()
        {
            var blister = Slot.GetBlister();
            if (blister == null)
            {
                return;
            }
            Slot.SetBlister(null);
            Unlock(Slot.GetChip());
            Destroy(blister.gameObject);
        }

        /// <summary>
        /// Lets the chip swap, be destroyed, fall and be replaced again. A null chip is ignored.
        /// </summary>
        private static void Unlock(Chip chip)
        {
            if (chip != null)
            {
                chip.lockSwap = chip.lockDestroy = chip.lockGravity = chip.lockReplace = false;
            }
        }

        /// <summary>
        /// Needs a chip, and toggles its shell. Adding uses a fresh "Ice" Shell item with the given
        /// power.
        /// </summary>
        public void AddOrRemoveShell(int power)
        {
            var chip = Slot.GetChip();
            if (chip == null)
            {
                return;
            }
            if (chip.shell != null)
            {
                RemoveShell();
                return;
            }
            var ice = ContentAssistant.main.GetItem<Shell>("Ice");
            ice.SetPower(power);
            chip.SetShell(ice);
        }

        public void RemoveShell()
        {
            var chip = Slot.GetChip();
            if (chip != null && chip.shell != null)
            {
                chip.RemoveShell();
                Unlock(chip);
            }
        }

        /// <summary>
        /// Creates the marker at most once, and it moves with the cell as its child.
        /// </summary>
        public void CreateBurnPoint()
        {
            if (_burnPoint == null)
            {
                _burnPoint = ContentAssistant.main.GetItem("BurnPoint", transform.position);
                if (_burnPoint != null)
                {
                    _burnPoint.transform.SetParent(transform, true);
                }
            }
        }

        public void DestroyBurnPoint()
        {
            if (_burnPoint != null)
            {
                Destroy(_burnPoint);
                _burnPoint = null;
            }
        }

        /// <summary>
        /// The kit object is also the slot's chip, with its id set to GoodsKit. coverType 0 picks
        /// the one-cover prefab and any other value the three-cover one, while CoverType is cast
        /// from the raw number.
        /// </summary>
        public void AddGoodsKit(int[] goods, int coverType)
        {
            RemoveChip();
            var cover = coverType == 0 ? "GoodsKitOneCover" : "GoodsKitThreeCover";
            var go = ContentAssistant.main.GetItem(cover, transform.position);
            var kit = go.GetComponent<GoodsKit>();
            kit.slot = Slot;
            kit.goods = goods;
            kit.coverType = (GoodsKit.CoverType)coverType;
            var chip = go.GetComponent<Chip>();
            chip.id = (int)Constants.ChipType.GoodsKit;
            Slot.SetGoodsKit(kit);
            Slot.SetChip(chip);
            kit.Initialize();
            color = chip.id;
        }

        public void AddHiddenObject(int type)
        {
            RemoveHiddenObject();
            // Even types span 2·size+2 columns and size+1 rows; odd types span size+1 columns and
            // 2·size+2 rows. From (0,0), type 4 gives size 2 and end (5,2); type 3 gives size 1
            // and end (1,3).
            var size = type % 2 == 0 ? type / 2 : (type - 1) / 2;
            var endX = type % 2 == 0 ? Slot.x + size * 2 + 1 : Slot.x + size;
            var endY = type % 2 == 0 ? Slot.y + size : Slot.y + size * 2 + 1;
            // The old gnome at this start cell is already gone, even when the new one doesn't fit
            // and nothing is placed.
            if (FieldAssistant.main.GetSlot(endX, endY) == null)
            {
                return;
            }
            var go = ContentAssistant.main.GetItem("Gnome", transform.position);
            var gnome = go.GetComponent<Gnome>();
            gnome.type = type;
            gnome.size = size;
            gnome.startX = Slot.x;
            gnome.startY = Slot.y;
            gnome.endX = endX;
            gnome.endY = endY;
            go.transform.SetParent(transform, true);
            gnome.Initialize();
            CreatorFieldAssistant.main.allGnomes.Add(gnome);
        }

        public void RemoveHiddenObject()
        {
            var gnomes = CreatorFieldAssistant.main.allGnomes;
            // ToList copies the matches so the list can change inside the loop.
            foreach (var gnome in gnomes.Where(g => g != null && g.startX == Slot.x && g.startY == Slot.y).ToList())
            {
                gnomes.Remove(gnome);
                Destroy(gnome.gameObject);
            }
        }

        /// <summary>
        /// Toggles. A cell flagged hasFlowerbed that has a block loses it. Otherwise the chip is
        /// cleared and a Flowerbed0&lt;chipColor&gt; item is placed, with Id clamped at 0.
        /// Field.blocks holds 1 while the flowerbed is there.
        /// </summary>
        public void AddOrRemoveFlowerbed(int chipColor)
        {
            var block = Slot.GetBlock();
            if (hasFlowerbed && block != null)
            {
                Slot.SetBlock(null);
                Field.blocks[Slot.x, Slot.y] = 0;
                Destroy(block.gameObject);
                hasFlowerbed = false;
                return;
            }
            RemoveChip();
            var go = ContentAssistant.main.GetItem("Flowerbed0" + chipColor, transform.position);
            go.transform.SetParent(transform, true);
            var flowerbed = go.GetComponent<Flowerbed>();
            flowerbed.Id = Mathf.Max(0, chipColor);
            flowerbed.slot = Slot;
            Slot.SetBlock(flowerbed);
            Field.blocks[Slot.x, Slot.y] = 1;
            flowerbed.Initialize();
            color = chipColor;
            hasFlowerbed = true;
        }

        /// <summary>
        /// Each click steps a cycle: none → ground of power 0 → 1 → 2 → none. Field.blocks is 1
        /// while there is ground, which is found as the slot chip's Ground component.
        /// </summary>
        public void AddOrRemoveGround()
        {
            var ground = Slot.GetChip() != null ? Slot.GetChip().GetComponent<Ground>() : null;
            if (ground == null)
            {
                RemoveChip();
                FieldAssistant.main.GetNewGround(Slot.x, Slot.y, transform.position);
                hasGround = true;
                GroundType = 0;
                GroundDiamondType = 0;
                Field.blocks[Slot.x, Slot.y] = 1;
            }
            else if (GroundType < 2)
            {
                GroundType++;
                ground.SetLockPower(GroundType);
            }
            else
            {
                RemoveChip();
                hasGround = false;
                GroundType = 0;
                GroundDiamondType = 0;
                Field.blocks[Slot.x, Slot.y] = 0;
            }
        }

        public void AddOrRemoveGroundDiamond()
        {
            var ground = Slot.GetChip() != null ? Slot.GetChip().GetComponent<Ground>() : null;
            if (ground != null)
            {
                // Cycles 0→1→2→0 on a cell with ground; otherwise nothing happens.
                GroundDiamondType = (GroundDiamondType + 1) % 3;
                ground.SetJewels(GroundDiamondType);
            }
        }

        public void AddOrRemoveOccupant()
        {
            // Toggles honey. Removing it unlocks the slot, restores gravity, clears Field.honey
            // and drops the honey from allOccupant.
            var honey = Slot.GetHoney();
            if (honey != null)
            {
                Slot.SetHoney(null);
                Slot.locked = false;
                Slot.gravity = true;
                Field.honey[Slot.x, Slot.y] = 0;
                FieldAssistant.main.allOccupant.Remove(honey);
                Destroy(honey.gameObject);
                hasOccupant = false;
                return;
            }
            FieldAssistant.main.GetNewHoney(Slot.x, Slot.y, transform.position);
            hasOccupant = true;
        }

        /// <summary>
        /// Resets every slot link and editor flag to its default. Objects are only unlinked, and
        /// the Field arrays are left as they are.
        /// </summary>
        public void ClearSlot()
        {
            var s = Slot;
            s.SetBlock(null);
            s.SetLock(null);
            s.SetBlister(null);
            s.SetHoney(null);
            s.SetJelly(null);
            s.SetCollector(null);
            s.SetPortal(null);
            s.SetGoodsKit(null);
            s.SetObstacle(null);
            s.SetTransporter(null);
            s.SetBeehivePart(null);
            s.SetChip(null);
            s.locked = false;
            s.gravity = true;
            s.passable = false;
            _burnPoint = null;
            color = -1;
            isBurnPoint = false;
            passable = false;
            isExitPoint = false;
            exploidType = 0;
            hasFlowerbed = false;
            hasWell = false;
            hasGround = false;
            hasGroundwithBomb = false;
            hasOccupant = false;
            GroundType = 0;
            GroundDiamondType = 0;
        }
    }
}
