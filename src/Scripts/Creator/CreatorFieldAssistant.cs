/*
 * Drives a level editor's board: it turns saved level data into an editable grid of slots and
 * scene objects, and turns the edited grid back into level data for saving. LoadLevel and
 * ClearLevel rebuild fieldData and field and create every slot first. LoadLevel then runs the
 * Generate steps, which place content and set flags on each CreatorSlot. UpdateFieldData later
 * reads those flags, the field arrays and the slot contents back into the cells, trims the grid
 * and fills the level-wide lists. fieldData rows run top to bottom while slot y runs bottom to
 * top, so each lookup converts with height - y - 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Keeps one editor-side instance reachable through main, and holds the editor-only lists of
    /// gnomes, beehives and conveyor tiles that UpdateFieldData needs to write treasures, beehives
    /// and conveyor steps.
    /// </summary>
    public class CreatorFieldAssistant : FieldAssistant
    {
        /// <summary>
        /// Raised after a level is loaded or cleared, with the fieldData the board was built from.
        /// </summary>
        public static event Action<Match3Level.FieldData> OnLoadField;
        /// <summary>
        /// Raised inside UpdateFieldData after the grid has been trimmed and before treasures,
        /// beehives, blisters and the chip set are written, so handlers see trimmed cells but not
        /// those lists.
        /// </summary>
        public static event Action<Match3Level.FieldData> OnPreSaveField;

        /// <summary>
        /// Set in Awake to the instance that woke.
        /// </summary>
        public static CreatorFieldAssistant main;

        /// <summary>
        /// One conveyor tile: id is the line number counted from 1, step is its position along that
        /// line, slot is the tile it sits on, and locked is the value saved as conveerIsTile.
        /// GenerateTransportersLines fills these from cell data and UpdateFieldData writes them
        /// back.
        /// </summary>
        public struct TransportLine
        {
            public int id;
            public int step;
            public Slot slot;
            public bool locked;

            public TransportLine(int thisId, int thisStep, Slot thisSlot, bool thisLocked)
            {
                id = thisId;
                step = thisStep;
                slot = thisSlot;
                locked = thisLocked;
            }
        }

        /// <summary>
        /// Rebuilt by GenerateGnomes from every Gnome in the scene; on save, each entry becomes one
        /// treasure at the gnome's start position.
        /// </summary>
        public List<Gnome> allGnomes = new List<Gnome>(20);
        /// <summary>
        /// Copied from fieldData.beehives on load and written back as new Beehive entries on save;
        /// when the list is empty, save leaves fieldData.beehives untouched.
        /// </summary>
        public List<Match3Level.Beehive> allBeehives = new List<Match3Level.Beehive>();

        /// <summary>
        /// Indexed by slot x and y, with y counted bottom-up. An id of 0 means no conveyor tile,
        /// and UpdateFieldData uses that to decide whether to write conveyor fields and water.
        /// </summary>
        public CreatorFieldAssistant.TransportLine[,] transporterLines;
        
        /// <summary>
        /// The number of portal slots found by GeneratePortals divided by two and rounded down;
        /// ClearLevel resets it to 0.
        /// </summary>
        public int portalsKey;
        
        /// <summary>
        /// -1 makes Start build an empty board; any other value leaves the board alone at start.
        /// </summary>
        public static int currentLevel = -1;
        public static string currentAbGroup = string.Empty;

        public bool Ischanged;

        /// <summary>
        /// Registers the instance in main after the base setup has run.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            main = this;
        }

        /// <summary>
        /// Builds the blank 9 by 9 board only while currentLevel is still -1.
        /// </summary>
        protected void Start()
        {
            if (currentLevel == -1)
            {
                ClearLevel();
            }
        }
        
        /// <summary>
        /// Replaces the board with a blank 9 by 9 grid where every cell exists and none is a born
        /// point. It then resets the editor-only state, so no conveyor, gnome, ground, occupant,
        /// beehive or portal data from an earlier level survives.
        /// </summary>
        [ContextMenu("ClearLevel")]
        public void ClearLevel()
        {
            RemoveFieldImmediate();

            field = new Field(9, 9);

            fieldData = new Match3Level.FieldData
            {
                lines = new Match3Level.LineData[9]
            };
            
            // Rows are built top to bottom, the way fieldData stores them; GenerateSlots flips
            // them into slot y.
            for (int y = 0; y < fieldData.lines.Length; y++)
            {
                fieldData.lines[y] = new Match3Level.LineData();
                fieldData.lines[y].cells = new Match3Level.CellData[9];
                for (int x = 0; x < fieldData.lines[y].cells.Length; x++)
                {
                    fieldData.lines[y].cells[x] = new Match3Level.CellData{exists = true, isBornPoint = false};
                }
            }

            GenerateSlots();

            // Resets the per-line step counters to six zeroed entries.
            TransporterLinesCore.Init.LineIdSteps = new int[6];
            
            // A new array makes every tile read id 0, which means no conveyor.
            transporterLines = new TransportLine[9, 9];
            
            allGrounds.Clear();
            allGnomes.Clear();
            allOccupant.Clear();
            allBeehives.Clear();
            
            // Uses the same 1.5 unit x offset as LoadLevel, so cleared and loaded boards sit in
            // the same place.
            slotFolder.transform.position = new Vector3(1.5f, 0, 0);
            
            portalsKey = 0;

            // Listeners receive the blank data before the camera frames the new board.
            EventHelper.SafeCall(OnLoadField, fieldData);
            
            FieldCamera.Instance.ShowField();
        }

        /// <summary>
        /// Saves the edited board under the level number and group. UpdateFieldData writes slot
        /// state into fieldData and replaces it with a trimmed copy, that copy is saved, and then
        /// the untrimmed fieldData is put back so the editor grid keeps matching the size of field.
        /// </summary>
        [ContextMenu("SaveLevel")]
        public void SaveLevel(int levelNumber, string abGroupId)
        {
            // Keeps the untrimmed data object, because TrimFieldData inside UpdateFieldData swaps
            // fieldData for a smaller one.
            var fullFieldData = fieldData;
            UpdateFieldData();

            LevelLoadController.SaveFieldData(fieldData, levelNumber, abGroupId);
            fieldData = fullFieldData;
        }

        [ContextMenu("Load Level")]
        public void LoadLevel(int levelNumber, string abGroupId)
        {
            RemoveFieldImmediate();
            
            fieldData = LevelLoadController.GetCreatorFieldData(levelNumber, abGroupId);

            // field takes its size from the loaded data, so every Generate step below loops over
            // that width and height.
            field = new Field(fieldData.width, fieldData.height);

            TransporterLinesCore.Init.LineIdSteps = new int[6];
            
            transporterLines = new TransportLine[11, 9];
            
            // Slots come first, because the later steps look slots up by position: GenerateChips,
            // GenerateTransportersLines, GenerateLizards and GenerateGround index slots[new
            // Vector2(x, y)] directly.
            GenerateSlots();
            GenerateWater();
            GenerateWalls();
            GenerateTransporters();
            // Conveyor tiles are built from each cell's conveyerIdx and conveyerStep into
            // transporterLines.
            GenerateTransportersLines();
            GenerateJelly();
            GenerateCollectors();
            GenerateFlowerbeds();
            GeneratePortals();
            GenerateGround();
            GenerateChips();
            GenerateGnomes();
            GenerateHoney();
            GenerateLizards();
            GenerateBlocks();
            GenerateGoodsKits();
            GenerateBeehives();

            slotFolder.transform.position = new Vector3(1.5f, 0, 0);
            
            EventHelper.SafeCall(OnLoadField, fieldData);
            
            FieldCamera.Instance.ShowField();
        }

        /// <summary>
        /// Shrinks fieldData to the smallest rectangle that holds every existing cell. The first
        /// scan finds the lowest row and rightmost column that hold an existing cell, and the
        /// second scan finds the highest row and leftmost column. Rows and columns outside that box
        /// are dropped. Example: existing cells only in rows 2 to 5 and columns 1 to 6 give height
        /// 4 and width 6, and new row 0, column 0 is old row 2, column 1.
        /// </summary>
        private void TrimFieldData()
        {
            int top = field.height;
            int right = 0;

            int bottom = 0;
            int left = field.width;

            int i, l;
            
            // bottom and right start at 0 and can only grow, so they end at the largest row and
            // column indices that hold an existing cell.
            for (i = 0; i < fieldData.lines.Length; i++)
            {
                for (l = 0; l < fieldData.lines[i].Count; l++)
                {
                    if (fieldData.lines[i][l].exists)
                    {
                        bottom = Mathf.Max(i, bottom);
                        right = Mathf.Max(l, right);
                    }
                }
            }

            // top and left start at the grid size and can only shrink, so they end at the smallest
            // such indices.
            for (i = field.height - 1; i >= 0; i--)
            {
                for (l = field.width - 1; l >= 0; l--)
                {
                    if (fieldData.lines[i][l].exists)
                    {
                        top = Mathf.Min(i, top);
                        left = Mathf.Min(l, left);
                    }
                }
            }

            int height = bottom - top + 1;
            int width = right - left + 1;

            // New rows hold the old grid's cell entries, shifted by top rows and left columns.
            var newFieldData = new Match3Level.FieldData {lines = new Match3Level.LineData[height]};
            for (int y = 0; y < newFieldData.lines.Length; y++)
            {
                newFieldData.lines[y] = new Match3Level.LineData();
                newFieldData.lines[y].cells = new Match3Level.CellData[width];
                for (int x = 0; x < newFieldData.lines[y].cells.Length; x++)
                {
                    newFieldData.lines[y].cells[x] = fieldData.lines[y + top].cells[x + left];
                }
            }

            fieldData = newFieldData;
        }
        
        /// <summary>
        /// Writes the editor's current board back into fieldData cell by cell. The data cell at row
        /// y, column x maps to slot (x, height - y - 1). Its values come from the field arrays
        /// (walls, water, blocks, portals, jellies, collectors), the CreatorSlot flags set by the
        /// Generate steps, and the objects sitting on the slot. Afterwards the grid is trimmed,
        /// OnPreSaveField is raised, and the level-wide treasure, beehive, blister and chip set
        /// data are written.
        /// </summary>
        public void UpdateFieldData()
        {
            for (int y = 0; y < fieldData.lines.Length; y++)
            {
                for (int x = 0; x < fieldData.lines[y].Count; x++)
                {
                    var cell = fieldData.lines[y][x];
                    
                    int slotX = x;
                    // Example: with height 9, data row 0 (the top row) reads slot y 8, and data
                    // row 8 reads slot y 0.
                    int slotY = field.height - y - 1;
                    
                    CreatorSlot cs = slots[new Vector2(slotX, slotY)].GetComponent<CreatorSlot>();
                    var chip = cs.Slot.GetChip();

                    cell.exists = field.slots[slotX, slotY];
                    cell.isBornPoint = cs.isBurnPoint;
                    cell.passable = cs.passable;

                    // Water is recorded only for slots with no conveyor; on conveyor slots isWater
                    // keeps the value it already had.
                    if (field.transporters[slotX, slotY] <= 0 && transporterLines[slotX, slotY].id <= 0)
                    {
                        cell.isWater = field.water[slotX, slotY];
                    }

                    // A vertical wall at a slot is the wall on its right side. The same wall is
                    // written as the wallLeft of the next cell in the row, so both cells agree.
                    // Cells are visited left to right, and a cell's own visit never writes its
                    // wallLeft, so this value stays.
                    if (field.wallsV[slotX, slotY])
                    {
                        cell.wallRight = true;
                        
                        if (x + 1 < fieldData.lines[y].Count)
                        {
                            var rightCell = fieldData.lines[y][x + 1];
                            if (rightCell != null)
                                rightCell.wallLeft = true;
                        }
                    }
                    else
                    {
                        cell.wallRight = false;
                        
                        if (x + 1 < fieldData.lines[y].Count)
                        {
                            var rightCell = fieldData.lines[y][x + 1];
                            if (rightCell != null)
                                rightCell.wallLeft = false;
                        }
                    }

                    // A horizontal wall at a slot is the wall on its top side. The cell above is
                    // row y - 1, because rows run top to bottom. That row was visited earlier, and
                    // a cell's own visit never writes its wallBottom, so the value set here stays.
                    if (field.wallsH[slotX, slotY])
                    {
                        cell.wallTop = true;
                        
                        if (y - 1 >= 0)
                        {
                            var upperCell = fieldData.lines[y - 1][x];
                            if (upperCell != null)
                                upperCell.wallBottom = true;
                        }
                    }
                    else
                    {
                        cell.wallTop = false;
                        
                        if (y - 1 >= 0)
                        {
                            var upperCell = fieldData.lines[y - 1][x];
                            if (upperCell != null)
                                upperCell.wallBottom = false;
                        }
                    }

                    // Conveyor fields are written only when both field.transporters and
                    // transporterLines mark the slot; otherwise they are zeroed.
                    if (field.transporters[slotX, slotY] > 0 && transporterLines[slotX, slotY].id > 0)
                    {
                        cell.conveerIsTile = transporterLines[slotX, slotY].locked;
                        cell.conveyerIdx = transporterLines[slotX, slotY].id;
                        cell.conveyerStep = transporterLines[slotX, slotY].step;
                    }
                    else
                    {
                        cell.conveerIsTile = false;
                        cell.conveyerIdx = 0;
                        cell.conveyerStep = 0;
                    }

                    // Only a collector value of 1 marks an exit point.
                    cell.isExitPoint = field.collectors[slotX, slotY] == 1;

                    bool hasBlock = !(field.blocks[slotX, slotY] == 0);
                    var block = cs.Slot.GetBlock();
                    
                    // Block data is kept only when field.blocks is non-zero, the slot holds a
                    // block, and the slot has no flowerbed or well; otherwise every stone, box and
                    // lawnmower field is reset.
                    if (hasBlock && block != null && !cs.hasFlowerbed && !cs.hasWell)
                    {
                        // Any block that is not a Lawnmower goes to the box branch below, which
                        // writes BOX_EMPTY and the level from field.blocks; a Stone also gets
                        // STONE_EMPTY here.
                        cell.stone = (block is Stone) ? "STONE_EMPTY" : string.Empty;
                        
                        // A lawnmower stores its direction, its activation count as the bottle
                        // count, its target colour and its speed instead of a box level.
                        if (block is Lawnmower)
                        {
                            var lawnmower = (Lawnmower) block;
                            cell.lawnmowerDirection = (int) lawnmower.direction;
                            cell.lawnmowerBottleCount = lawnmower.activateCount;
                            cell.lawnmowerTargetColor = lawnmower.targetColor;
                            cell.lawnmowerSpeed = lawnmower.speed;
                        }
                        else
                        {
                            cell.box = (block == null) ? string.Empty : "BOX_EMPTY";
                            cell.boxLevel = field.blocks[slotX, slotY];
                        }
                    }
                    else
                    {
                        cell.stone = string.Empty;
                        cell.box = string.Empty;
                        cell.boxLevel = 0;
                        cell.lawnmowerDirection = -1;
                        cell.lawnmowerBottleCount = 0;
                        cell.lawnmowerTargetColor = -1;
                        cell.lawnmowerSpeed = 0;
                    }

                    var gk = cs.Slot.GetGoodsKit();
                    if (gk != null)
                    {
                        // Goods are stored plus one so that 0 can mean no kit: goods index 2 is
                        // saved as 3, and slots without a kit save all zeros.
                        cell.goodsKit1 = gk.goods[0] + 1;
                        cell.goodsKit2 = gk.goods[1] + 1;
                        cell.goodsKit3 = gk.goods[2] + 1;
                        cell.goodsKit4 = gk.goods[3] + 1;
                        cell.goodsKit5 = gk.goods[4] + 1;
                        cell.goodsKitCover = (int)gk.coverType;
                    }
                    else
                    {
                        cell.goodsKit1 = 0;
                        cell.goodsKit2 = 0;
                        cell.goodsKit3 = 0;
                        cell.goodsKit4 = 0;
                        cell.goodsKit5 = 0;
                        cell.goodsKitCover = 0;
                    }
                    
                    // Only chips that carry a TimerBomb save a moves count; every other slot saves
                    // 0.
                    var tb = (chip == null) ? null : chip.GetComponent<TimerBomb>();
                    cell.timerBombMovesCount = (tb == null) ? 0 : tb.MovesLeft;

                    bool hasGround = cs.hasGround;
                    bool hasBomb = cs.hasGroundwithBomb;
                    int stoneType = cs.GroundType;
                    int diamondType = cs.GroundDiamondType;
                    // Plain ground maps the stone level (GroundType 0, 1, 2) and the diamond level
                    // (GroundDiamondType 0, 1, 2) onto one ground name. Example: GroundType 1 with
                    // GroundDiamondType 2 saves GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS. Ground
                    // with a bomb saves GROUND_WITH_BOMB only when exploidType is above 0.
                    if (hasGround && !hasBomb)
                    {
                        // This branch covers ground with no diamonds and no explosion type. Its
                        // values come from GenerateGround, which copies them from each Ground's
                        // LockPower and Jewels.
                        if (diamondType == 0 && cs.exploidType == 0)
                        {
                            if (stoneType == 0)
                            {
                                cell.ground = "GROUND_EMPTY";
                            }
                            else if (stoneType == 1)
                            {
                                cell.ground = "GROUND_WITH_STONES";
                            }
                            else if (stoneType == 2)
                            {
                                cell.ground = "GROUND_WITH_DOUBLE_STONES";
                            }
                        }
                        else if (diamondType > 0)
                        {
                            if (stoneType == 0 && diamondType == 1)
                            {
                                cell.ground = "GROUND_WITH_DIAMONDS";
                            }
                            else if (stoneType == 0 && diamondType == 2)
                            {
                                cell.ground = "GROUND_WITH_DOUBLE_DIAMONDS";
                            }
                            else if (stoneType == 1 && diamondType == 1)
                            {
                                cell.ground = "GROUND_WITH_STONES_AND_DIAMONDS";
                            }
                            else if (stoneType == 2 && diamondType == 1)
                            {
                                cell.ground = "GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS";
                            }
                            else if (stoneType == 1 && diamondType == 2)
                            {
                                cell.ground = "GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS";
                            }
                            else if (stoneType == 2 && diamondType == 2)
                            {
                                cell.ground = "GROUND_WITH_DOUBLE_STONES_AND_DOUBLE_DIAMONDS";
                            }
                        }
                    }
                    else if (cs.exploidType > 0 && hasBomb != false)
                    {
                        cell.ground = "GROUND_WITH_BOMB";
                    }
                    else
                    {
                        // Slots with neither ground nor bomb, and slots with a bomb flag but an
                        // exploidType of 0 or below, save an empty name.
                        cell.ground = string.Empty;
                    }

                    cell.isChipsFountainWell = cs.hasWell;
                    cell.isChipsFountain = cs.hasFlowerbed;

                    // Only slots with colour 8 look for a Cap child, and its count is saved only
                    // when above 0; other colours reset countFreeMoves to 0.
                    if (cs.color == 8)
                    {
                        Cap cap = cs.Slot.GetComponentInChildren<Cap>();
                        if (cap != null)
                        {
                            if (cap.MovesCount > 0)
                            {
                                cell.countFreeMoves = cap.MovesCount;
                            }
                        }
                    }
                    else
                    {
                        cell.countFreeMoves = 0;
                    }

                    bool hasOccupant = cs.hasOccupant;
                    if (hasOccupant)
                    {
                        cell.coral = 1;
                    }
                    else
                    {
                        cell.coral = 0;
                    }

                    // A lizard hole turns the cell into a climber born point: the hole's colour
                    // goes into color, climberColor is saved as -1, and the plus flag is kept.
                    LizardHole lh = cs.Slot.GetComponentInChildren<LizardHole>();
                    if (lh)
                    {
                        cell.climberBornPoint = true;
                        cell.color = lh.color;
                        cell.climberPlus = lh.plus;
                        cell.climberColor = -1;
                    }
                    else
                    {
                        cell.climberBornPoint = false;
                        cell.climberColor = 0;
                        cell.color = 0;
                        cell.climberPlus = false;
                    }

                    if (field.portals[slotX, slotY] != 0)
                    {
                        cell.portalIdx = field.portals[slotX, slotY];
                        
                    }
                    else
                    {
                        cell.portalIdx = 0;
                    }

                    cell.tunerGround = field.jellies[slotX, slotY];
                    
                    // The slot colour is used only when there is no lizard hole, so the hole
                    // colour written above is not overwritten.
                    if (!lh)
                    {
                        cell.color = cs.color;
                    }
                    
                    cell.exploidType = cs.exploidType;
                    // Lock and shell store their power, or 0 when absent; a blister is stored as a
                    // 0 or 1 flag.
                    cell.locks = cs.Slot.GetLock() != null ? cs.Slot.GetLock().power : 0;
                    cell.ice = cs.Slot.GetShell() != null ? cs.Slot.GetShell().power : 0;
                    cell.blister = cs.Slot.GetBlister() == null ? 0 : 1;
                    // This last assignment sets coral to 1 exactly when the slot holds Honey.
                    cell.coral = cs.Slot.GetHoney() == null ? 0 : 1;
                }
            }
            
            // Trimming runs after every cell is written, so walls and flags move with their cells
            // into the smaller grid.
            TrimFieldData();

            EventHelper.SafeCall(OnPreSaveField, fieldData);
            
            // Treasures are rebuilt from scratch on each save, one per gnome, from its start
            // position and type.
            var tmpTreasures = new Match3Level.Treasure[allGnomes.Count];

            for (int i = 0; i < allGnomes.Count; i++)
            {
                var treasure = new Match3Level.Treasure();

                var gnome = allGnomes[i];
                
                treasure.x = gnome.startX;
                treasure.y = gnome.startY;
                treasure.type = gnome.type;
                
                tmpTreasures[i] = treasure;
            }

            fieldData.treasures = tmpTreasures;

            // Beehive entries are copied into new objects; with no beehives, the existing array is
            // left as it was.
            if (allBeehives.Count > 0)
            {
                fieldData.beehives = new Match3Level.Beehive[allBeehives.Count];

                for (int i = 0; i < allBeehives.Count; i++)
                {
                    var newBeehive = new Match3Level.Beehive
                    {
                        x = allBeehives[i].x,
                        y = allBeehives[i].y,
                    };

                    fieldData.beehives[i] = newBeehive;
                }
            }
            
            // The blister goal counts every Blister object in the scene; with none, the goal is
            // removed.
            var blisters = FindObjectsOfType<Blister>();
            if (blisters.Length > 0)
            {
                fieldData.collectBlisters = new Match3Level.CollectBlisters
                {
                    need = blisters.Length
                };
            }
            else
            {
                fieldData.collectBlisters = null;
            }
            
            // A level with no chip set gets the default: chips 0 to 4, each with probability 100.
            if (fieldData.chipSet == null || (fieldData.chipSet != null && fieldData.chipSet.Length == 0))
            {
                fieldData.chipSet = new Match3Level.Chip[]
                {
                    new Match3Level.Chip
                    {
                        num = 0,
                        probability = 100
                    },
                    new Match3Level.Chip
                    {
                        num = 1,
                        probability = 100
                    },
                    new Match3Level.Chip
                    {
                        num = 2,
                        probability = 100
                    },
                    new Match3Level.Chip
                    {
                        num = 3,
                        probability = 100
                    },
                    new Match3Level.Chip
                    {
                        num = 4,
                        probability = 100
                    },
                };
            }
        }

        /// <summary>
        /// Creates one CreatorSlot per grid position, centred on the origin, and registers it in
        /// slots and allSlots. A slot exists when its cell exists or is water. The born point,
        /// passable and explosion type values come straight from the cell.
        /// </summary>
        public override void GenerateSlots()
        {
            slotFolder = new GameObject();
            slotFolder.name = "Slots";

            slots.Clear();
            allSlots.Clear();

            CreatorSlot tmpSlot;
            Vector3 position;

            for (int x = 0; x < field.width; x++)
            {
                for (int y = 0; y < field.height; y++)
                {
                    // Slot y counts from the bottom, while data rows count from the top.
                    var cell = fieldData.GetCell(x, field.height - y - 1);

                    field.slots[x, y] = cell.exists || cell.isWater;

                    // Centres the grid: with width 9, x 0 sits at -4 * slotOffset, x 4 at 0, and x
                    // 8 at 4 * slotOffset.
                    position = new Vector3
                    {
                        x = -slotOffset * (0.5f * (field.width - 1) - x),
                        y = -slotOffset * (0.5f * (field.height - 1) - y)
                    };

                    tmpSlot = ContentAssistant.main.GetItem<CreatorSlot>("SlotEmpty", position);
                    tmpSlot.name = "Slot_" + x + "x" + y;
                    tmpSlot.transform.parent = slotFolder.transform;
                    tmpSlot.Slot.x = x;
                    tmpSlot.Slot.y = y;

                    slots.Add(new Vector2(x, y), tmpSlot.Slot);
                    allSlots.Add(tmpSlot.Slot);

                    tmpSlot.isBurnPoint = cell.isBornPoint;

                    if (cell.isBornPoint)
                    {
                        tmpSlot.CreateBurnPoint();
                    }
                    else
                    {
                        tmpSlot.DestroyBurnPoint();
                    }

                    // Only true is applied; a cell that is not passable makes no call here.
                    if (cell.passable)
                    {
                        tmpSlot.SetPassable(true);
                    }

                    tmpSlot.exploidType = cell.exploidType;
                }
            }

            // Initialisation runs in a second pass, after every slot has been created and
            // registered.
            foreach (var sl in allSlots)
            {
                sl.Initialize();
                sl.GetComponent<CreatorSlot>().SetExist(field.slots[sl.x, sl.y]);
            }
        }

        /// <summary>
        /// Refreshes allGnomes from every Gnome object in the scene after the base class places
        /// them.
        /// </summary>
        public override void GenerateGnomes()
        {
            base.GenerateGnomes();
            allGnomes = FindObjectsOfType<Gnome>().ToList();
        }

        public override void GenerateGoodsKits()
        {
            base.GenerateGoodsKits();
        }

        /// <summary>
        /// Keeps the loaded beehive entries so UpdateFieldData can write them back.
        /// </summary>
        public override void GenerateBeehives()
        {
            base.GenerateBeehives();
            allBeehives.Clear();

            if (fieldData.beehives != null)
            {
                allBeehives = fieldData.beehives.ToList();
            }
        }

        /// <summary>
        /// Works in two passes. The first turns each cell into a chip code in field.chips. The
        /// second reads the codes back and places chips, plus their locks, shells, blisters, timer
        /// bombs and cap moves, on the slots. Climber born points are skipped in both passes
        /// because GenerateLizards puts lizard holes there.
        /// </summary>
        public override void GenerateChips()
        {
            int x, y, chipCode;

            for (x = 0; x < field.width; x++)
            {
                for (y = 0; y < field.height; y++)
                {
                    var cell = fieldData.GetCell(x, field.height - y - 1);

                    if (cell.climberBornPoint)
                    {
                        continue;
                    }

                    // Colours up to 11 are shifted up by one for field.chips, and the second pass
                    // shifts them back: colour 3 is stored as 4 and placed as chip 3, while colour
                    // 15 is stored and placed as 15.
                    int color = (cell.color > 11) ? cell.color : cell.color + 1;

                    if (cell.boxLevel > 0) // If there's a box set an empty cell to chip spot
                    {
                        if (string.IsNullOrEmpty(cell.box) || cell.box == "BOX_EMPTY")
                        {
                            color = -1;
                        }
                    }

                    // Later checks override earlier ones: a conveyor without the tile flag forces
                    // code 21, and a water cell without a conveyor ends with no chip (-1),
                    // whatever the box check decided.
                    if (cell.conveyerIdx > 0 && !cell.conveerIsTile) // If cell has a conveyer - chip is there
                    {
                        color = 21;
                    }

                    if (cell.conveyerIdx == 0 && cell.isWater)
                    {
                        color = -1;
                    }

                    field.chips[x, y] = color;
                }
            }

            for (x = 0; x < field.width; x++)
            {
                for (y = 0; y < field.height; y++)
                {
                    CreatorSlot sl = slots[new Vector2(x, y)].GetComponent<CreatorSlot>();

                    var cell = fieldData.GetCell(x, field.height - y - 1);

                    if (cell.climberBornPoint)
                    {
                        continue;
                    }

                    // Undoes the shift from the first pass.
                    chipCode = field.GetChip(x, y);
                    chipCode = chipCode > 12 ? chipCode : chipCode - 1;

                    if (chipCode != -1)
                    {
                        sl.AddChip(chipCode, new SChipAddingArgs()); // Add chip

                        var ch = sl.Slot.GetChip();
                        if (ch != null)
                        {
                            var tb = ch.GetComponent<TimerBomb>();
                            if (tb != null)
                            {
                                tb.SetMovesCount(cell.timerBombMovesCount);
                            }
                        }
                    }
                    else
                    {
                        // Add chip for check locks
                        if ((cell.locks > 0) || (cell.ice > 0) || (cell.blister > 0))
                        {
                            sl.AddChip(chipCode, new SChipAddingArgs());
                        }
                    }

                    if (cell.locks > 0) // Add/Remove lock
                    {
                        sl.AddOrRemoveLock(cell.locks);
                    }

                    if (cell.ice > 0) // Add/Remove ice
                    {
                        sl.AddOrRemoveShell(cell.ice);
                    }

                    if (cell.blister > 0) // Add/Remove blisters
                    {
                        sl.AddOrRemoveBlister();
                    }
                    else
                    {
                        // Cap moves are applied only to code 8 slots without a blister, and the
                        // cap is initialised after its count is set.
                        if (chipCode == 8)
                        {
                            Cap cap = sl.Slot.GetComponentInChildren<Cap>();
                            if (cap)
                            {
                                cap.MovesCount = cell.countFreeMoves;
                                cap.Initialize();
                            }
                        }
                    }
                }
            }
        }

        public override void GenerateWater()
        {
            base.GenerateWater();
        }

        public override void GenerateTransporters()
        {
            base.GenerateTransporters();
        }

        /// <summary>
        /// After the base class places portals, this labels each portal with its id and counts the
        /// portal slots. portalsKey is that count halved with integer division, so 6 portal slots
        /// give 3 and 5 give 2.
        /// </summary>
        public override void GeneratePortals()
        {
            base.GeneratePortals();

            int key = 0;

            for (int x = 0; x < field.width; x++)
            {
                for (int y = 0; y < field.height; y++)
                {
                    var cell = fieldData.GetCell(x, field.height - y - 1);

                    int fieldPortal = FieldAssistant.main.field.portals[x, y];
                    if (fieldPortal != 0)
                    {
                        Slot SlotWithPortal = FieldAssistant.main.GetSlot(x, y);
                        // Slots that GetSlot does not return are not counted.
                        if (SlotWithPortal)
                        {
                            Portal fieldSlotPortal = SlotWithPortal.GetComponentInChildren<Portal>();
                            var portalText = fieldSlotPortal.gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
                            portalText.text = fieldSlotPortal.id.ToString();

                            key++;
                        }
                    }
                }
            }
            
            portalsKey = key / 2;
        }

        /// <summary>
        /// Builds the conveyor tiles. Cells with a positive conveyerIdx and conveyerStep are
        /// recorded in transporterLines and grouped by line id, and each group is sorted by step.
        /// Each tile then gets a prefab chosen from where the previous and next tiles of its line
        /// lie.
        /// </summary>
        public void GenerateTransportersLines()
        {
            int i, l;

            // Makes one bucket per entry in LineIds; line id n goes into bucket n - 1.
            List<TransportLine>[] ConveyerSteps = new List<TransportLine>[TransporterLinesCore.Init.LineIds.Length];
            for (int temp = 0; temp < ConveyerSteps.Length; temp++)
            {
                ConveyerSteps[temp] = new List<TransportLine>();
            }

            for (i = 0; i < field.width; i++)
            {
                for (l = 0; l < field.height; l++)
                {
                    CreatorSlot cs = slots[new Vector2(i, l)].GetComponent<CreatorSlot>();
                    Match3Level.CellData cd = fieldData.GetCell(i, field.height - l - 1);

                    if (cd == null)
                    {
                        continue;
                    }

                    if (cs == null)
                    {
                        continue;
                    }

                    if (cs.Slot == null)
                    {
                        continue;
                    }

                    // Cells with a zero or negative line id or step are not conveyor tiles.
                    if (cd.conveyerIdx <= 0 || cd.conveyerStep <= 0)
                    {
                        continue;
                    }

                    if (cd.conveyerIdx - 1 < 0)
                    {
                        continue;
                    }
                    
                    transporterLines[cs.Slot.x, cs.Slot.y] = new TransportLine(cd.conveyerIdx, cd.conveyerStep, cs.Slot, cd.conveerIsTile);
                    ConveyerSteps[cd.conveyerIdx - 1].Add(transporterLines[cs.Slot.x, cs.Slot.y]);
                }
            }

            for (int lineIdx = 0; lineIdx < ConveyerSteps.Length; lineIdx++)
            {
                // Sorting by step turns each bucket into the travel order of its line.
                ConveyerSteps[lineIdx].Sort((item01, item02) => { return item01.step.CompareTo(item02.step); });

                for (int lineElement = 0; lineElement < ConveyerSteps[lineIdx].Count; lineElement++)
                {
                    GameObject prefab = null;

                    int length = ConveyerSteps[lineIdx].Count; // Current length of the conveyer line

                    int curX = ConveyerSteps[lineIdx][lineElement].slot.x; // Current tile X index
                    int curY = ConveyerSteps[lineIdx][lineElement].slot.y; // Current tile Y index

                    int prevX = 0; // Previous tile X index
                    int prevY = 0; // Previous tile Y index

                    // Need to know future & previous tile index in order put right PREFAB!
                    if (lineElement - 1 >= 0)
                    {
                        prevX = ConveyerSteps[lineIdx][lineElement - 1].slot.x;
                        prevY = ConveyerSteps[lineIdx][lineElement - 1].slot.y;

                        // The last tile of a line gets a final piece facing the way it was
                        // entered: arriving from the left (curX greater than prevX) picks the
                        // left-to-right final piece.
                        if (lineElement + 1 >= length)
                        {
                            if (curY == prevY)
                            {
                                if (curX > prevX) prefab = TransporterLinesCore.Init.horFinalLRLine;
                                if (curX < prevX) prefab = TransporterLinesCore.Init.horFinalRLLine;
                            }
                            else if (curX == prevX)
                            {
                                if (curY < prevY)
                                    prefab = TransporterLinesCore.Init.vertFinalTBLine;
                                if (curY > prevY)
                                    prefab = TransporterLinesCore.Init.vertFinalBTLine;
                            }
                        }
                    }

                    // For a tile that has a next tile, a next tile in the same row gives a
                    // horizontal piece and one in the same column gives a vertical piece; the
                    // first tile gets a start piece instead. Slot y grows upward, so curY greater
                    // than futureY means moving down and picks the top-to-bottom start.
                    if (lineElement + 1 < length)
                    {
                        int futureX = ConveyerSteps[lineIdx][lineElement + 1].slot.x; // Next tile X index
                        int futureY = ConveyerSteps[lineIdx][lineElement + 1].slot.y; // Next tile Y index

                        int xDifference = Mathf.Abs(futureX - curX);
                        int yDifference = Mathf.Abs(futureY - curY);

                        // A neighbour is at most one column or one row away.
                        bool hor_neighbor = xDifference <= 1;
                        bool vert_neighbor = yDifference <= 1;

                        if (curY == futureY && hor_neighbor)
                        {
                            prefab = TransporterLinesCore.Init.horLine;

                            if (lineElement - 1 < 0)
                            {
                                if (curX < futureX)
                                    prefab = TransporterLinesCore.Init.horStartLRLine;
                                if (curX > futureX)
                                    prefab = TransporterLinesCore.Init.horStartRLLine;
                            }
                        }
                        else if (curX == futureX && vert_neighbor)
                        {
                            prefab = TransporterLinesCore.Init.vertLine;

                            if (lineElement - 1 < 0)
                            {
                                if (curY > futureY)
                                    prefab = TransporterLinesCore.Init.vertStartTBLine;
                                if (curY < futureY)
                                    prefab = TransporterLinesCore.Init.vertStartBTLine;
                            }
                        }
                        else if (curY == prevY)
                        {
                            if (curX > prevX) prefab = TransporterLinesCore.Init.horFinalLRLine;
                            if (curX < prevX) prefab = TransporterLinesCore.Init.horFinalRLLine;
                        }
                        else if (curX == prevX)
                        {
                            if (curY < prevY)
                                prefab = TransporterLinesCore.Init.vertFinalTBLine;
                            if (curY > prevY)
                                prefab = TransporterLinesCore.Init.vertFinalBTLine;
                        }
                    }

                    // Each piece is parented to its slot at the slot's position and rotation. It
                    // then receives its line id, slot, line colour (LineColors[id - 1]), step and
                    // locked flag.
                    CreatorTransporterLine result = GameObject.Instantiate(prefab, ConveyerSteps[lineIdx][lineElement].slot.transform.position, 
                        ConveyerSteps[lineIdx][lineElement].slot.transform.rotation, 
                        ConveyerSteps[lineIdx][lineElement].slot.transform).GetComponent<CreatorTransporterLine>();
                    result.SetParams(ConveyerSteps[lineIdx][lineElement].id, ConveyerSteps[lineIdx][lineElement].slot, TransporterLinesCore.Init.LineColors[ConveyerSteps[lineIdx][lineElement].id - 1], ConveyerSteps[lineIdx][lineElement].step, ConveyerSteps[lineIdx][lineElement].locked);
                }
            }
        }

        /// <summary>
        /// Places a lizard hole on every climber born point. It marks field.lizard, spawns the item
        /// named Lizard plus the cell colour (negative colours use 0), attaches a LizardHole that
        /// holds the slot, colour and plus flag, and tints colour -1 black. Example: colour 3 at
        /// slot 2,5 spawns Lizard3, named Lizard3_2x5.
        /// </summary>
        public override void GenerateLizards()
        {
            int x, y;

            Field fd = FieldAssistant.main.field;

            for (x = 0; x < fd.width; x++)
            {
                for (y = 0; y < fd.height; y++)
                {
                    CreatorSlot cs = slots[new Vector2(x, y)].GetComponent<CreatorSlot>();
                    var cell = fieldData.GetCell(x, fd.height - y - 1);
                    

                    if (cell == null)
                    {
                        continue;
                    }

                    if (cs == null)
                    {
                        continue;
                    }

                    if (cs.Slot == null)
                    {
                        continue;
                    }

                    if (!cell.climberBornPoint)
                    {
                        continue;
                    }

                    fd.lizard[cs.Slot.x, cs.Slot.y] = true;

                    var item = ContentAssistant.main.GetItem("Lizard" + ((cell.color < 0) ? "0" : cell.color + string.Empty));
                    item.transform.position = cs.Slot.transform.position;
                    item.name = "Lizard" + ((cell.color < 0) ? "0" : cell.color + string.Empty) + "_" + cs.Slot.x + "x" + cs.Slot.y;
                    item.transform.parent = cs.Slot.transform;
                    item.AddComponent<LizardHole>();
                    LizardHole lh = item.GetComponent<LizardHole>();
                    lh.slot = cs.Slot;
                    lh.color = cell.color;
                    lh.plus = cell.climberPlus;
                    lh.gameObject.GetComponent<SpriteRenderer>().color = (cell.color == -1) ? Color.black : Color.white;
                }
            }
        }

        public override void GenerateWalls()
        {
            base.GenerateWalls();
        }

        public override void GenerateBlocks()
        {
            base.GenerateBlocks();
        }

        /// <summary>
        /// Sets the CreatorSlot ground flags that UpdateFieldData later turns back into ground
        /// names. The bomb flag comes from the cell data; the ground type and diamond type come
        /// from each placed Ground's LockPower and Jewels.
        /// </summary>
        public override void GenerateGround()
        {
            base.GenerateGround();

            int x, y;

            Field fd = FieldAssistant.main.field;

            for (x = 0; x < fd.width; x++)
            {
                for (y = 0; y < fd.height; y++)
                {
                    var cell = fieldData.GetCell(x, fd.height - y - 1);


                    if (cell == null)
                    {
                        continue;
                    }

                    var csComponent = slots[new Vector2(x, y)].GetComponent<CreatorSlot>();

                    if (csComponent == null)
                        continue;

                    if (csComponent.Slot == null)
                        continue;

                    if ((cell.ground == "GROUND_WITH_BOMB") && (cell.exploidType > 0))
                    {
                        csComponent.hasGroundwithBomb = true;
                    }
                }
            }

            foreach (var gr in allGrounds)
            {
                Ground tmpCover = gr;
                // Each ground is traced to its slot through the chip it covers.
                CreatorSlot csComponent = tmpCover.GetChip().parentSlot.GetComponent<CreatorSlot>();
                csComponent.hasGround = true;
                csComponent.GroundType = tmpCover.LockPower;
                csComponent.GroundDiamondType = tmpCover.Jewels;
            }
        }

        /// <summary>
        /// Marks the slot of every occupant as occupied; the loop casts each entry in allOccupant
        /// to Honey.
        /// </summary>
        public override void GenerateHoney()
        {
            base.GenerateHoney();

            foreach (Honey hny in allOccupant)
            {
                hny.slot.GetComponent<CreatorSlot>().hasOccupant = true;
            }
        }

        /// <summary>
        /// Flags flowerbed slots, which UpdateFieldData then saves as chip fountains while skipping
        /// their block data.
        /// </summary>
        public override void GenerateFlowerbeds()
        {
            base.GenerateFlowerbeds();

            var flowerbeds = FindObjectsOfType<Flowerbed>();

            foreach (var fl in flowerbeds)
            {
                fl.GetComponentInParent<CreatorSlot>().hasFlowerbed = true;
            }
        }

        /// <summary>
        /// Flags well slots, which UpdateFieldData then saves as fountain wells while skipping
        /// their block data.
        /// </summary>
        public override void GenerateWells()
        {
            base.GenerateWells();

            var wells = FindObjectsOfType<Well>();

            foreach (var well in wells)
            {
                well.GetComponentInParent<CreatorSlot>().hasWell = true;
            }
        }
    }
}
