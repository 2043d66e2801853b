using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;

namespace Match3Level
{
    /// <summary>
    /// On save, XmlSerializer omits an attribute whose value equals its DefaultValue. On load, a
    /// missing attribute leaves the field at its initializer. Each DefaultValue must therefore
    /// match the field's initial value for a value to survive a save and reload.
    /// </summary>
    [Serializable]
    public class CellData
    {
        [XmlAttribute("exists"), DefaultValue(false)]
        public bool exists;

        [XmlAttribute("isBornPoint"), DefaultValue(false)]
        public bool isBornPoint;

        [XmlAttribute("isExitPoint"), DefaultValue(false)]
        public bool isExitPoint;

        [XmlAttribute("isChipsFountain"), DefaultValue(false)]
        public bool isChipsFountain;

        [XmlAttribute("isChipsFountainWell"), DefaultValue(false)]
        public bool isChipsFountainWell;

        /// <summary>
        /// The initializer -1 matches DefaultValue(-1). If the initializer were 0, a color of -1
        /// would be omitted on save and read back as 0.
        /// </summary>
        [XmlAttribute("color"), DefaultValue(-1)]        
        public int color = -1;

        [XmlAttribute("locks"), DefaultValue(0)]
        public int locks;

        [XmlAttribute("blister"), DefaultValue(0)]
        public int blister;

        // где может быть внутренний цвет
        [XmlAttribute("box"), DefaultValue("")]
        public string box;
        /// <summary>
        /// The -1 initializer matches DefaultValue for the same round-trip reason as color.
        /// </summary>
        [XmlAttribute("box_color"), DefaultValue(-1)]
        public int boxColor = -1;
        [XmlAttribute("box_level"), DefaultValue(0)]
        public int boxLevel;

        [XmlAttribute("ice"), DefaultValue(0)]
        public int ice;

        // бесплатные ходы
        [XmlAttribute("count_fm"), DefaultValue(0)]
        public int countFreeMoves;

        // флаги стен
        [XmlAttribute("wall_left"), DefaultValue(false)]
        public bool wallLeft;
        [XmlAttribute("wall_right"), DefaultValue(false)]
        public bool wallRight;
        [XmlAttribute("wall_top"), DefaultValue(false)]
        public bool wallTop;
        [XmlAttribute("wall_bottom"), DefaultValue(false)]
        public bool wallBottom;

        // данные для конвеера (travolator)
        [XmlAttribute("conveyer_idx"), DefaultValue(0)]
        public int conveyerIdx;        // индекс в массиве всех конвееров
        [XmlAttribute("conveyer_step"), DefaultValue(0)]
        public int conveyerStep;       // шаг (число) по порядку - начиная с 1     
        /// <summary>
        /// This XML name is spelled differently from the other conveyer attributes. It must match
        /// existing files exactly or the value is not read.
        /// </summary>
        [XmlAttribute("conveer_is_tile"), DefaultValue(false)]
        public bool conveerIsTile;

        // данные для пар порталов (wormholes)
        [XmlAttribute("portal_idx"), DefaultValue(0)]
        public int portalIdx;    // индекс в массиве всех пар порталов

        // ground
        [XmlAttribute("ground"), DefaultValue("")]
        public string ground;

        // stone
        [XmlAttribute("stone"), DefaultValue("")]
        public string stone;

        // ground
        [XmlAttribute("tunerGround"), DefaultValue(0)]
        public int tunerGround;

        // кит
        [XmlAttribute("goodsKit1"), DefaultValue(0)]
        public int goodsKit1;
        [XmlAttribute("goodsKit2"), DefaultValue(0)]
        public int goodsKit2;
        [XmlAttribute("goodsKit3"), DefaultValue(0)]
        public int goodsKit3;
        [XmlAttribute("goodsKit4"), DefaultValue(0)]
        public int goodsKit4;
        [XmlAttribute("goodsKit5"), DefaultValue(0)]
        public int goodsKit5;
        [XmlAttribute("goodsKitCover"), DefaultValue(0)]
        public int goodsKitCover;      

        [XmlAttribute("isWater"), DefaultValue(false)]
        public bool isWater;

        [XmlAttribute("passable"), DefaultValue(false)]
        public bool passable;

        [XmlAttribute("exploidType"), DefaultValue(0)]
        public int exploidType;

        [XmlAttribute("coral"), DefaultValue(0)]
        public int coral;

        /// <summary>
        /// This is an int, so any integer in the file loads as written, not only 0 or 1.
        /// </summary>
        [XmlAttribute("isCow"), DefaultValue(0)]
        public int isCow;


         // climber
        [XmlAttribute("climber_color"), DefaultValue(0)]
        public int climberColor;
        [XmlAttribute("climber_born_point"), DefaultValue(false)]
        public bool climberBornPoint;
        [XmlAttribute("climber_plus"), DefaultValue(false)]
        public bool climberPlus;

        //  help bonus
        [XmlAttribute("help_bonus_color"), DefaultValue(0)]
        public int helpBonusColor;

        [XmlAttribute("lawnmowerBottleCount"), DefaultValue(0)]
        public int lawnmowerBottleCount;

        /// <summary>
        /// The -1 initializer matches DefaultValue(-1), as with color.
        /// </summary>
        [XmlAttribute("lawnmowerDirection"), DefaultValue(-1)]
        public int lawnmowerDirection = -1;

        /// <summary>
        /// The default is a float literal so it matches the field's type when the serializer
        /// compares it with the value.
        /// </summary>
        [XmlAttribute("lawnmowerSpeed"), DefaultValue(0f)]
        public float lawnmowerSpeed;

        /// <summary>
        /// The -1 initializer matches DefaultValue(-1), as with color.
        /// </summary>
        [XmlAttribute("lawnmowerTargetColor"), DefaultValue(-1)]
        public int lawnmowerTargetColor = -1;

        [XmlAttribute("timerBombMovesCount"), DefaultValue(0)]
        public int timerBombMovesCount;

        // получить блокаторы, установленные на клетке
        public List<int> GetBlockerIds()       
        {
            // A new list is built on each call. Ids appear in this fixed order, each at most once,
            // and a cell with none of these features gives an empty list.
            List<int> b_list = new List<int>();

            // goodsKitCover is not part of this test. Any positive goodsKit1 to goodsKit5 adds the
            // id once.
            bool set_kit = goodsKit1 > 0 || goodsKit2 > 0 || goodsKit3 > 0 || goodsKit4 > 0 || goodsKit4 > 0 || goodsKit5 > 0;
            if (set_kit)
            {
                b_list.Add(18);
            }

            if (blister > 0)
            {
                b_list.Add(26);
            }

            if (locks > 0)
            {
                b_list.Add(30);
            }

            // Only null counts as absent here, so an empty string counts as set. An empty string
            // equals the DefaultValue, so it is not saved and reads back as null after reloading.
            if (stone != null)
            {
                b_list.Add(28);
            }

            if (conveerIsTile)
            {
                b_list.Add(21);
            }

            // The same null rule as for stone applies to box.
            if (box != null)
            {
                b_list.Add(27);
            }

            if (timerBombMovesCount > 0)
            {
                b_list.Add(60);
            }

            if (coral > 0)
            {
                b_list.Add(16);
            }

            // Only the exact color value 6 adds an id, and that id is also 6.
            if (color == 6)
            {
                b_list.Add(6);
            }

            if (passable)
            {
                b_list.Add(100);
            }

            return b_list;
        }
    }

    [Serializable]
    public class LineData 
        
    {
        /// <summary>
        /// Starts empty, so a line built in code has Count 0. Indexing it throws
        /// IndexOutOfRangeException rather than NullReferenceException.
        /// </summary>
        [XmlElement("Cell")] public CellData[] cells = new CellData[0];

        // здесь используем для внутреннего представления уровня в редакторе
        public CellData this[int index] 
        {
            get { return cells[index]; }
            // Setting replaces an existing slot and never grows the array. The length of a line is
            // fixed when cells is assigned.
            set { cells[index] = value; }
        }

        public int Count
        {
            get { return cells.Length; }
        }
    }

    [Serializable]
    public class Chip
    {
        [XmlAttribute("number")] public int num;
        [XmlAttribute("probability")] public int probability;
    }

    /// <summary>
    /// Each numbered task needs its own class because the number is part of the attribute name,
    /// e.g. CollectChipColor1 versus CollectChipColor2. The same holds for the CollectToy and
    /// CollectSlice classes. XmlSerializer does not require [Serializable], so these load like the
    /// others.
    /// </summary>
    public class CollectChipTask1  
    {
        [XmlAttribute("CollectChipColor1")]
        public int colorId;  // какой цвет фишек собирать

        [XmlAttribute("CollectChipCount1")]  
        public int count;    // сколько штук надо набрать
    }

    public class CollectChipTask2  
    {
        [XmlAttribute("CollectChipColor2")]
        public int colorId;  // какой цвет фишек собирать
        [XmlAttribute("CollectChipCount2")]  
        public int count;    // сколько штук надо набрать
    }

    public class CollectChipTask3  
    {
        [XmlAttribute("CollectChipColor3")]
        public int colorId;  // какой цвет фишек собирать
        [XmlAttribute("CollectChipCount3")]  
        public int count;    // сколько штук надо набрать
    }

    [Serializable]
    public class CarryChips // для группы зажигалок
    {
        [XmlAttribute("chance")] 
        public int chance;     // вероятность появления

        [XmlAttribute("max")] 
        public int max;        // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;      // сколько всего на уровне        
    }

    [Serializable]
    public class CollectToy1Task 
    {
        [XmlAttribute("CollectToy1Color")]
        public int colorId;     // id игрушки для сбора

        [XmlAttribute("chance")] 
        public int chance;      // вероятность появления

        [XmlAttribute("max")] 
        public int max;         // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;       // сколько всего на уровне
    }

    [Serializable]
    public class CollectToy2Task 
    {
        [XmlAttribute("CollectToy2Color")]
        public int colorId;     // id игрушки для сбора

        [XmlAttribute("chance")] 
        public int chance;      // вероятность появления

        [XmlAttribute("max")] 
        public int max;         // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;       // сколько всего на уровне
    }

    [Serializable]
    public class CollectToy3Task 
    {
        [XmlAttribute("CollectToy3Color")]
        public int colorId;     // id игрушки для сбора

        [XmlAttribute("chance")] 
        public int chance;      // вероятность появления

        [XmlAttribute("max")] 
        public int max;         // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;       // сколько всего на уровне
    }

    [Serializable]
    public class CollectToy4Task 
    {
        [XmlAttribute("CollectToy4Color")]
        public int colorId;     // id игрушки для сбора

        [XmlAttribute("chance")] 
        public int chance;      // вероятность появления

        [XmlAttribute("max")] 
        public int max;         // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;       // сколько всего на уровне
    }

    [Serializable]
    public class CollectToy5Task 
    {
        [XmlAttribute("CollectToy5Color")]
        public int colorId;     // id игрушки для сбора

        [XmlAttribute("chance")] 
        public int chance;      // вероятность появления

        [XmlAttribute("max")] 
        public int max;         // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;       // сколько всего на уровне
    }

    [Serializable]
    public class CollectToy6Task 
    {
        [XmlAttribute("CollectToy6Color")]
        public int colorId;     // id игрушки для сбора

        [XmlAttribute("chance")] 
        public int chance;      // вероятность появления

        [XmlAttribute("max")] 
        public int max;         // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;       // сколько всего на уровне
    }

    // кусочки сыра
    [Serializable]
    public class CollectSlice1Task
    {
        [XmlAttribute("CollectSlice1Color")]
        public int colorId;     // id игрушки для сбора

        [XmlAttribute("chance")]  
        public int chance;      // вероятность появления

        [XmlAttribute("max")] 
        public int max;         // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;       // сколько всего на уровне
    }

    [Serializable]
    public class CollectSlice2Task
    {
        [XmlAttribute("CollectSlice2Color")]
        public int colorId;     // id игрушки для сбора

        [XmlAttribute("chance")] 
        public int chance;      // вероятность появления

        [XmlAttribute("max")] 
        public int max;         // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;       // сколько всего на уровне
    }

    [Serializable]
    public class CollectSlice3Task
    {
        [XmlAttribute("CollectSlice3Color")]
        public int colorId;     // id игрушки для сбора

        [XmlAttribute("chance")] 
        public int chance;      // вероятность появления

        [XmlAttribute("max")] 
        public int max;         // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;       // сколько всего на уровне
    }

    [Serializable]
    public class CollectSlice4Task
    {
        [XmlAttribute("CollectSlice4Color")]
        public int colorId;     // id игрушки для сбора

        [XmlAttribute("chance")] 
        public int chance;      // вероятность появления

        [XmlAttribute("max")] 
        public int max;         // сколько за один раз может быть на поле

        [XmlAttribute("total")] 
        public int total;       // сколько всего на уровне
    }

    [Serializable]
    public class CollectBlisters
    {
        [XmlAttribute("need")]  
        public int need;      // сколько надо собрать
    }

    [Serializable]
    public class CollectLocks
    {
        [XmlAttribute("need")]  
        public int need;      // сколько надо собрать
    }

    [Serializable]
    public class CollectStones
    {
        [XmlAttribute("need")]  
        public int need;      // сколько надо собрать
    }

    [Serializable]
    public class CollectGoodsKit
    {
        [XmlAttribute("need")]
        public int need;      // сколько надо собрать
    }

    [Serializable]
    public class CollectOccupants
    {
        [XmlAttribute("need")]
        public int need;      // сколько надо собрать

        /// <summary>
        /// Written only when true, so a set flag persists through a save and reload.
        /// </summary>
        [XmlAttribute("incremented"), DefaultValue(false)]
        public bool incremented; // служебная переменная - что ей наложен коэффциент перевода
    }

    public class CollectBeehives 
    {
        [XmlAttribute("need")] public int need;      // сколько надо собрать
    }

    [Serializable]
    public class TrashChips  
    {
        [XmlAttribute("chance")]
        public int chance;     // вероятность появления

        [XmlAttribute("max")]
        public int max;        // сколько взормвется единоовременно

        [XmlAttribute("level")]
        public int level;      // уровень мусора, назначается новый при взрыве
    }

    [Serializable]
    public class TimerBombs  
    {
        // эти параметры одинаковы на уровне
        [XmlAttribute("chance")]
        public int chance;           // вероятность появления на уровне

        [XmlAttribute("maxOnField")]
        public int maxOnField;       // максимально кол-во заводных мин на поле

        [XmlAttribute("totalSpawnMax")]
        public int totalSpawnMax;    // всего можно заспавнить за уровень

        [XmlAttribute("timerLifeMin")]
        public int timerLifeMin;     // минимальная задержка - в ходах

        [XmlAttribute("timerLifeMax")]
        public int timerLifeMax;     // максимальная задержка - в ходах
    }

    [Serializable]
    public class JellyfishOptions 
    {
        [XmlAttribute("born_moves_count")]
        public int bornMovesCount;     // появляется кнопка каждые сколько ходов  

        [XmlAttribute("re_born_moves_count")]
        public int reBornMovesCount;   // после нажатия кнопки - через сколько ходов появится следующая

        [XmlAttribute("squid_level_target")]
        public int squidLevelTarget;
 
        [XmlAttribute("max_on_field")]
        public int maxOnField;         // максимально - сколько одновременно может быть             
    }

    [Serializable]
    public class WhirlpoolOptions 
    {
        [XmlAttribute("moves_to_rotation")]
        public int movesToRotation;  // сколько ходов до того, как изменятся кнопки

        [XmlAttribute("step_size")]
        public int stepSize;         // на сколько смещаются кнопки
    }

    [Serializable]
    public class HelpBonusChips 
    {
        [XmlAttribute("chance")]
        public int chance;     // вероятность появления

        [XmlAttribute("max")]
        public int max;        // сколько взормвется единоовременно
    }


    // область сокровищ
    [Serializable]
    public class Areal
    {
        [XmlAttribute("x")]
        public int x;

        [XmlAttribute("y")]
        public int y;
    }

    // сокровища
    [Serializable]
    public class Treasure
    {
        [XmlAttribute("x")]
        public int x;

        [XmlAttribute("y")]
        public int y;

        [XmlAttribute("type")]
        public int type;

        /// <summary>
        /// XmlElement on an array puts each areal directly inside its treasure element, with no
        /// wrapper element.
        /// </summary>
        [XmlElement("areal")]
        public Areal[] areals;
    }

    // пчелиный улей
    public class Beehive
    {
        [XmlAttribute("x")]
        public int x;

        [XmlAttribute("y")]
        public int y;
    }

    /// <summary>
    /// Has no members, so only its presence matters. A Plague element loads as a non-null object;
    /// without one the field keeps its null default.
    /// </summary>
    [Serializable]
    public class Plague 
    {  }

    /// <summary>
    /// The file's root element is "root", and the level itself sits in its "Level" child.
    /// </summary>
    [XmlRoot("root")]
    public class LevelData    
    { 
        [XmlElement("Level")]
        public FieldData levelData;

        /// <summary>
        /// Each constant's value is exactly its own name, so text compared against them must match
        /// case and spelling.
        /// </summary>
        public const string BOX_EMPTY = "BOX_EMPTY";
        public const string BOX_WITH_CHIP = "BOX_WITH_CHIP";
        public const string BOX_WITH_FIRECRACKER = "BOX_WITH_FIRECRACKER";
        public const string BOX_WITH_BOMB = "BOX_WITH_BOMB";
        public const string BOX_WITH_LIGHTNING = "BOX_WITH_LIGHTNING";
        public const string BOX_WITH_FREE_MOVES = "BOX_WITH_FREE_MOVES";

        public const string GROUND_EMPTY = "GROUND_EMPTY";        
        public const string GROUND_WITH_BOMB = "GROUND_WITH_BOMB";        
        public const string GROUND_WITH_DIAMONDS = "GROUND_WITH_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_DIAMONDS = "GROUND_WITH_DOUBLE_DIAMONDS";
        public const string GROUND_WITH_STONES = "GROUND_WITH_STONES";
        public const string GROUND_WITH_DOUBLE_STONES = "GROUND_WITH_DOUBLE_STONES";
        public const string GROUND_WITH_STONES_AND_DIAMONDS = "GROUND_WITH_STONES_AND_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS = "GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS";
        public const string GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS = "GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_STONES_AND_DOUBLE_DIAMONDS = "GROUND_WITH_DOUBLE_STONES_AND_DOUBLE_DIAMONDS";

        public const string STONE_EMPTY = "STONE_EMPTY";
    }        

    [Serializable]
    public class FieldData                
    {
        /// <summary>
        /// This and fixedTasks carry no XML attribute, so they are read and written as child
        /// elements named LevelId and fixedTasks.
        /// </summary>
        public string LevelId;           // указываем какой id должни соответствовать левелу - для проверки
        public bool fixedTasks;           // чтение заданий из текущего уровня
                                          // сроки кидания монет

        [XmlAttribute("silverCoinFallingTime")]
        public float silverCoinFallingTime;

        [XmlAttribute("goldCoinFallingTime")]
        public float goldCoinFallingTime;

        [XmlAttribute("background")]       
        public string background;        // фон

        /// <summary>
        /// Each Line element is one row. Its position among the Line elements is the y coordinate
        /// used by the indexer.
        /// </summary>
        [XmlElement("Line")]             
        public LineData[] lines;         // все строки уровня

        /// <summary>
        /// The chips sit inside one ChipSet wrapper element, one chip element each.
        /// </summary>
        [XmlArray("ChipSet"),            
            XmlArrayItem("chip")]
        public Chip[] chipSet;           // все фишки

        [XmlElement("CarryChips")]  
        public CarryChips carryChips;

        [XmlElement("CollectToys1")]      
        public CollectToy1Task collectToy1;      // задача собрать игрушки заданного цвета 
        [XmlElement("CollectToys2")]      
        public CollectToy2Task collectToy2;      // задача собрать игрушки заданного цвета 
        [XmlElement("CollectToys3")]      
        public CollectToy3Task collectToy3;      // задача собрать игрушки заданного цвета 
        [XmlElement("CollectToys4")]      
        public CollectToy4Task collectToy4;      // задача собрать игрушки заданного цвета 
        [XmlElement("CollectToys5")]      
        public CollectToy5Task collectToy5;      // задача собрать игрушки заданного цвета 
        [XmlElement("CollectToys6")]      
        public CollectToy6Task collectToy6;      // задача собрать игрушки заданного цвета 

        [XmlElement("CollectSlice1")]      
        public CollectSlice1Task collectSlice1;  // задача собрать кусочки заданного цвета 
        [XmlElement("CollectSlice2")]      
        public CollectSlice2Task collectSlice2;  // задача собрать кусочки заданного цвета 
        [XmlElement("CollectSlice3")]      
        public CollectSlice3Task collectSlice3;  // задача собрать кусочки заданного цвета 
        [XmlElement("CollectSlice4")]      
        public CollectSlice4Task collectSlice4;  // задача собрать кусочки заданного цвета 

        [XmlElement("CollectBlisters")]  
        public CollectBlisters collectBlisters;
        [XmlElement("CollectLocks")]  
        public CollectLocks collectLocks;
        [XmlElement("CollectStones")]  
        public CollectStones collectStones;
        [XmlElement("CollectOccupants")]  
        public CollectOccupants collectOccupants;

        [XmlElement("CollectGoodsKit")] 
        public CollectGoodsKit collectGoodsKit;

        [XmlElement("CollectBeehives")]    
        public CollectBeehives collectBeehives;        // пчелиные улья

        [XmlElement("TrashChips")]       
        public TrashChips trashChips;            // конфигурация мусора
        [XmlElement("TimerBombs")]       
        public TimerBombs timerBombs;            // конфигурация заводных мин

        [XmlElement("CollectChip1")]     
        public CollectChipTask1 collectChip1;    // задача собрать фишки заданного цвета
        [XmlElement("CollectChip2")]     
        public CollectChipTask2 collectChip2;    // задача собрать фишки заданного цвета
        [XmlElement("CollectChip3")]     
        public CollectChipTask3 collectChip3;    // задача собрать фишки заданного цвета

        [XmlElement("JellyfishOptions")]
        public JellyfishOptions jellyfishOptions;   // кнопка Кальмар - для появления кальмаров

        [XmlElement("WhirlpoolOptions")]
        public WhirlpoolOptions whirlpoolOptions;   // кнопка Вихрь - вращения полей

        [XmlElement("Plague")]               
        public Plague plague;                   // параметры инфекции

        [XmlElement("HelpBonusChips")]       
        public HelpBonusChips helpBonusChips;   // конфигурация бонусной фишки

        [XmlArray("Treasures"), 
            XmlArrayItem("treasure")]
        public Treasure[] treasures;            // конфигурация сокровищ

        /// <summary>
        /// A null array is not written, so a level without beehives has no Beehives element.
        /// </summary>
        [XmlArray("Beehives"), 
            XmlArrayItem("beehive"),
            DefaultValue(null)]
        public Beehive[] beehives;           // пчелиные улья

        /// <summary>
        /// Taken from row 0 only, so it requires at least one line. cells[x] with x below width is
        /// in range only if every row has that many cells; e.g. 9 lines of 8 cells give width 8,
        /// height 9.
        /// </summary>
        public int width { get { return lines[0].Count; } }   // размер поля по x

        public int height { get { return lines.Length; } }    // размер поля по y

        /// <summary>
        /// Requires a loaded ChipSet; chipSet starts null, so without one this throws.
        /// </summary>
        public int chipCount { get { return chipSet.Length; } }  // размер фишек

        // применяем в игре
        public CellData this[int x, int y]         
        {
            // Takes x first but indexes rows first: this[2, 5] reads the third cell of the sixth
            // line.
            get { return lines[y].cells[x]; }
        }

        // применяем в редакторе
        public CellData GetCell(int x, int y)      
        {
            // Same lookup and order as the indexer.
            return lines[y].cells[x];
        }
    }
}
