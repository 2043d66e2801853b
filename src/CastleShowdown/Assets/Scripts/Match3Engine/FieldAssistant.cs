/*
 * Builds a match-3 board in the scene from level data, then serves as the board's lookup and
 * spawning service. CreateField takes a logical Field grid and per-cell FieldData and creates a
 * root folder of Slot objects. It then runs a fixed series of Generate passes: each pass reads the
 * cell record for a coordinate, writes one layer of the Field grids (slots, water, blocks, chips,
 * portals and so on) and places prefab or pooled objects under the matching slot. Later passes
 * rely on grids filled by earlier ones, above all field.slots and field.blocks, so the call order
 * in CreateField matters. The static main instance, set in Awake, exposes the board size, bounds
 * and registries. The GetNew methods spawn single chips, locks and covers into slots, and the
 * random-slot helpers pick slots whose chips are replaced during play.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using Match3Level;
using Assets.Scripts.Utilities;

namespace Match3Engine
{   
    public class FieldAssistant : MonoBehaviour
    {
        /// <summary>
        /// Single shared instance, assigned in Awake; the static width, height and bounds
        /// properties read through it, as do InitAllToys, InitAllSlices and
        /// GetMostCountSimpleChipsGroup.
        /// </summary>
        public static FieldAssistant main;        
        /// <summary>
        /// Horizontal shift in world units, added to each slot's x after the centring term, so it
        /// moves the whole grid without changing the spacing.
        /// </summary>
        public float slotsOffsetX = 0;
        /// <summary>
        /// Vertical shift that GenerateSlots adds inside the bracket that is multiplied by
        /// slotOffset, so a value of 1 moves every slot down by one slot step (0.7 units at the
        /// default) rather than by one world unit.
        /// </summary>
        public float slotsOffsetY = 0;
        /// <summary>
        /// Logical grid for the current level; CreateField assigns it, and each Generate pass reads
        /// its dimensions and writes its per-cell layers.
        /// </summary>
        [HideInInspector]
        public Field field;
        /// <summary>
        /// Root object created by GenerateSlots; the slots are parented to it, and the pieces the
        /// Generate passes parent to slots hang below those, so destroying it in RemoveField takes
        /// that hierarchy with it.
        /// </summary>
        public GameObject slotFolder;

        /// <summary>
        /// Board size in cells, or 0 while no field is assigned; GetNewBombByExploidType halves
        /// these with integer division to decide line-bomb flipping.
        /// </summary>
        public static int width { get { return main.field != null ? main.field.width : 0; } }
        public static int height { get { return main.field != null ? main.field.height : 0; } }

        /// <summary>
        /// Maps grid coordinates to slot instances, using a custom Vector2 comparer and an initial
        /// capacity of 100. Only coordinates that have a slot get a key, which is why GetSlot and
        /// the other lookups check field.GetSlot before indexing.
        /// </summary>
        public Dictionary<Vector2, Slot> slots = new Dictionary<Vector2, Slot>(100, new Vector2EqualityComparer());
        public Match3Level.FieldData fieldData;

        /// <summary>
        /// Distance between neighbouring slot centres in world units; GenerateSlots and
        /// GenerateWalls scale grid offsets by it, and the field bounds are expanded by it.
        /// </summary>
        public float slotOffset = 0.7f;

        /// <summary>
        /// Registry of live chips; GetOneColorChipSlots scans it to find chips of one colour.
        /// </summary>
        public List<Chip> allChips = new List<Chip>();
        /// <summary>
        /// Every slot created by GenerateSlots, in column order (x outer, y inner); the random-slot
        /// helpers sample from it.
        /// </summary>
        public List<Slot> allSlots = new List<Slot>();
        /// <summary>
        /// Simple chips considered by GetMostCountSimpleChipsGroup, which tolerates and filters out
        /// null or unplaced entries.
        /// </summary>
        public List<SimpleChip> allBerries = new List<SimpleChip>();

        public List<BombBase> allBombs = new List<BombBase>();
        public List<Rainbow> allRainbows = new List<Rainbow>();
        /// <summary>
        /// Per-colour toy lists keyed by the integer value of each Toy chip type; Awake inserts the
        /// six keys, so a lookup for any of those types finds a list even before a toy exists.
        /// </summary>
        public Dictionary<int, List<Toy>> allToys = new Dictionary<int, List<Toy>>();
        public List<Juice> allJuices = new List<Juice>();
        public List<Acorn> allAcorns = new List<Acorn>();
        /// <summary>
        /// Slice lists keyed the same way by the four Slice chip types, filled in by InitAllSlices.
        /// </summary>
        public Dictionary<int, List<Slice>> allSlices = new Dictionary<int, List<Slice>>();
        public List<TimerBomb> allTimerBombs = new List<TimerBomb>();
        public List<CannonBomb> allCannonBombs = new List<CannonBomb>();

        public List<BeehivePart> allBeehiveParts = new List<BeehivePart>();
        /// <summary>
        /// allWaters and allGrounds are cleared and refilled by GenerateWater and GenerateGround on
        /// each board build.
        /// </summary>
        public List<Water> allWaters = new List<Water>();
        public List<Ground> allGrounds = new List<Ground>();
        public List<Transporter> allTransporters = new List<Transporter>();
        public List<Honey> allOccupant = new List<Honey>();

        public List<SlotForChip> allSlotsForChip = new List<SlotForChip>();
        public List<SlotGravity> allSlotGravities = new List<SlotGravity>();
        public List<SlotGenerator> allSlotGenerators = new List<SlotGenerator>();

        /// <summary>
        /// Catch-all registry keyed by exact runtime type, managed through CacheItem and the
        /// cached-item helpers below.
        /// </summary>
        public Dictionary<System.Type, List<MonoBehaviour>> allOther = new Dictionary<System.Type, List<MonoBehaviour>>();

        /// <summary>
        /// Adds one empty list per toy colour. It writes through main rather than this, so it must
        /// run after Awake assigns main; running it twice on the same instance would throw, because
        /// Dictionary.Add rejects an existing key.
        /// </summary>
        private void InitAllToys()
        {
            main.allToys.Add((int)Constants.ChipType.Toy_Red, new List<Toy>());
            main.allToys.Add((int)Constants.ChipType.Toy_Blue, new List<Toy>());
            main.allToys.Add((int)Constants.ChipType.Toy_Yellow, new List<Toy>());
            main.allToys.Add((int)Constants.ChipType.Toy_Orange, new List<Toy>());
            main.allToys.Add((int)Constants.ChipType.Toy_Violet, new List<Toy>());
            main.allToys.Add((int)Constants.ChipType.Toy_Green, new List<Toy>());
        }
        /// <summary>
        /// Same as InitAllToys for the four slice types, with the same requirement that main is
        /// already assigned.
        /// </summary>
        private void InitAllSlices()
        {
            main.allSlices.Add((int)Constants.ChipType.Slice_Gum, new List<Slice>());
            main.allSlices.Add((int)Constants.ChipType.Slice_Chocolate, new List<Slice>());
            main.allSlices.Add((int)Constants.ChipType.Slice_Lemon, new List<Slice>());
            main.allSlices.Add((int)Constants.ChipType.Slice_Cherrie, new List<Slice>());
        }

        /// <summary>
        /// Files the item under item.GetType(), the concrete class, so a subclass instance lands in
        /// its own list and is not returned when asking for its base type. The list for a type is
        /// created on first use, and adding the same item twice stores it twice.
        /// </summary>
        public void CacheItem(MonoBehaviour item)
        {
            var itemType = item.GetType();
            if (!allOther.ContainsKey(itemType))
                allOther.Add(itemType, new List<MonoBehaviour>());
            allOther[itemType].Add(item);
        }

        /// <summary>
        /// Removes one occurrence of the item from its concrete type's list and does nothing when
        /// that type was never cached. The list stays in the dictionary even when it becomes empty.
        /// </summary>
        public void RemoveCachedItem(MonoBehaviour item)
        {
            var itemType = item.GetType();
            if (!allOther.ContainsKey(itemType))
                return;
            allOther[itemType].Remove(item);
        }       

        /// <summary>
        /// Returns the live list rather than a copy, so the caller sees later additions; a type
        /// never cached gives null, while a type whose items were all removed gives an empty list.
        /// </summary>
        public List<MonoBehaviour> GetCachedItems(System.Type type)
        {
            return allOther.ContainsKey(type) ? allOther[type] : null;
        }

        public int GetCachedItemsCount(System.Type type)
        {
            return allOther.ContainsKey(type) ? allOther[type].Count : 0;
        }

        /// <summary>
        /// True only when the type has a list with at least one item, so an empty list left behind
        /// by RemoveCachedItem counts as none.
        /// </summary>
        public bool HasCachedItems(System.Type type)
        {
            return allOther.ContainsKey(type) && allOther[type].Count > 0;
        }        

        /// <summary>
        /// Unlike GetCachedItems this never returns null: it creates and stores an empty list for
        /// an unknown type, so a caller can keep the reference and see items cached later.
        /// </summary>
        public List<MonoBehaviour> ForceCachedItemsList(System.Type type)
        {
            if (!allOther.ContainsKey(type))
                allOther[type] = new List<MonoBehaviour>();
            return allOther[type];
        }

        /// <summary>
        /// Registers this component as main before the init helpers run, since they write through
        /// main; a FieldAssistant that wakes later replaces main.
        /// </summary>
        protected virtual void Awake()
        {                        
            main = this;
            InitAllToys();
            InitAllSlices();
        }        

        /// <summary>
        /// Rebuilds the board. GenerateSlots must run first because each later pass reads
        /// field.slots and finds slots through GetSlot. Bottles, flowerbeds and obstacles each skip
        /// cells already marked in field.blocks, so on a conflicting cell the earlier pass wins and
        /// the later one logs an error. GenerateGround runs before GenerateChips, which leaves
        /// bomb-in-ground cells alone, and GenerateGoodsKits runs after GenerateChips, so its
        /// SetChip call comes after any chip that pass placed.
        /// </summary>
        public virtual void CreateField(Field f, Match3Level.FieldData fd)
        {
            // Destroy only takes effect at the end of the frame, so the old folder still exists
            // while the new board is being built.
            RemoveField();
            field = f;
            fieldData = fd;
            GenerateSlots();
            GenerateWater();
            GenerateJelly();
            GenerateGnomes();
            GenerateBottles();
            GenerateFlowerbeds();
            GenerateObstacles();
            GenerateWalls();
            GenerateTransporters();
            GenerateGround();
            GenerateChips();
            GenerateLizards();
            GenerateHoney();
            GeneratePortals();
            GenerateCollectors();
            GenerateBlocks();
            GenerateGoodsKits();            
            GenerateBeehives();            
        }

        public virtual void RemoveField()
        {
            if (slotFolder)
                Destroy(slotFolder);
        }

        /// <summary>
        /// Removes the folder at once rather than at frame end; unlike Destroy, DestroyImmediate
        /// also works outside play mode.
        /// </summary>
        public virtual void RemoveFieldImmediate()
        {
            if (slotFolder)
                DestroyImmediate(slotFolder);
        }

        /// <summary>
        /// Board extent relative to the slot folder's position, computed by GenerateSlots.
        /// </summary>
        private Bounds _fieldBounds;
        /// <summary>
        /// World-space board bounds: the stored centre is offset by the folder's current position,
        /// so the result follows the folder if it moves; with no instance an empty Bounds is
        /// returned.
        /// </summary>
        public static Bounds bounds
        {
            get
            {
                if (main != null)
                    return new Bounds(main.slotFolder.transform.position + main._fieldBounds.center, main._fieldBounds.size);
                return new Bounds();
            }
        }

        /// <summary>
        /// Creates one slot per existing or water cell and registers it in slots and allSlots.
        /// Level data stores rows top to bottom while field y grows upward, so cell (x, y) is read
        /// from data row height - y - 1: with height 9, y = 0 reads row 8. Slot.Initialize runs in
        /// a second loop, only after every slot of the board has been created and registered.
        /// </summary>
        public virtual void GenerateSlots()
        {            
            slotFolder = new GameObject();
            slotFolder.name = "Slots";
            Slot newSlot;
            Vector3 slotPos;
            Vector3 fieldPos = slotFolder.transform.position;
            slots.Clear();
			
            // The bounds start as a zero-size box at the folder origin and grow to enclose each
            // slot centre.
            _fieldBounds = new Bounds(fieldPos, Vector3.zero);
            for (int _x = 0; _x < field.width; _x++)
            for (int _y = 0; _y < field.height; _y++)
            {
                var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                field.slots[_x, _y] = cellData.exists || cellData.isWater;
                if (field.slots[_x, _y])
                {
                    slotPos = Vector3.zero;                    
                    // Centres the grid horizontally: with width 8 and the default offset 0.7, x =
                    // 0 lands at -0.7 * 3.5 = -2.45 and x = 7 at +2.45, before slotsOffsetX is
                    // added.
                    slotPos.x = -slotOffset * (0.5f * (field.width - 1) - _x) + slotsOffsetX;
                    // Same centring vertically with y = 0 at the bottom: for height 9 and
                    // slotsOffsetY 0, y = 0 gives -0.7 * 4 = -2.8 and y = 8 gives +2.8.
                    slotPos.y = -slotOffset * (0.5f * (field.height - 1) - _y + slotsOffsetY);
                    _fieldBounds.Encapsulate(slotPos);
                    // Slots come from ContentAssistant by prefab name and are named by coordinate,
                    // for example Slot_3x5 for x 3, y 5.
                    newSlot = ContentAssistant.main.GetItem<Slot>("SlotEmpty", slotPos);
                    newSlot.name = "Slot_"+_x.ToString()+"x"+_y.ToString();
                    newSlot.transform.parent = slotFolder.transform;
                    newSlot.x = _x;
                    newSlot.y = _y;
                    slots.Add(new Vector2(_x, _y), newSlot);
                    allSlots.Add(newSlot);

                    // A SlotGenerator component is added only for cells flagged as a born point.
                    if (cellData.isBornPoint)
                        newSlot.gameObject.AddComponent<SlotGenerator>();

                    newSlot.passable = cellData.passable;
                }
            }            
            // Bounds.Expand grows the size by slotOffset, which is half a slot step on each side,
            // so the outermost slot centres sit half a step inside the box.
            _fieldBounds.Expand(slotOffset);
            // Stores the centre relative to the folder; the bounds property adds the folder
            // position back.
            _fieldBounds.center -= fieldPos;

            foreach (var slot in allSlots)
                slot.Initialize();
        }        

        /// <summary>
        /// Marks water cells in field.water and places a Water prefab on each water cell that has a
        /// slot; GenerateSlots gives water cells a slot too, so each water cell qualifies.
        /// allWaters is cleared first, and the waters are initialized only after all have been
        /// placed.
        /// </summary>
        public virtual void GenerateWater()
        {
            allWaters.Clear();
            Slot slot;
            GameObject water;
            Water newWater;
            for (int _x = 0; _x < field.width; _x++)
            for (int _y = 0; _y < field.height; _y++)
            {
                var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                field.water[_x, _y] = cellData.isWater;
                if (field.slots[_x, _y] && field.water[_x, _y])
                {
                    slot = GetSlot(_x, _y);
                    water = ContentAssistant.main.GetItem("Water");
                    water.transform.position = slot.transform.position;
                    water.name = "Water_" + _x.ToString() + "x" + _y.ToString();
                    water.transform.parent = slot.transform;
                    newWater = water.GetComponent<Water>();
                    newWater.slot = slot;
                    allWaters.Add(newWater);
                }
            }
            foreach (var waterItem in allWaters)
                waterItem.Initialize();            
        }

        /// <summary>
        /// Writes each cell's tunerGround value into field.jellies as a jelly level and places a
        /// Jelly for any positive level on a slot cell. Unlike water, each jelly is set on its slot
        /// and initialized right away.
        /// </summary>
        public virtual void GenerateJelly()
        {
            Slot slot;            
            GameObject jelly;            
            Jelly newJelly;

            for (int _x = 0; _x < field.width; _x++)
                for (int _y = 0; _y < field.height; _y++)
                {
                    var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                    field.jellies[_x, _y] = cellData.tunerGround;
                    if (field.slots[_x, _y] && field.jellies[_x, _y] > 0)
                    {
                        slot = GetSlot(_x, _y);
                        jelly = ContentAssistant.main.GetItem("Jelly");
                        jelly.transform.position = slot.transform.position;
                        jelly.name = "Jelly_" + _x.ToString() + "x" + _y.ToString();
                        jelly.transform.parent = slot.transform;
                        newJelly = jelly.GetComponent<Jelly>();
                        newJelly.level = field.jellies[_x, _y];
                        newJelly.slot = slot;
                        slot.SetJelly(newJelly);
                        newJelly.Initialize();
                    }
                }
        }

        /// <summary>
        /// Places gnomes from the level's treasures list. Each entry's type encodes both size and
        /// orientation: an even type lays the gnome out wide, an odd type tall. Entries with a
        /// negative type, or whose start cell has no slot, are skipped, and ids count 0, 1, 2 over
        /// the placed gnomes only.
        /// </summary>
        public virtual void GenerateGnomes()
        {

            GameObject go;
            Slot slot;

            int id = 0;

            Gnome gnome = null;

            if (fieldData.treasures != null && fieldData.treasures.Length > 0)
            {
                for (int i = 0; i < fieldData.treasures.Length; i++)
                {
                    int gnomeSize = fieldData.treasures[i].type;
                    if (gnomeSize < 0)
                        continue;
                    int gnomeStartX = fieldData.treasures[i].x;
                    int gnomeStartY = fieldData.treasures[i].y;

                    slot = GetSlot(gnomeStartX, gnomeStartY);

                    if (slot == null)
                        continue;

                    go = ContentAssistant.main.GetItem("Gnome");
                    go.name = "Gnome_" + gnomeSize;
                    gnome = go.GetComponent<Gnome>();

                    gnome.id = id++;
                    gnome.startX = gnomeStartX;
                    gnome.startY = gnomeStartY;
                    gnome.type = gnomeSize;
                    
                    bool isRotate = false;

                    // Even type: type 2 gives size 1, so the gnome covers x from startX to startX
                    // + 3 and y from startY to startY + 1, a 4 by 2 area.
                    if (gnomeSize % 2 == 0)
                    {
                        gnome.size = gnomeSize / 2;
                        gnome.endX = gnomeStartX + gnome.size * 2 + 1;
                        gnome.endY = gnomeStartY + gnome.size;
                        isRotate = true;
                    }
                    else
                    {
                        // Odd type: type 3 gives size 1 and a 2 by 4 area, x from startX to startX
                        // + 1 and y from startY to startY + 3.
                        gnome.size = (gnomeSize - 1) / 2;
                        gnome.endX = gnomeStartX + gnome.size;
                        gnome.endY = gnomeStartY + gnome.size * 2 + 1;
                    }

                    gnome.transform.position = slot.transform.position;
                    gnome.transform.parent = slot.transform;

                    // Marks every covered cell in field.gnomes, with both ends of each range
                    // included.
                    for (int x = gnome.startX; x <= gnome.endX; x++)
                    {
                        for (int y = gnome.startY; y <= gnome.endY; y++)
                        {
                            field.gnomes[x, y] = 1;
                        }
                    }

                    // Wide gnomes are turned 90 degrees and moved to the slot at startX + type +
                    // 1, which equals endX: for type 2 that is startX + 3.
                    if (isRotate == true)
                    {
                        var size = GetSlot(gnome.startX + gnomeSize + 1, gnome.startY).transform.position;
                        gnome.transform.Rotate(new Vector3(0f, 0f, 90f));
                        gnome.transform.position = size;
                    }

                    gnome.Initialize();
                }
            }
        }         

        /// <summary>
        /// Places boxes, stones and lawnmowers. Otherwise a box is made only when the cell names a
        /// box and no ground, and only if no earlier pass has claimed the cell in field.blocks; a
        /// claimed cell is skipped, with an error logged only when the box has a positive level.
        /// The prefab is Stone when the cell also names a stone, else Block.
        /// </summary>
        public virtual void GenerateBlocks()
        {
            Slot slot;
            GameObject box;
            Block newBox;
            int boxLevel = 0;
            for (int x = 0; x < field.width; x++)
            {
                for (int y = 0; y < field.height; y++)
                {
                    var cellData = fieldData.GetCell(x, field.height - y - 1);

                    // Colour 29 marks a lawnmower, which GenerateChips also gives chip id -1; it
                    // is parented without keeping its world position, moved onto the slot, and
                    // field.blocks takes the lawnmower's level.
                    if (cellData.color == 29)
                    {
                        var lmower = GetNewLawnmower(cellData);
                        var lomowerSlot = GetSlot(x, y);
                        lmower.transform.SetParent(lomowerSlot.transform, false);
                        lmower.transform.position = lomowerSlot.transform.position;
                        lmower.slot = lomowerSlot;
                        lomowerSlot.SetBlock(lmower);
                        field.blocks[x, y] = lmower.level;
                        lmower.Initialize();
                        continue;
                    }

                    boxLevel = cellData.boxLevel;

                    var noBox = string.IsNullOrEmpty(cellData.box);
                    var noGround = string.IsNullOrEmpty(cellData.ground);
                    var noStone = string.IsNullOrEmpty(cellData.stone);

                    // Boxes need a box name and no ground name; cells with ground are handled by
                    // GenerateGround.
                    if (noBox) continue;
                    if (!noGround) continue;

                    if (field.blocks[x, y] > 0)
                    {
                        if (boxLevel > 0)
                            Debug.LogErrorFormat("[FieldAssistant.GenerateBlocks] Bad field data: block already exist!, {0},{1}", x, y);
                        continue;
                    }
                    field.blocks[x, y] = boxLevel;

                    var boxName = noStone ? "Block" : "Stone";

                    if (field.slots[x, y] && field.blocks[x, y] > 0)
                    {
                        slot = GetSlot(x, y);
                        box = ContentAssistant.main.GetItem(boxName);
                        box.transform.position = slot.transform.position;
                        box.name = boxName + "_" + x.ToString() + "x" + y.ToString();
                        box.transform.parent = slot.transform;
                        newBox = box.GetComponent<Block>();
                        newBox.slot = slot;
                        newBox.level = field.blocks[x, y];
                        newBox.color = cellData.boxColor;
                        newBox.Initialize();
                        slot.SetBlock(newBox);
                    }
                }
            }     
            // SlotGravity.Reshading runs once the pass is done, as it does at the end of the other
            // passes that add blocks, honey or goods kits.
            SlotGravity.Reshading();
        }

        /// <summary>
        /// Creates a goods kit on each cell where any of the five goods counts is positive. The
        /// cover prefab is GoodsKitOneCover when goodsKitCover is 0 and GoodsKitThreeCover for any
        /// other value. The kit's own Chip component is set into the slot with id 18, and a lock is
        /// added when the cell has locks and no coral, otherwise a blister when blister is
        /// positive.
        /// </summary>
        public virtual void GenerateGoodsKits()
        {
            Slot slot;
            GameObject goodsKit;
            GoodsKit newGoodsKit;
            for (int _x = 0; _x < field.width; _x++)
            for (int _y = 0; _y < field.height; _y++)
            {
                var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                var goods = new int[] { cellData.goodsKit1, cellData.goodsKit2, cellData.goodsKit3, cellData.goodsKit4, cellData.goodsKit5 };
                var haveGoodsKit = cellData.goodsKit1 > 0 || cellData.goodsKit2 > 0 || cellData.goodsKit3 > 0 || cellData.goodsKit4 > 0 || cellData.goodsKit5 > 0;
                if (haveGoodsKit)
                {
                    slot = GetSlot(_x, _y);
                    string cover;
                    if (cellData.goodsKitCover == 0)
                        cover = "GoodsKitOneCover";
                    else
                        cover = "GoodsKitThreeCover";
                    goodsKit = ContentAssistant.main.GetItem(cover);
                    goodsKit.transform.position = slot.transform.position;
                    goodsKit.name = cover + "_" + _x.ToString() + "x" + _y.ToString();

                    newGoodsKit = goodsKit.GetComponent<GoodsKit>();
                    slot.SetGoodsKit(newGoodsKit);

                    newGoodsKit.slot = slot;
                    // Each goods value is shifted down by one, so [2, 0, 1, 0, 0] becomes [1, -1,
                    // 0, -1, -1].
                    newGoodsKit.goods = System.Array.ConvertAll(goods, (int value) =>
                        {
                            return value - 1;
                        }
                    );
                    var chip = goodsKit.GetComponent<Chip>();
                    chip.id = 18;
                    GetSlot(_x, _y).SetChip(chip);
                    newGoodsKit.Initialize();

                    if (cellData.locks > 0 && cellData.coral == 0)
                        GetNewLock(_x, _y, slot.transform.position, cellData.locks);
                    else if (cellData.blister > 0)
                        GetNewBlister(_x, _y, slot.transform.position);
                }
            }
            SlotGravity.Reshading();
        }

        /// <summary>
        /// Turns cells flagged isChipsFountain into flowerbeds. field.blocks is written for every
        /// unclaimed cell, 1 for a flowerbed and 0 otherwise, so cells without one are reset; cells
        /// already holding a block, such as a bottle, are skipped, with an error logged only when
        /// the cell also wanted a flowerbed.
        /// </summary>
        public virtual void GenerateFlowerbeds()
        {
            Slot slot;
            GameObject flowerbed;
            Flowerbed newFlowerbed;
            int isFlowerbed;
            for (int _x = 0; _x < field.width; _x++)
            for (int _y = 0; _y < field.height; _y++)
            {
                var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                isFlowerbed = cellData.isChipsFountain ? 1 : 0;
                if (field.blocks[_x, _y] > 0)
                {
                    if (isFlowerbed > 0)
                        Debug.LogError("[FieldAssistant.GenerateFlowerbeds] Bad field data: block already exist!");                    
                    continue;
                }
                field.blocks[_x, _y] = isFlowerbed;
                if (field.slots[_x, _y] && isFlowerbed > 0)
                {
                    slot = GetSlot(_x, _y);
                    // The prefab name is built from the colour, so colour 3 loads Flowerbed03; the
                    // Id is the colour with negative values raised to 0.
                    flowerbed = ContentAssistant.main.GetItem("Flowerbed0" + cellData.color);
                    flowerbed.transform.position = slot.transform.position;
                    flowerbed.name = "Flowerbed0" + cellData.color + "_" + _x.ToString() + "x" + _y.ToString();
                    flowerbed.transform.parent = slot.transform;
                    newFlowerbed = flowerbed.GetComponent<Flowerbed>();
                    slot.SetBlock(newFlowerbed);
                    newFlowerbed.Id = Mathf.Max(0, cellData.color);
                    newFlowerbed.slot = slot;
                    newFlowerbed.Initialize();
                }
            }
            SlotGravity.Reshading();
        }

        /// <summary>
        /// Same pattern as GenerateFlowerbeds for cells flagged isChipsFountainWell, with a single
        /// Well prefab and the colour passed through as the Id unchanged.
        /// </summary>
        public virtual void GenerateWells()
        {
            Slot slot;
            GameObject well;
            Well newWell;
            int isWell;
            for (int _x = 0; _x < field.width; _x++)
                for (int _y = 0; _y < field.height; _y++)
                {
                    var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                    isWell = cellData.isChipsFountainWell ? 1 : 0;
                    if (field.blocks[_x, _y] > 0)
                    {
                        if (isWell > 0)
                            Debug.LogError("[FieldAssistant.GenerateFlowerbeds] Bad field data: block already exist!");
                        continue;
                    }
                    field.blocks[_x, _y] = isWell;
                    if (field.slots[_x, _y] && isWell > 0)
                    {
                        slot = GetSlot(_x, _y);
                        well = ContentAssistant.main.GetItem("Well");
                        well.transform.position = slot.transform.position;
                        well.name = "Well_" + _x.ToString() + "x" + _y.ToString();
                        well.transform.parent = slot.transform;
                        newWell = well.GetComponent<Well>();
                        slot.SetBlock(newWell);
                        newWell.Id = cellData.color;
                        newWell.slot = slot;
                        newWell.Initialize();
                    }
                }

            SlotGravity.Reshading();
        }

        /// <summary>
        /// Puts an Obstacle on each water cell that has no block yet, writing 1 or 0 into
        /// field.blocks as the other block passes do. Before the obstacle is attached, the slot's
        /// passable flag is copied again from the cell.
        /// </summary>
        public virtual void GenerateObstacles()
        {
            Slot slot;
            GameObject obstacle;
            Obstacle newObstacle;

            int obstacleId;
            for (int _x = 0; _x < field.width; _x++)
                for (int _y = 0; _y < field.height; _y++)
                {
                    var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                    obstacleId = cellData.isWater ? 1 : 0;
                    if (field.blocks[_x, _y] > 0)
                    {
                        if (obstacleId > 0)
                            Debug.LogError("[FieldAssistant.GenerateObstacles] Bad field data: block already exist!");
                        continue;
                    }
                    field.blocks[_x, _y] = obstacleId;
                    if (field.slots[_x, _y] && obstacleId > 0)
                    {
                        slot = GetSlot(_x, _y);
                        obstacle = ContentAssistant.main.GetItem("Obstacle");
                        obstacle.name = "Obstacle_" + _x.ToString() + "x" + _y.ToString();
                        newObstacle = obstacle.GetComponent<Obstacle>();
                        slot.passable = cellData.passable;
                        if (!slot.passable)
                            slot.gravity = false;//impassable slot can't have gravity
                        if(newObstacle)
                            slot.SetObstacle(newObstacle);

                        obstacle.transform.position = slot.transform.position;                        
                        obstacle.transform.parent = slot.transform;
                        newObstacle.Initialize();
                    }
                }

            SlotGravity.Reshading();
        }

        /// <summary>
        /// Records climber born points in field.lizard and places a LizardHole with the cell's
        /// climber colour and plus value on each such slot; the lizard chips themselves are spawned
        /// by GenerateChips.
        /// </summary>
        public virtual void GenerateLizards()
        {
            Slot slot;
            GameObject hole;
            LizardHole newHole;
            for (int _x = 0; _x < field.width; _x++)
            for (int _y = 0; _y < field.height; _y++)
            {
                var cellData = fieldData.GetCell(_x, field.height - _y - 1);

                field.lizard[_x, _y] = cellData.climberBornPoint;
                if (field.slots[_x, _y] && field.lizard[_x, _y])
                {
                    slot = GetSlot(_x, _y);
                    hole = ContentAssistant.main.GetItem("LizardHole");
                    hole.transform.position = slot.transform.position;
                    hole.name = "LizardHole_" + _x.ToString() + "x" + _y.ToString();
                    hole.transform.parent = slot.transform;
                    newHole = hole.GetComponent<LizardHole>();
                    newHole.slot = slot;
                    newHole.color = cellData.climberColor;
                    newHole.plus = cellData.climberPlus;
                    newHole.Initialize();
                }
            }
        }  

        /// <summary>
        /// Marks exit points in field.collectors as 1 or 0 and places a Collector on each marked
        /// slot, registering it with slot.SetCollector.
        /// </summary>
        public virtual void GenerateCollectors()
        {
            Slot slot;
            GameObject bin;
            Collector newBin;

            for (int _x = 0; _x < field.width; _x++)
            for (int _y = 0; _y < field.height; _y++)
            {
                var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                field.collectors[_x, _y] = cellData.isExitPoint ? 1 : 0;
                if (field.slots[_x, _y] && field.collectors[_x, _y] > 0)
                {
                    slot = GetSlot(_x, _y);
                    bin = ContentAssistant.main.GetItem("Collector");
                    bin.transform.position = slot.transform.position;
                    bin.name = "Collector_" + _x.ToString() + "x" + _y.ToString();
                    bin.transform.parent = slot.transform;
                    newBin = bin.GetComponent<Collector>();
                    slot.SetCollector(newBin);
                    newBin.slot = slot;
                    newBin.Initialize();
                }
            }
        }

        /// <summary>
        /// Builds conveyor loops. Each slot cell with a positive conveyerIdx adds a record [idx,
        /// step, 0 for tile or 1 otherwise, x, y]. The records are sorted by idx, then step, split
        /// into one group per idx, and each group is linked into a ring. Transporters are
        /// initialized only after all rings are linked.
        /// </summary>
        public virtual void GenerateTransporters()
        {            
            var convs = new List<int[]>();
            for (int _x = 0; _x < field.width; _x++)
                for (int _y = 0; _y < field.height; _y++)
                {
                    var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                    if (field.slots[_x, _y] && cellData.conveyerIdx > 0)
                    {
                        field.transporters[_x, _y] = cellData.conveyerIdx;
                        convs.Add(new int[] { cellData.conveyerIdx, cellData.conveyerStep, (cellData.conveerIsTile ? 0 : 1), _x, _y });
                    }
                }
            // This return matters: with no records, the loop below would add one empty group, and
            // indexing its first element would throw.
            if (convs.Count == 0)
                return;
            
            // Orders by conveyor index, then by step within it; for example (2,1), (1,3), (1,0)
            // sorts to (1,0), (1,3), (2,1).
            convs.Sort((int[] a, int[] b) => { return a[0] != b[0] ? a[0] - b[0] : a[1] - b[1]; });

            var conveyersGroups = new List<List<Transporter>>();
            var curConv = new List<Transporter>();
            for (int i = 0; i < convs.Count; i++)
            {
                // A new group starts whenever the index differs from that of the group's first
                // transporter; this relies on the sort keeping equal indices next to each other.
                if (curConv.Count > 0 && curConv[0].TransportId != convs[i][0])
                {
                    conveyersGroups.Add(curConv);
                    curConv = new List<Transporter>();
                }               

                var slot = GetSlot(convs[i][3], convs[i][4]);
                var trs = ContentAssistant.main.GetItem<Transporter>("Transporter");
                trs.TransportId = convs[i][0];
                trs.slot = slot;
                trs.transform.SetParent(slot.transform, false);
                slot.SetTransporter(trs);
                curConv.Add(trs);
            }
            conveyersGroups.Add(curConv);

            foreach (var conveyerGroup in conveyersGroups)
            {
                // Closes each ring: with steps A, B, C the links become A to B to C and back to A
                // in both directions, and A is marked Main. A group of one links to itself as both
                // Prev and Next.
                conveyerGroup[0].Prev = conveyerGroup[conveyerGroup.Count - 1];
                conveyerGroup[conveyerGroup.Count - 1].Next = conveyerGroup[0];
                conveyerGroup[0].Main = true;
                for (int i = 0; i < conveyerGroup.Count; i++)
                {
                    if (i > 0) conveyerGroup[i].Prev = conveyerGroup[i - 1];
                    if (i < conveyerGroup.Count - 1) conveyerGroup[i].Next = conveyerGroup[i + 1];
                }
            }

            foreach (var conveyerGroup in conveyersGroups)
            {
                foreach (var item in conveyerGroup)
                {
                    item.Initialize();
                }
            }
        }

        /// <summary>
        /// Creates wall pieces on the edges between cells. A vertical wall between columns i and i
        /// + 1 in row j exists when the left cell has wallRight or the right cell has wallLeft. A
        /// horizontal wall between rows j and j + 1 exists when the lower cell has wallTop or the
        /// upper cell has wallBottom. Results go into field.wallsV and field.wallsH, each wall is
        /// parented to the slot at (i, j), and all walls are initialized after both loops.
        /// </summary>
        public virtual void GenerateWalls()
        {
            int i;
            int j;            

            GameObject wallInst;
            Match3Level.CellData cellData;
            Match3Level.CellData checkingCellData;
            Vector3 newWallPos;
            Wall newWall;
            var walls = new List<Wall>();

            for (i = 0; i < field.width - 1; i++)
                for (j = 0; j < field.height; j++)
                {
                    cellData = fieldData.GetCell(i, field.height - j - 1);
                    checkingCellData = i + 1 > field.width - 1 ? null : fieldData.GetCell(i + 1, field.height - j - 1);
                    field.wallsV[i, j] = cellData.wallRight || (checkingCellData != null && checkingCellData.wallLeft);
                    if (field.wallsV[i, j])
                    {
                        newWallPos = Vector3.zero;                        
                        // Using width - 2 instead of width - 1 moves the wall half a step right of
                        // slot i: with width 8, slot 0 sits at -2.45, slot 1 at -1.75 and the wall
                        // at -0.7 * 3 = -2.1.
                        newWallPos.x = -slotOffset * (0.5f * (field.width - 2) - i);
                        newWallPos.y = -slotOffset * (0.5f * (field.height - 1) - j);
                        wallInst = ContentAssistant.main.GetItem("Wall", newWallPos);
                        wallInst.transform.position = newWallPos;
                        wallInst.name = "WallV_" + i.ToString() + "x" + j.ToString();
                        wallInst.transform.parent = GetSlot(i, j).transform;
                        newWall = wallInst.GetComponent<Wall>();
                        newWall.x = i;
                        newWall.y = j;
                        newWall.h = false;
                        walls.Add(newWall);
                    }
                }

            for (i = 0; i < field.width; i++)
                for (j = 0; j < field.height - 1; j++)
                {
                    cellData = fieldData.GetCell(i, field.height - j - 1);
                    checkingCellData = j + 1 > field.height - 1 ? null : fieldData.GetCell(i, field.height - (j + 1) - 1);
                    field.wallsH[i, j] = cellData.wallTop || (checkingCellData != null && checkingCellData.wallBottom);
                    if (field.wallsH[i, j])
                    {
                        newWallPos = Vector3.zero;
                        newWallPos.x = -slotOffset * (0.5f * (field.width - 1) - i);
                        // In the same way, height - 2 puts the wall halfway between rows j and j +
                        // 1, and the prefab is rotated -90 degrees to lie horizontally.
                        newWallPos.y = -slotOffset * (0.5f * (field.height - 2) - j);                        
                        wallInst = ContentAssistant.main.GetItem("Wall", newWallPos, Quaternion.Euler(0f, 0f, -90f));
                        wallInst.name = "WallH_" + i.ToString() + "x" + j.ToString();
                        wallInst.transform.parent = GetSlot(i, j).transform;
                        newWall = wallInst.GetComponent<Wall>();
                        newWall.x = i;
                        newWall.y = j;
                        newWall.h = true;
                        walls.Add(newWall);
                    }
                }

            foreach (var wall in walls)
                wall.Initialize();
        }

        /// <summary>
        /// Works in two phases. First it fills field.chips with one value per cell: the cell colour
        /// plus one when that colour is in the default list, 0 for any other colour, and -1 for
        /// cells that stay empty, with later rules overriding earlier ones. Then
        /// field.FirstChipGeneration runs, and a second loop spawns a chip object for each cell
        /// from field.GetChip, choosing the spawner by chip type.
        /// </summary>
        public virtual void GenerateChips()
        {
            for (int _x = 0; _x < field.width; _x++)
            for (int _y = 0; _y < field.height; _y++)
            {                
                var cellData = fieldData.GetCell(_x, field.height - _y - 1);

                int chipId;

                if (cellData.color == 29) // this is Lawnmower 
                {
                    chipId = -1;
                }
                else
                {
                    var defaultChipIds = new List<int>
                    {
                        0,
                        1,
                        2,
                        3,
                        4,
                        5,
                        6,
                        7,
                        8,
                        9,
                        (int)Constants.ChipType.Firework,                       
                        (int)Constants.ChipType.Toy_Red,
                        (int)Constants.ChipType.Toy_Blue,
                        (int)Constants.ChipType.Toy_Yellow,
                        (int)Constants.ChipType.Toy_Orange,
                        (int)Constants.ChipType.Toy_Violet,
                        (int)Constants.ChipType.Toy_Green,
                        (int)Constants.ChipType.Timer_Bomb_2,
                        (int)Constants.ChipType.Timer_Bomb_3,
                        (int)Constants.ChipType.Timer_Bomb_4,
                        (int)Constants.ChipType.Timer_Bomb_5,
                        (int)Constants.ChipType.Timer_Bomb_6,
                        (int)Constants.ChipType.Timer_Bomb_7,
                        (int)Constants.ChipType.Slice_Gum,
                        (int)Constants.ChipType.Slice_Chocolate,
                        (int)Constants.ChipType.Slice_Lemon,
                        (int)Constants.ChipType.Slice_Cherrie,
                    };

                     // For example colour 3 stores 4 and an unlisted colour stores 0; the
                     // lawnmower marker has already stored -1 above.
                     chipId = defaultChipIds.Contains(cellData.color) ? cellData.color + 1 : 0;
                }
                
                // Boxes with a positive level and no named content, or BOX_EMPTY, leave the cell
                // with no chip.
                if (cellData.boxLevel > 0)
                {
                    if (string.IsNullOrEmpty(cellData.box) || cellData.box == "BOX_EMPTY")
                    {
                        chipId = -1;
                    }
                }
                // Non-tile conveyor cells get the empty-generator type, stored with the same
                // plus-one shift.
                if (cellData.conveyerIdx > 0 && !cellData.conveerIsTile)
                {
                    chipId = (int)Constants.ChipType.Empty_Generator + 1;
                }
                // Any goods count overrides the earlier choice; GenerateGoodsKits later places the
                // kit itself.
                if (cellData.goodsKit1 > 0 || cellData.goodsKit2 > 0 || cellData.goodsKit3 > 0 || cellData.goodsKit4 > 0 || cellData.goodsKit5 > 0)
                {
                    chipId = (int)Constants.ChipType.GoodsKit + 1;
                }
                // Water without a conveyor gets no chip, and this rule comes after all the others.
                if (cellData.conveyerIdx == 0 && cellData.isWater)
                {
                    chipId = -1;
                }
                field.chips[_x, _y] = chipId;
            }
            // Runs once the whole grid is filled, so it sees every cell's stored value; the
            // comparisons below treat the values read back through field.GetChip as unshifted chip
            // types.
            field.FirstChipGeneration();

            for (int _x = 0; _x < field.width; _x++)
            for (int _y = 0; _y < field.height; _y++)
            {
                var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                // Only cells whose data has passable set to false get a chip object from this
                // loop; passable cells are skipped.
                if (cellData.passable)
                    continue;
                var chip = field.GetChip(_x, _y);
                if (chip >= 0)
                {
                    //emptyChip
                    if (chip == (int)Constants.ChipType.Empty_Generator)
                    {
                        GetNewEmptyChip(_x, _y, new Vector3(0f, 2f, 0f));
                    }
                    else
                    {

                        // lockPow carries both lock and blister: it is the lock count when there
                        // are locks and no coral, otherwise 5 when the cell has a blister, which
                        // the spawners turn into a Blister instead of a Lock.
                        int lockPow = 0;
                        if (cellData.locks > 0 && cellData.coral == 0)
                        {
                            lockPow = cellData.locks;
                        }
                        else if (cellData.blister > 0)
                            lockPow = 5;// blister code
                        
                        // field.lockchip keeps the plain lock count, or 0 when the cell has coral,
                        // whatever the blister choice above.
                        field.lockchip[_x, _y] = cellData.coral == 0 ? cellData.locks : 0;                        

                        // Spawner priority is climber born point, then exploding types, firework,
                        // hat, toy, slice, acorn, timer bomb and simple chips. Apart from
                        // AddPowerup, which uses the slot position, each spawner here is given the
                        // position (0, 2, 0).
                        if (cellData.climberBornPoint)
                        {
                            GetNewLizard(_x, _y, new Vector3(0f, 2f, 0f), chip);
                        }
                        else if (cellData.exploidType > 0)
                        {

                            // An exploidType of 10 or more gives a rainbow, which gets the ice
                            // shell but no lock or blister; lower positive values map to bomb
                            // pools through AddPowerup.
                            if (cellData.exploidType >= 10)
                                GetNewRainbow(_x, _y, new Vector3(0f, 2f, 0f), false, cellData.ice);
                            else
                            {
                                if (cellData.ground == "GROUND_WITH_BOMB" || cellData.ground == "GROUND_WITH_FIRECRACKER")
                                    continue;//GenerateGround will do it

                                AddPowerup(_x, _y, cellData.exploidType, lockPow, cellData.ice);
                            }
                        }
                        else if (chip == (int)Constants.ChipType.Firework)
                        {
                            GetNewFirework(_x, _y, new Vector3(0f, 2f, 0f), cellData.helpBonusColor);
                        }
                        else if (chip == (int)Constants.ChipType.Magic_Hat)
                        {
                            GetNewCap(_x, _y, new Vector3(0f, 2f, 0f), cellData.countFreeMoves, lockPow, cellData.ice);
                        }
                        else if (chip == (int)Constants.ChipType.Toy_Red || chip == (int)Constants.ChipType.Toy_Blue || chip == (int)Constants.ChipType.Toy_Yellow || chip == (int)Constants.ChipType.Toy_Orange || chip == (int)Constants.ChipType.Toy_Violet || chip == (int)Constants.ChipType.Toy_Green)
                        {
                            GetNewToy(_x, _y, new Vector3(0f, 2f, 0f), chip, lockPow);
                        }
                        else if (chip == (int)Constants.ChipType.Slice_Gum || chip == (int)Constants.ChipType.Slice_Chocolate || chip == (int)Constants.ChipType.Slice_Lemon || chip == (int)Constants.ChipType.Slice_Cherrie)
                        {
                            GetNewSlice(_x, _y, new Vector3(0f, 2f, 0f), chip, lockPow);
                        }
                        else if (chip == (int)Constants.ChipType.Acorn)
                        {
                            GetNewAcorn(_x, _y, new Vector3(0f, 2f, 0f), lockPow, cellData.ice);
                        }
                        else if (Utils.IsTimerTile(chip))
                        {
                            // Timer bombs take their starting move count from the cell's
                            // timerBombMovesCount.
                            GetNewTimerBomb(_x, _y, new Vector3(0f, 2f, 0f), (Constants.ChipType)chip, cellData.timerBombMovesCount, lockPow, cellData.ice);
                        }
                        else if (chip < (int)Constants.ChipType.Acorn) //berry
                        {
                            // Types below Acorn are spawned as simple chips, whose spawner clamps
                            // the id to the range 0 to 7.
                            GetNewSimpleChip(_x, _y, new Vector3(0f, 2f, 0f), chip, lockPow, cellData.ice);
                        }
                        else if (chip == (int)Constants.ChipType.Tile_white)
                        {
                            GetNewSimpleChip(_x, _y, new Vector3(0f, 2f, 0f), chip, lockPow, cellData.ice);
                        }
                        else if (chip == (int)Constants.ChipType.GoodsKit)
                        {
                            // Goods kit cells get no object here; GenerateGoodsKits creates their
                            // chip afterwards.
                            if (ResourceManager.GetGeneralSettings().DebugMode)
                                Debug.Log("GoodsKit");
                        }
                        else
                        {
                            if (ResourceManager.GetGeneralSettings().DebugMode)
                                Debug.Log("No chip with id: " + chip);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies each cell's coral value into field.honey and puts honey on each slot cell with a
        /// positive value. When the cell also has locks, their count becomes the honey's lock
        /// power; GenerateChips and GenerateGoodsKits add Lock objects only where coral is 0, so
        /// such cells get no separate Lock.
        /// </summary>
        public virtual void GenerateHoney()
        {
            Slot slot;
            Honey newOccupant;
            var honeyList = new List<Honey>();
            for (int _x = 0; _x < field.width; _x++)
                for (int _y = 0; _y < field.height; _y++)
                {
                    var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                    field.honey[_x, _y] = (int)cellData.coral;
                    
                    if (field.slots[_x, _y] && field.honey[_x, _y] > 0)
                    {
                        slot = GetSlot(_x, _y);    
                        newOccupant = GetNewHoney(_x, _y, slot.transform.position);
                        if (cellData.locks > 0)
                            newOccupant.SetLockPower(cellData.locks);
                        honeyList.Add(newOccupant);
                    }
                }

            foreach (var honey in honeyList)
                honey.Initialize();
            SlotGravity.Reshading();
        }

        /// <summary>
        /// Creates a portal for each slot cell with a nonzero portalIdx and stores that index as
        /// the portal id. Portals are paired by opposite ids, so 3 connects to -3, and the link is
        /// set in both directions. A portal with no opposite partner gets no Connected value here.
        /// All pairing finishes before any portal is initialized.
        /// </summary>
        public virtual void GeneratePortals()
        {
            GameObject go;
            Slot slot;
            Portal newPortal;

            List<Portal> portals = new List<Portal>();

            for (int _x = 0; _x < field.width; _x++)
                for (int _y = 0; _y < field.height; _y++)
                {
                    var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                    field.portals[_x, _y] = cellData.portalIdx;
                    if (field.slots[_x, _y] && field.portals[_x, _y] != 0)
                    {
                        slot = GetSlot(_x, _y);
                        go = ContentAssistant.main.GetItem("Portal");
                        go.name = "Portal_" + _x.ToString() + "x" + _y.ToString();
                        go.transform.position = slot.transform.position;
                        go.transform.SetParent(slot.transform);
                        newPortal = go.GetComponent<Portal>();
                        slot.SetPortal(newPortal);
                        newPortal.slot = slot;
                        newPortal.id = field.portals[_x, _y];
                        portals.Add(newPortal);
                    }
                }

            

            foreach (var firstPortal in portals)
            {
                foreach (var secondPortal in portals)
                {
                    if (firstPortal.id == -secondPortal.id)
                    {
                        firstPortal.Connected = secondPortal;
                        secondPortal.Connected = firstPortal;
                        break;
                    }
                }
            }
            foreach (var portal in portals)
                portal.Initialize();
        }

        /// <summary>
        /// Places ground on slot cells that name a ground and no stone. Bomb and firecracker
        /// grounds become a powerup of the cell's exploidType wrapped in a Soil shell of power 1.
        /// Any other ground sets field.blocks to 1, becomes the slot's chip and takes its jewels
        /// and lock power from substrings of its name.
        /// </summary>
        public virtual void GenerateGround()
        {
            allGrounds.Clear();
            Slot slot;
            GameObject ground;
            Ground newGround;
            for (int _x = 0; _x < field.width; _x++)
            {
                for (int _y = 0; _y < field.height; _y++)
                {
                    var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                    if (field.slots[_x, _y])
                    {
                        if (!string.IsNullOrEmpty(cellData.ground) && string.IsNullOrEmpty(cellData.stone))
                        {
                            var diamond = cellData.ground.IndexOf("DIAMONDS") != -1;
                            var doubleDiamond = cellData.ground.IndexOf("DOUBLE_DIAMONDS") != -1;
                            var stone = cellData.ground.IndexOf("STONES") != -1;
                            var doubleStone = cellData.ground.IndexOf("DOUBLE_STONES") != -1;
                            
                            if (cellData.ground == "GROUND_WITH_BOMB" || cellData.ground == "GROUND_WITH_FIRECRACKER")
                            {
                                var chip = AddPowerup(_x, _y, cellData.exploidType,0,0);
                                var soil = ContentAssistant.main.GetItem<Shell>("Soil");
                                soil.SetPower(1);
                                chip.SetShell(soil);
                            }
                            else
                            {
                                field.blocks[_x, _y] = 1;
                                slot = GetSlot(_x, _y);
                                ground = ContentAssistant.main.GetItem("Ground");
                                ground.name = "Ground";
                                ground.transform.position = slot.transform.position;
                                ground.transform.SetParent(slot.transform);
                                var chip = ground.GetComponent<Chip>();
                                slot.SetChip(chip);
                                newGround = ground.GetComponent<Ground>();
                                // DOUBLE_DIAMONDS also contains DIAMONDS, so the double case is
                                // tested first: DOUBLE_DIAMONDS gives 2 jewels and DIAMONDS 1.
                                // Stones follow the same rule for lock power, 2 for DOUBLE_STONES
                                // and 1 for STONES.
                                if(doubleDiamond)
                                    newGround.SetJewels(2);
                                else if(diamond)
                                    newGround.SetJewels(1);

                                if (doubleStone)
                                    newGround.SetLockPower(2);
                                else if(stone)
                                    newGround.SetLockPower(1);
                                allGrounds.Add(newGround);
                            }
                        }
                    }
                }
            }

            foreach (var groundItem in allGrounds)
                groundItem.Initialize();
        }

        /// <summary>
        /// Turns isCow values into Bottle blocks on cells without coral; the value becomes both the
        /// field.blocks entry and the bottle's level, so isCow 2 gives a level 2 bottle. It writes
        /// field.blocks for every unclaimed cell, including 0 where there is no bottle.
        /// </summary>
        public virtual void GenerateBottles()
        {
            Slot slot;
            GameObject bottle;
            Block newBottle;
            int isBottle = 0;

            for (int _x = 0; _x < field.width; _x++)
            {
                for (int _y = 0; _y < field.height; _y++)
                {
                    var cellData = fieldData.GetCell(_x, field.height - _y - 1);
                    isBottle = cellData.coral <= 0 ? cellData.isCow : 0;
                    if (field.blocks[_x, _y] > 0)
                    {
                        if (isBottle > 0)
                            Debug.LogError("[FieldAssistant.GenerateBottles] Bad field data: block already exist!");
                        continue;
                    }
                    field.blocks[_x, _y] = isBottle;

                    if (field.slots[_x, _y] && field.blocks[_x, _y] > 0)
                    {
                        slot = GetSlot(_x, _y);
                        bottle = ContentAssistant.main.GetItem("Bottle");
                        bottle.transform.position = slot.transform.position;
                        bottle.name = "Bottle_" + _x.ToString() + "x" + _y.ToString();
                        bottle.transform.parent = slot.transform;
                        newBottle = bottle.GetComponent<Block>();
                        slot.SetBlock(newBottle);
                        newBottle.slot = slot;
                        newBottle.level = field.blocks[_x, _y];
                        newBottle.Initialize();
                    }
                }
            }
            SlotGravity.Reshading();
        }

        /// <summary>
        /// Passes each beehive record from the level data to BeehivePart.GenerateFullBeehive; a
        /// level without a beehive list adds nothing.
        /// </summary>
        public virtual void GenerateBeehives()
        {
            if (fieldData.beehives == null)
                return;
            foreach (var beehive in fieldData.beehives)
                BeehivePart.GenerateFullBeehive(beehive, main);
            
        }

        /// <summary>
        /// Spawns a chip of the type drawn by ChipSet.GetRandomChipId, using default extra data: no
        /// lock or shell, 10 moves for timer bombs and a random simple colour for fireworks. Any
        /// other drawn type returns null.
        /// </summary>
        public Chip GetNewRandomChip(int x, int y, Vector3 position)
        {
            int chipId = ChipSet.GetRandomChipId();
            if (chipId < (int)Constants.ChipType.Acorn)
            {
                return GetNewSimpleChip(x, y, position, chipId, 0, 0);
            }
            else if (chipId == (int)Constants.ChipType.Tile_white)
            {
                return GetNewSimpleChip(x, y, position, chipId, 0, 0);
            }
            else if (chipId == (int)Constants.ChipType.Acorn)
            {
                return GetNewAcorn(x, y, position, 0,0);
            }
            else if(Utils.IsTimerTile(chipId))
            {
                return GetNewTimerBomb(x, y, position, (Constants.ChipType)chipId, 10,0,0);
            }
            else if (chipId == (int)Constants.ChipType.Toy_Red || chipId == (int)Constants.ChipType.Toy_Blue || chipId == (int)Constants.ChipType.Toy_Yellow || chipId == (int)Constants.ChipType.Toy_Orange || chipId == (int)Constants.ChipType.Toy_Violet || chipId == (int)Constants.ChipType.Toy_Green)
            {
                return GetNewToy(x, y, position, chipId, 0);
            }
            else if (chipId == (int)Constants.ChipType.Slice_Gum || chipId == (int)Constants.ChipType.Slice_Chocolate || chipId == (int)Constants.ChipType.Slice_Lemon || chipId == (int)Constants.ChipType.Slice_Cherrie)
            { 
                return GetNewSlice(x, y, position, chipId);
            }
            else if (chipId == (int)Constants.ChipType.Firework)
            {
                return GetNewFirework(x, y, position, ChipSet.GetRandomSimpleChipId());
            }
            return null;
        }

        /// <summary>
        /// Takes a berry from the pool for the given colour and sets it into the slot unless
        /// dontSet is true. The id is clamped to 0 to 7 before indexing the pool, so 9 uses pool 7
        /// and -1 uses pool 0. Any exception is caught and logged, and the caller gets null.
        /// </summary>
        public Chip GetNewSimpleChip(int x, int y, Vector3 position, int id, int lockPow = 0, int shellPow = 0, bool dontSet = false)
        {
            id = Mathf.Clamp(id, 0, 7);
            try
            {
                var chipGO = MonoSingleton<PoolManager>.Instance.Berry_Pools[id].GetObject();
                var chip = chipGO.GetChip();
                chipGO.Spawn(null, position);
                if (!dontSet)
                    GetSlot(x, y).SetChip(chip);
                // A positive shellPow wraps the chip in an Ice shell of that power.
                if (shellPow > 0)
                {
                    var ice = ContentAssistant.main.GetItem<Shell>("Ice");
                    ice.SetPower(shellPow);
                    chip.SetShell(ice);
                }

                if(lockPow == 5)//lockPow= 5, 5 is blister
                {
                    GetNewBlister(x, y, GetSlot(x, y).transform.position);
                }else if(lockPow > 0)
                {
                    GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
                }
                return chip;
            }
            catch (System.Exception ex)
            {
                Debug.Log("GetNewSimpleChip Exception. ChipId " + id);
                Debug.Log(ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Spawns the EmptyChip prefab at the given position and sets it as the slot's chip;
        /// GenerateChips uses it for empty-generator cells.
        /// </summary>
        public Chip GetNewEmptyChip(int x, int y, Vector3 position)
        {
            var chipInst = ContentAssistant.main.GetItem("EmptyChip");
            chipInst.transform.position = position;
            chipInst.name = "EmptyChip";
            var chip = chipInst.GetComponent<Chip>();
            GetSlot(x, y).SetChip(chip);
            return chip;
        }

        /// <summary>
        /// Returns null without spawning when the slot already holds a chip whose chipType is Toy.
        /// The toy type id is reduced modulo 50 to index Toy_Pools.
        /// </summary>
        public Chip GetNewToy(int x, int y, Vector3 position, int id, int lockPow=0)
        {            
            var slot = GetSlot(x, y);
            var prevChip = slot.GetChip();
            if (prevChip && prevChip.chipType == "Toy")
                return null;
            
            id %= 50;            
            var chipGO = MonoSingleton<PoolManager>.Instance.Toy_Pools[id].GetObject();
            chipGO.Spawn(null, position);
            var chip = chipGO.GetChip();
            slot.SetChip(chip);

            if(lockPow == 5)//lockPow= 5, 5 is blister
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }else if(lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            return chip;            
        }

        /// <summary>
        /// Spawns a magic hat chip with fm as its move count, applies ice and then blister or lock
        /// from the given powers, and initializes the Cap last, after those settings are in place.
        /// </summary>
        public Chip GetNewCap(int x, int y, Vector3 position, int fm, int lockPow=0, int shellPow=0)
        {
            var chipGO = MonoSingleton<PoolManager>.Instance.Cap_Pool.GetObject();
            chipGO.Spawn(null, position);
            chipGO.name = "Cap";
            var chip = chipGO.GetChip();
            GetSlot(x, y).SetChip(chip);

            var cap = chipGO.GetComponent<Cap>();
            cap.MovesCount = fm;

            if (shellPow > 0)
            {
                var ice = ContentAssistant.main.GetItem<Shell>("Ice");
                ice.SetPower(shellPow);
                chip.SetShell(ice);
            }

            if (lockPow == 5)//lockPow= 5, 5 is blister
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            cap.Initialize();
            return chip;
        }

        /// <summary>
        /// Spawns an acorn chip into the slot, then applies ice and lock or blister from the given
        /// powers.
        /// </summary>
        public Chip GetNewAcorn(int x, int y, Vector3 position, int lockPow=0, int shellPow=0)
        {
            var chipGO = MonoSingleton<PoolManager>.Instance.Acorn_Pool.GetObject();
            chipGO.Spawn(null, position);
            chipGO.name = "AcornChip";
            var chip = chipGO.GetChip();
            GetSlot(x, y).SetChip(chip);

            if (shellPow > 0)
            {
                var ice = ContentAssistant.main.GetItem<Shell>("Ice");
                ice.SetPower(shellPow);
                chip.SetShell(ice);
            }

            if (lockPow == 5)//lockPow= 5, 5 is blister
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            return chip;
        }

        /// <summary>
        /// Spawns a cannon bomb with no lock or shell; ReplaceSlotToCannonBomb uses it after
        /// clearing the old chip.
        /// </summary>
        public Chip GetNewCannonBomb(int x, int y, Vector3 position)
        {
            var chipGO = MonoSingleton<PoolManager>.Instance.CannonBomb_Pool.GetObject();
            chipGO.Spawn(null, position);
            chipGO.name = "CannonBomb";
            var chip = chipGO.GetChip();
            GetSlot(x, y).SetChip(chip);
            return chip;
        }

        /// <summary>
        /// The chip type modulo 60 indexes TimerBomb_Pools, and the bomb gets movesCount before it
        /// is set into the slot. GetOneColorChipSlots uses the same modulo 60 to compare timer
        /// bombs and standard tiles by colour.
        /// </summary>
        public Chip GetNewTimerBomb(int x, int y, Vector3 position, Constants.ChipType chipType, int movesCount, int lockPow = 0, int shellPow = 0)
        {
            int timerBombIndex = (int)chipType % 60;
            var chipGO = MonoSingleton<PoolManager>.Instance.TimerBomb_Pools[timerBombIndex].GetObject();
            chipGO.Spawn(null, position);
            chipGO.name = string.Format("{0}: {1}", "TimerBomb", chipType.ToString());
            chipGO.SetMovesCount(movesCount);
            var chip = chipGO.GetChip();
            GetSlot(x, y).SetChip(chip);

            if (shellPow > 0)
            {
                var ice = ContentAssistant.main.GetItem<Shell>("Ice");
                ice.SetPower(shellPow);
                chip.SetShell(ice);
            }

            if (lockPow == 5)//lockPow= 5, 5 is blister
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }
            return chip;
        }

        /// <summary>
        /// The chip type is used directly as the index into Lizard_Pools.
        /// </summary>
        public Chip GetNewLizard(int x, int y, Vector3 position, int id)
        {
            var chipGO = MonoSingleton<PoolManager>.Instance.Lizard_Pools[id].GetObject();
            chipGO.Spawn(null, position);
            chipGO.name = "Lizard" + id;
            var chip = chipGO.GetChip();
            GetSlot(x, y).SetChip(chip);
            return chip;
        }

        /// <summary>
        /// Hides any chip already in the slot, then spawns a beehive part and sets its chip as the
        /// slot's chip.
        /// </summary>
        public BeehivePart GetNewBeehivePart(int x, int y, Vector3 position)
        {
            var slot = GetSlot(x, y);

            if (slot.GetChip())
                slot.GetChip().HideChip();
            var BeehivePartGO = MonoSingleton<PoolManager>.Instance.BeehivePart_Pool.GetObject();
            BeehivePartGO.Spawn(null, position);
            BeehivePartGO.name = "BeehivePart";

            var newBeehivePart = BeehivePartGO.gameObject.GetComponent<BeehivePart>();
            slot.SetChip(newBeehivePart.GetChip());

            return newBeehivePart;
        }

        /// <summary>
        /// Works like GetNewToy: it refuses a slot that already holds a Slice chip and uses the
        /// type modulo 70 as the pool index.
        /// </summary>
        public Chip GetNewSlice(int x, int y, Vector3 position, int id, int lockPow=0)
        {
            var slot = GetSlot(x, y);
            var prevChip = slot.GetChip();
            if (prevChip && prevChip.chipType == "Slice")
                return null;

            id %= 70;
            var chipGO = MonoSingleton<PoolManager>.Instance.Slice_Pools[id].GetObject();
            chipGO.Spawn(null, position);
            var chip = chipGO.GetChip();
            slot.SetChip(chip);

            if (lockPow == 5)//lockPow= 5, 5 is blister
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            return chip;
        }

        /// <summary>
        /// Spawns honey as a child of the slot and initializes it before returning.
        /// </summary>
        public Honey GetNewHoney(int x, int y, Vector3 position)
        {
            var slot = GetSlot(x, y);
            var occupantGO = MonoSingleton<PoolManager>.Instance.Honey_Pool.GetObject();
            occupantGO.Spawn(slot.transform, position);
            occupantGO.name = "Honey_" + x + "x" + y;

            var newOccupant = occupantGO.gameObject.GetComponent<Honey>();
            newOccupant.slot = slot;
            newOccupant.Initialize();
            return newOccupant;
        }

        /// <summary>
        /// Parenting with worldPositionStays set to false and then setting the world position puts
        /// the ground exactly at the given point under the slot.
        /// </summary>
        public Ground GetNewGround(int x, int y, Vector3 position)
        {
            var slot = GetSlot(x, y);
            var newGroundInst = ContentAssistant.main.GetItem("Ground");
            newGroundInst.transform.SetParent(slot.transform, false);
            newGroundInst.transform.position = position;
            newGroundInst.name = "Ground";
            var newChip = newGroundInst.GetComponent<Chip>();
            slot.SetChip(newChip);
            var ground = newGroundInst.GetComponent<Ground>();
            ground.Initialize();
            return ground;            
        }

        /// <summary>
        /// Creates a Lock of the given power under the slot and registers it with slot.SetLock
        /// before initializing it.
        /// </summary>
        public Lock GetNewLock(int x, int y, Vector3 position, int lockPow = 1)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("GET LOCK");
            var slot = GetSlot(x, y);
            
            var newLockInst = ContentAssistant.main.GetItem("Lock");
            newLockInst.transform.SetParent(slot.transform, false);
            newLockInst.transform.position = position;
            newLockInst.name = "Lock_" + x + "x" + y;
            var newLock = newLockInst.GetComponent<Lock>();
            newLock.slot = slot;
            newLock.power = lockPow;

            slot.SetLock(newLock);

            newLock.Initialize();
            return newLock;
        }

        /// <summary>
        /// Blister counterpart of GetNewLock, with no power value; it is registered through
        /// slot.SetBlister.
        /// </summary>
        public Blister GetNewBlister(int x, int y, Vector3 position)
        {
            var slot = GetSlot(x, y);
            
            var newBlisterInst = ContentAssistant.main.GetItem("Blister");
            newBlisterInst.transform.SetParent(slot.transform, false);
            newBlisterInst.transform.position = position;
            newBlisterInst.name = "Blister_" + x + "x" + y;
            var newBlister = newBlisterInst.GetComponent<Blister>();

            newBlister.slot = slot;

            slot.SetBlister(newBlister);

            newBlister.Initialize();
            return newBlister;
        }

        /// <summary>
        /// Spawns a firework under the slot. Its id is a colour id: the cell's helpBonusColor
        /// during the board build, or a random simple colour from GetNewRandomChip.
        /// </summary>
        public Chip GetNewFirework(int x, int y, Vector3 position, int id)
        {
            var slot = GetSlot(x, y);
            
            var chipGO = MonoSingleton<PoolManager>.Instance.Firework_Pool.GetObject();
            chipGO.Spawn(slot.transform, position);
            chipGO.name = "Firework";
            var chip = chipGO.GetChip();
            slot.SetChip(chip);

            var firework = chipGO.GetComponent<Firework>();
            firework.Id = id;
            firework.Initialize();
            return chip;
        }

        /// <summary>
        /// Copies the lawnmower settings from the cell data; lawnmowerDirection is cast directly to
        /// Lawnmower.MoveDirection.
        /// </summary>
        private Lawnmower GetNewLawnmower(Match3Level.CellData cellData)
        {
            GameObject lmowerInst = ContentAssistant.main.GetItem("Lawnmower");
            lmowerInst.name = "Lawnmower";
            var lawnMower = lmowerInst.GetComponent<Lawnmower>();
            lawnMower.color = cellData.color;
            lawnMower.targetColor = cellData.lawnmowerTargetColor;
            lawnMower.activateCount = cellData.lawnmowerBottleCount;
            lawnMower.speed = cellData.lawnmowerSpeed;
            lawnMower.direction = (Lawnmower.MoveDirection)cellData.lawnmowerDirection;
            return lawnMower;
        }

        /// <summary>
        /// Maps a match length to a bomb type for GetNewBombByExploidType. A length of 9 or more
        /// gives 4, 7 or 8 gives 3, and 5 or 6 gives 1 or 2 at random, since the upper bound of the
        /// integer Random.Range is exclusive. Anything shorter gives -1, which that method turns
        /// into null.
        /// </summary>
        public int GetBonusExploidTypeForWayCount(int wayCount)
        {
            if (wayCount >= 9)
                return 4;
            else if (wayCount >= 7)
                return 3;
            else if (wayCount >= 5)
                return Random.Range(1, 3);
            else
                return -1;
        }

        /// <summary>
        /// exploidType is a 1-based index into Bomb_Pools: with three pools, types 1 to 3 are
        /// valid, 0 or 4 log a message in debug mode and return null, and negative types return
        /// null without a message.
        /// </summary>
        public Chip GetNewBombByExploidType(int x, int y, Vector3 position, int exploidType, int lockPow = 0, int shellPow = 0)
        {
            if (exploidType < 0)
                return null;

            if (exploidType == 0 || exploidType > MonoSingleton<PoolManager>.Instance.Bomb_Pools.Count)
            {
                if(ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.Log("Invalid bomb exploidType: " + exploidType);
                return null;
            }

            var bombInst = MonoSingleton<PoolManager>.Instance.Bomb_Pools[exploidType-1].GetObject();
            var chip = bombInst.GetChip();
            bombInst.Spawn(null, position);
            GetSlot(x, y).SetChip(chip);

            if (shellPow > 0)
            {
                var ice = ContentAssistant.main.GetItem<Shell>("Ice");
                ice.SetPower(shellPow);
                chip.SetShell(ice);
            }

            if (lockPow == 5)//lockPow= 5, 5 is blister
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            // Line bombs are flipped when horizontal in the left half or vertical in the lower
            // half, judged with integer halves: on a 9-wide board, columns 0 to 3 count as left.
            var line = bombInst as BombLine;
            if (line != null)
            {
                var flipDirection = x < width / 2 && line.lineDirection == BombLine.Directions.Horizontal ||
                                    y < height / 2 && line.lineDirection == BombLine.Directions.Vertical;
                if (bombInst is BombLine)
                    (bombInst as BombLine).SetFlip(flipDirection);
            }

            return chip;
        }

        /// <summary>
        /// Spawns a rainbow, sets it into the slot unless dontSet is true, and wraps it in Ice when
        /// shellPow is positive; it takes no lock power.
        /// </summary>
        public Chip GetNewRainbow(int x, int y, Vector3 position, bool dontSet=false, int shellPow=0)
        {
            var powInst = MonoSingleton<PoolManager>.Instance.Rainbow_Pool.GetObject();
            powInst.Spawn(null, position);
            var chip = powInst.GetChip();
            if(!dontSet)
                GetSlot(x, y).SetChip(chip);
            if (shellPow > 0)
            {
                var ice = ContentAssistant.main.GetItem<Shell>("Ice");
                ice.SetPower(shellPow);
                chip.SetShell(ice);
            }

            return chip;
        }

        /// <summary>
        /// Hides the slot's current chip before spawning the bomb at the slot's own coordinates and
        /// position; returns null when the bomb type is invalid.
        /// </summary>
        public Chip AddPowerup(int x, int y, int exploidType, int lockPow=0, int shellPow=0)
        {
            var slot = GetSlot(x, y);
            if (slot.GetChip())
                slot.GetChip().HideChip();
            
            return GetNewBombByExploidType(slot.x, slot.y, slot.transform.position, exploidType, lockPow, shellPow);
        }

        /// <summary>
        /// Picks a random replaceable slot, with no neighbour requirement, and turns its chip into
        /// the given powerup; returns null when no slot qualifies.
        /// </summary>
        public Chip ReplaceRandomChipToPowerup(int exploidType, bool simple)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("REPLACE TO PA " + exploidType);
            var slot = GetRandomSlotToReplaceChip(simple);
            if (slot != null)
                return AddPowerup(slot.x, slot.y, exploidType);
            return null;
        }

        /// <summary>
        /// Clears the current chip through ProcessMatch(false) before spawning the cannon bomb,
        /// rather than hiding it as AddPowerup does.
        /// </summary>
        public Chip ReplaceSlotToCannonBomb(Slot slot)
        {
            if (slot == null)
                return null;
            var chip = slot.GetChip();
            if(chip)
                slot.ProcessMatch(false);
            return GetNewCannonBomb(slot.x, slot.y, slot.transform.position);
        }

        /// <summary>
        /// Needs a replaceable slot, skipping transporters, with a neighbour that holds a chip
        /// which is not already a rainbow; for the neighbours this predicate takes the place of the
        /// plain CanReplaceChip test.
        /// </summary>
        public Chip ReplaceRandomChipToRainbow()
        {
            var slot = GetRandomSlotToReplaceChip(true, true, true, s => s.GetChip() && s.GetChip().powerup != Chip.PowerupType.Rainbow);
            if (slot != null)
            {
                slot.GetChip().HideChip();
                return GetNewRainbow(slot.x, slot.y, slot.transform.position);
            }
            return null;
        }

        /// <summary>
        /// Draws up to count distinct slots that pass SessionAssistant.CanReplaceChip by sampling
        /// allSlots at random. count is capped at the number of slots, and the loop gives up after
        /// 1000 draws, so when only 2 slots qualify and 5 are asked for, it logs an error and
        /// returns the ones found by then.
        /// </summary>
        public List<Slot> GetRandomSlots(int count, bool simple, bool withoutTransporters = false, bool withLocked = false)
        {
            var slotCount = allSlots.Count;
            if (count > slotCount)
                count = slotCount;
            
            var result = new List<Slot>();
            int it = 0;
            while (result.Count < count)
            {
                if (++it > 1000)
                {
                    Debug.LogError("More than 1000 random find iterations!!!");
                    break;
                }
                var slot = allSlots[Random.Range(0, slotCount)];
                if (result.Contains(slot))
                    continue;
                if (!SessionAssistant.CanReplaceChip(slot, simple, withoutTransporters, withLocked))
                    continue;
                result.Add(slot);                
            }

            return result;
        }

        /// <summary>
        /// Draws slots without repetition from a copy of allSlots until one passes CanReplaceChip.
        /// With swapPotencial, the slot also needs a neighbour, checked left, right, top then
        /// bottom, that passes extraCond when one is given, or CanReplaceChip otherwise; a slot
        /// failing this is dropped and the search goes on. Returns null once every slot has been
        /// tried.
        /// </summary>
        public Slot GetRandomSlotToReplaceChip(bool simple, bool withoutTransporters = false, bool swapPotencial = false, System.Predicate<Slot> extraCond = null)
        {            
            var slotsLeft = new List<Slot>(allSlots);
            while (slotsLeft.Count > 0)
            {
                var slot = slotsLeft.GetRandom();

                // A null draw ends the whole search with null.
                if (!slot)
                    return null;
                
                slotsLeft.Remove(slot);
                if (!SessionAssistant.CanReplaceChip(slot, simple, withoutTransporters, false))
                    continue;

                if (swapPotencial)
                {
                    if (slot.leftSlot != null)
                    {
                        if ((extraCond == null && SessionAssistant.CanReplaceChip(slot.leftSlot, simple, withoutTransporters, false)) ||
                            (extraCond != null && extraCond(slot.leftSlot)))
                            return slot;
                    }

                    if (slot.rightSlot != null)
                    {
                        if ((extraCond == null && SessionAssistant.CanReplaceChip(slot.rightSlot, simple, withoutTransporters, false)) ||
                            (extraCond != null && extraCond(slot.rightSlot)))
                            return slot;
                    }

                    if (slot.topSlot != null)
                    {
                        if ((extraCond == null && SessionAssistant.CanReplaceChip(slot.topSlot, simple, withoutTransporters, false)) ||
                            (extraCond != null && extraCond(slot.topSlot)))
                            return slot;
                    }

                    if (slot.bottomSlot != null)
                    {
                        if ((extraCond == null && SessionAssistant.CanReplaceChip(slot.bottomSlot, simple, withoutTransporters, false)) ||
                            (extraCond != null && extraCond(slot.bottomSlot)))
                            return slot;
                    }
                }
                else
                {
                    return slot;
                }                
            }
            return null;
        }

        /// <summary>
        /// Collects the slots that pass filter, then tries them in random order until one passes
        /// condition. Each tried slot goes into refuseSlot; once all have been tried without
        /// success it returns null, and with no candidates at all it returns null too.
        /// </summary>
        public Slot GetRandomSlot(System.Predicate<Slot> filter, System.Predicate<Slot> condition)
        {
            List<Slot> refuseSlot = new List<Slot>();
            List<Slot> listSlot = new List<Slot>();
            Slot resultSlot = null;

            foreach (var slot in allSlots)
            {
                if (filter(slot))
                {
                    listSlot.Add(slot);
                }
            }

            var length = listSlot.Count;
            if (length > 0)
            {
                resultSlot = listSlot[Random.Range(0, length)];
                while (true)
                {
                    if (refuseSlot.Count >= length)
                        return null;

                    // Redraws until an untried slot comes up; picks are uniform over the whole
                    // candidate list, so with few untried slots left this can take many draws.
                    while (refuseSlot.Contains(resultSlot))
                    {
                        resultSlot = listSlot[Random.Range(0, length)];
                    }
                    refuseSlot.Add(resultSlot);                    
                    if (condition(resultSlot))
                        break;
                }
            }
            return resultSlot;
        }

        /// <summary>
        /// Checks field.GetSlot first because slots has keys only for cells that have a slot;
        /// returns null otherwise.
        /// </summary>
        public Slot GetSlot(int x, int y)
        {
            return field.GetSlot(x, y) ? slots[new Vector2(x, y)] : null;
        }

        public bool GetWater(int x, int y)
        {
            return field.GetWater(x, y);
        }

        public bool GetHoney(int x, int y)
        {
            return field.GetHoney(x, y);
        }

        public int GetTransporters(int x, int y)
        {
            return field.GetTransporters(x, y);
        }

        /// <summary>
        /// Moves the coordinate one step toward side using Utils.SideOffsetX and SideOffsetY, then
        /// looks it up the same way as GetSlot.
        /// </summary>
        public Slot GetNearSlot(int x, int y, Side side)
        {
            var offsetX = Utils.SideOffsetX(side);
            var offsetY = Utils.SideOffsetY(side);
            return field.GetSlot(x + offsetX, y + offsetY) ? slots[new Vector2(x + offsetX, y + offsetY)] : null;
        }

        public Chip GetChip(int x, int y)
        {
            return field.GetSlot(x, y) ? slots[new Vector2(x, y)].GetChip() : null;
        }

        public Jelly GetJelly(int x, int y)
        {
            return field.GetSlot(x, y) ? slots[new Vector2(x, y)].GetJelly() : null;
        }

        public Block GetBlock(int x, int y)
        {
            return field.GetSlot(x, y) ? slots[new Vector2(x, y)].GetBlock() : null;
        }

        /// <summary>
        /// Finds slots holding a standard or timer tile of the same colour as id, comparing ids
        /// modulo 60, so a timer bomb and a plain tile whose ids differ by 60 count as one colour.
        /// Slots with waitChip above 0 or with honey are left out, and suitableChipAction is called
        /// once for each chip whose slot is added.
        /// </summary>
        public List<Slot> GetOneColorChipSlots(int id, System.Action<Chip> suitableChipAction = null)
        {            
            var result = new List<Slot>();            
            foreach (var chip in allChips)
            {
                var isSuitableChip = (Utils.IsTimerTile(chip.id) || Utils.IsStandardTile(chip.id)) && chip.id % 60 == id % 60;
                if (isSuitableChip && chip.parentSlot && chip.parentSlot.slot && chip.parentSlot.slot.waitChip <= 0 && !chip.parentSlot.slot.GetHoney())
                {                    
                    result.Add(chip.parentSlot.slot);
                    if (suitableChipAction != null)
                        suitableChipAction(chip);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the group of placed berries that share the most common chip id, or null when
        /// none remain. Null and unplaced berries are removed from a copy, so main.allBerries is
        /// left unchanged; OrderByDescending is stable, so on a tie the id met first in the list
        /// wins.
        /// </summary>
        public IGrouping<int, SimpleChip> GetMostCountSimpleChipsGroup()
        {
            var chipsList = new List<SimpleChip>(main.allBerries);
            chipsList.RemoveAll(berry => berry == null || berry.GetChip() == null || berry.GetChip().parentSlot == null);
            var allGroups = chipsList.GroupBy(chip => chip.GetChip().id);
            return allGroups.OrderByDescending(grp => grp.Count()).FirstOrDefault();
        }
    }
}
