/*
 * Turns a level number into a playable match-3 field and tracks which level, A/B variant and
 * balance entry are current. Start, or a caller, resolves a number to FieldData through
 * GetFieldData, which reads the bundled XML, or through GetCreatorFieldData, which reads files
 * under StreamingAssets in creator mode. LoadLevel(FieldData) then rebuilds the board and starts a
 * session. The static fields currFieldData, currLevelBalance and the lazily loaded balance and A/B
 * scheme are shared by every loader, so whichever load ran last decides what they hold. Match3Type
 * must be set before a lookup, because it picks the group key, path and level key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Core;
using Match3Engine.Creator;
using Match3Level;
using UnityEngine;

namespace Match3Engine
{
    public class LevelLoadController : MonoSingleton<LevelLoadController>
    {
        /// <summary>
        /// Static, so the values outlive scene objects and every caller sees the same current
        /// state.
        /// </summary>
        public static int CurrentLevel { get; protected set; }

        /// <summary>
        /// Set only when GetFieldData finds an A/B variant; a later load without a variant leaves
        /// the previous value in place.
        /// </summary>
        public static string CurrentABGroupId { get; protected set; }

        public static ABTestVariant CurrentABVariant { get; protected set; }

        public static Match3Type Match3Type { get; protected set; }

        /// <summary>
        /// The number passed to the last LoadLevel(int) call, or the creator level set in Start;
        /// LoadCurrLevel reloads it.
        /// </summary>
        public static int loadedLevelNum { get; private set; }

        /// <summary>
        /// Raised by SetMatch3Type after the new type is stored, so handlers can read Match3Type.
        /// </summary>
        public static event Action OnMatch3TypeChanged;

        /// <summary>
        /// The field data returned by the last GetFieldData or GetCreatorFieldData call, with
        /// LevelId stamped on it; GetFieldData also uses it as a one-entry cache.
        /// </summary>
        public static FieldData currFieldData;
        /// <summary>
        /// Reset to null on every field-data load and then filled only when the balance file has an
        /// entry whose file matches the level key; SaveLevelBalanceData writes it back.
        /// </summary>
        public static LevelBalance currLevelBalance;
        /// <summary>
        /// Loaded once from Match3Levels and kept for the whole run; while it is still null, the
        /// next loader tries again.
        /// </summary>
        private static LevelsBalance _levelsBalance;
        /// <summary>
        /// The A/B scheme, loaded on first use by GetABTestVariant and kept afterwards.
        /// </summary>
        private static LevelsScheme _scheme;

        public bool AutoLoad;
        public bool showFieldInstantly;

        private void Start()
        {
            // The delay handed to HUDController.ShowField: 0 when the field should appear at once,
            // otherwise 3.
            float fieldShowTime = showFieldInstantly ? 0 : 3;

            if (!AutoLoad) return;

            // Falls back to level 1 when no GameController exists, so the scene can run on its
            // own.
            var levelNumber = !MonoSingleton<GameController>.HasInstance ? 1 : MonoSingleton<GameController>.Instance.GetMatch3Level();

            // A currentLevel other than -1 marks creator mode, where the level is read from the
            // editable StreamingAssets files instead of the bundled assets.
            if (CreatorFieldAssistant.currentLevel != -1)
            {
                levelNumber = CreatorFieldAssistant.currentLevel;
                loadedLevelNum = levelNumber;
                LoadLevel(GetCreatorFieldData(levelNumber, CreatorFieldAssistant.currentAbGroup));
                
                
                // The field camera is prewarmed before the field is shown, and only on this
                // creator path.
                FieldCamera.PrewarmField();
                HUDController.ShowField(fieldShowTime);
            }
            else
            {
                LoadLevel(levelNumber);
                HUDController.ShowField(fieldShowTime);
            }
        }

        public static void LoadCurrLevel()
        {
            // Uses the stored number, so Match3Type and the A/B group in effect now decide which
            // file is loaded again, not the ones used the first time.
            LoadLevel(loadedLevelNum);
        }

        public static void LoadLevel(int levelNum)
        {
            loadedLevelNum = levelNum;
            // Stores the number before resolving it; if GetFieldData returns null, the number is
            // still recorded and LoadLevel(FieldData) does nothing.
            LoadLevel(GetFieldData(levelNum));
        }

        public static void LoadLevel(FieldData fieldData)
        {
            // A missing level returns before anything is reset, so the previous board and session
            // stay as they were.
            if (fieldData == null)
            {
                return;
            }

            // The order matters: the session is reset, ChipSet is initialised from the same data,
            // and only then is the field built, so creation sees the chip setup for this level.
            // The session is enabled and started last.
            SessionAssistant.Reset();

            var field = new Field(fieldData.width, fieldData.height);

            ChipSet.Initialize(fieldData);
            FieldAssistant.main.CreateField(field, fieldData);

            MonoSingleton<SessionAssistant>.Instance.enabled = true;
            MonoSingleton<SessionAssistant>.Instance.StartSession();
        }

        /// <summary>
        /// abGroupId is used only in creator mode; on the normal path GetFieldData reads the group
        /// id from GameController itself. Either path overwrites currFieldData and currLevelBalance
        /// as a side effect.
        /// </summary>
        public static Dictionary<string, KeyValuePair<int, int>> GetLevelTasks(int levelNum, string abGroupId = "")
        {
            FieldData fieldData;
            if (CreatorFieldAssistant.currentLevel == -1)
            {
                fieldData = GetFieldData(levelNum);
            }
            else
            {
                fieldData = GetCreatorFieldData(levelNum, abGroupId);
            }
            return GetFieldDataTasks(fieldData);
        }

        /// <summary>
        /// Builds a map from localised task text to a pair of a type id and a target count, one
        /// entry per goal present in the data. It returns null for null data and also when no goal
        /// is found. Keys must be distinct, because Dictionary.Add throws on a repeated key, for
        /// example when two collect-chip goals share a colorId.
        /// </summary>
        public static Dictionary<string, KeyValuePair<int, int>> GetFieldDataTasks(FieldData fieldData)
        {
            if (fieldData == null)
            {
                return null;
            }

            var result = new Dictionary<string, KeyValuePair<int, int>>();

            if (fieldData.treasures != null && fieldData.treasures.Length > 0)
            {
                // The target is the number of treasures placed in the level.
                result.Add(Language.Get("CollectGnome", "Match3"), new KeyValuePair<int, int>(11, fieldData.treasures.Length));
            }

            if (fieldData.carryChips != null)
            {
                result.Add(Language.Get("CollectJam", "Match3"), new KeyValuePair<int, int>(8, fieldData.carryChips.total));
            }

            if (fieldData.collectChip1 != null)
            {
                // For chip goals the colorId is both the index into COLLECT_BERRY_LOC for the text
                // and the pair's id, and count is the target.
                result.Add(Language.Get(Constants.COLLECT_BERRY_LOC[fieldData.collectChip1.colorId], "Match3"), new KeyValuePair<int, int>(fieldData.collectChip1.colorId, fieldData.collectChip1.count));
            }

            if (fieldData.collectChip2 != null)
            {
                result.Add(Language.Get(Constants.COLLECT_BERRY_LOC[fieldData.collectChip2.colorId], "Match3"), new KeyValuePair<int, int>(fieldData.collectChip2.colorId, fieldData.collectChip2.count));
            }

            if (fieldData.collectChip3 != null)
            {
                result.Add(Language.Get(Constants.COLLECT_BERRY_LOC[fieldData.collectChip3.colorId], "Match3"), new KeyValuePair<int, int>(fieldData.collectChip3.colorId, fieldData.collectChip3.count));
            }

            if (fieldData.plague != null)
            {
                // This goal is added with a target of 0, unlike the others, which carry a count
                // from the data.
                result.Add(Language.Get("ClearHoney", "Match3"), new KeyValuePair<int, int>(16, 0));
            }

            if (fieldData.jellyfishOptions != null)
            {
                // The target comes from squidLevelTarget in the jellyfish options.
                result.Add(Language.Get("CollectLizards", "Match3"), new KeyValuePair<int, int>(15, fieldData.jellyfishOptions.squidLevelTarget));
            }

            if (fieldData.collectToy1 != null)
            {
                result.Add(Language.Get("CollectToy1", "Match3"), new KeyValuePair<int, int>(50, fieldData.collectToy1.total));
            }

            if (fieldData.collectToy2 != null)
            {
                result.Add(Language.Get("CollectToy2", "Match3"), new KeyValuePair<int, int>(51, fieldData.collectToy2.total));
            }

            if (fieldData.collectToy3 != null)
            {
                result.Add(Language.Get("CollectToy3", "Match3"), new KeyValuePair<int, int>(52, fieldData.collectToy3.total));
            }

            if (fieldData.collectToy4 != null)
            {
                result.Add(Language.Get("CollectToy4", "Match3"), new KeyValuePair<int, int>(53, fieldData.collectToy4.total));
            }

            if (fieldData.collectToy5 != null)
            {
                result.Add(Language.Get("CollectToy5", "Match3"), new KeyValuePair<int, int>(54, fieldData.collectToy5.total));
            }

            if (fieldData.collectToy6 != null)
            {
                result.Add(Language.Get("CollectToy6", "Match3"), new KeyValuePair<int, int>(55, fieldData.collectToy6.total));
            }

            if (fieldData.collectBeehives != null)
            {
                result.Add(Language.Get("CollectBeehive", "Match3"), new KeyValuePair<int, int>(22, fieldData.collectBeehives.need));
            }

            if (fieldData.collectSlice1 != null)
            {
                result.Add(Language.Get("CollectSlice1", "Match3"), new KeyValuePair<int, int>(70, fieldData.collectSlice1.total));
            }

            if (fieldData.collectSlice2 != null)
            {
                result.Add(Language.Get("CollectSlice2", "Match3"), new KeyValuePair<int, int>(71, fieldData.collectSlice2.total));
            }

            if (fieldData.collectSlice3 != null)
            {
                result.Add(Language.Get("CollectSlice3", "Match3"), new KeyValuePair<int, int>(72, fieldData.collectSlice3.total));
            }

            if (fieldData.collectSlice4 != null)
            {
                result.Add(Language.Get("CollectSlice4", "Match3"), new KeyValuePair<int, int>(73, fieldData.collectSlice4.total));
            }

            if (fieldData.collectBlisters != null)
            {
                result.Add(Language.Get("CollectBlisters", "Match3"), new KeyValuePair<int, int>(26, fieldData.collectBlisters.need));
            }

            if (fieldData.collectOccupants != null)
            {
                result.Add(Language.Get("CollectOcupants", "Match3"), new KeyValuePair<int, int>(16, fieldData.collectOccupants.need));
            }

            if (fieldData.collectLocks != null)
            {
                result.Add(Language.Get("CollectLocks", "Match3"), new KeyValuePair<int, int>(30, fieldData.collectLocks.need));
            }

            if (fieldData.collectStones != null)
            {
                result.Add(Language.Get("CollectStones", "Match3"), new KeyValuePair<int, int>(28, fieldData.collectStones.need));
            }

            if (fieldData.collectGoodsKit != null)
            {
                result.Add(Language.Get("CollectGoodsKit", "Match3"), new KeyValuePair<int, int>(18, fieldData.collectGoodsKit.need));
            }

            // Diamonds have no goal object of their own; they are counted from the layout. Each
            // cell whose ground string contains "DIAMONDS" adds one, so three such cells give a
            // target of 3.
            var diamondCount = 0;
            foreach (var line in fieldData.lines)
            {
                foreach (var cell in line.cells)
                {
                    if (!string.IsNullOrEmpty(cell.ground) && cell.ground.IndexOf("DIAMONDS") != -1) diamondCount++;
                }
            }
            if (diamondCount > 0)
            {
                // Diamonds reuse the berry text table at index 12 with id 12.
                result.Add(Language.Get(Constants.COLLECT_BERRY_LOC[12], "Match3"), new KeyValuePair<int, int>(12, diamondCount));
            }

            // Callers get null both for missing data and for a level without goals, so they must
            // handle null rather than an empty map.
            return result.Count > 0 ? result : null;
        }

        /// <summary>
        /// Stores the type, raises OnMatch3TypeChanged whenever handlers are attached, even if the
        /// type did not change, and passes the same value to the analytics controller.
        /// </summary>
        public static void SetMatch3Type(Match3Type type)
        {
            Match3Type = type;
            if (OnMatch3TypeChanged != null)
            {
                OnMatch3TypeChanged();
            }

            RanchoBlastAnalytics.RanchoBlastAnalyticsController.LevelType = type;
        }

        /// <summary>
        /// Area and Safe keep zero-based progress, so 1 is added: an area with currentLevel 4
        /// reports level 5. When the area has no active data or the safe is not active, this falls
        /// back to the main match-3 level. Without a GameController the argument comes back
        /// unchanged.
        /// </summary>
        public static int GetCurrentLevelNum(int level)
        {
            if (!MonoSingleton<GameController>.HasInstance) return level;

            switch (Match3Type)
            {
                case Match3Type.Area:
                    if (MonoSingleton<GameController>.Instance.AnimalAreaController.activeData != null)
                        return MonoSingleton<GameController>.Instance.AnimalAreaController.activeData.currentLevel + 1;
                    break;
                case Match3Type.Safe:
                    if (MonoSingleton<GameController>.Instance.SafesController.IsActive)
                        return MonoSingleton<GameController>.Instance.SafesController.CurrentLevelNum + 1;
                    break;
                case Match3Type.Normal:
                    return MonoSingleton<GameController>.Instance.GetMatch3Level();
            }

            return MonoSingleton<GameController>.Instance.GetMatch3Level();
        }

        /// <summary>
        /// Walks the scheme from group (type and key) to A/B group id to level key, and returns
        /// null if any step finds nothing. SingleOrDefault throws if a step matches more than one
        /// entry.
        /// </summary>
        private static ABTestVariant GetABTestVariant(Match3Type groupType, string groupKey, string abTestGroupId, string levelKey)
        {
            if (_scheme == null)
            {
                // If the asset is missing, _scheme stays null and the next call tries to load it
                // again.
                var xmlAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetLevelSettingsXMLAsset( null, "Levels/ABTestScheme");
                if (xmlAsset)
                {
                    var levelLoader = new LevelLoaderXML(new MemoryStream(xmlAsset.bytes));
                    _scheme = levelLoader.Load<LevelsScheme>();
                }
            }

            if (_scheme != null)
            {
                var group = _scheme.groups.SingleOrDefault(x => x.type == groupType && x.key == groupKey);
                if (group != null && group.abGroups != null)
                {
                    var abGroup = group.abGroups.SingleOrDefault(x => x.groupId == abTestGroupId);

                    if (abGroup != null && abGroup.levels != null)
                    {
                        var level = abGroup.levels.SingleOrDefault(x => x.key == levelKey);

                        if (level != null)
                        {
                            var variant = new ABTestVariant();

                            // Integer Random.Range excludes its upper bound, so with three
                            // variants the id is 0, 1 or 2, and that index also selects the
                            // filename. The pick is random on each call, so two lookups of one
                            // level can return different variants.
                            variant.id = UnityEngine.Random.Range(0, level.variants.Length);
                            variant.filename = level.variants[variant.id].filename;

                            return variant;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The level key is "st" plus the number padded to three digits, so level 7 becomes
        /// "st007". Area and Safe both replace the number with their own zero-based progress plus
        /// one, and Area also adds its key as a subfolder. Both read GameController.Instance
        /// without checking for it, so those types need a GameController. If the asset is missing,
        /// the method logs and returns null.
        /// </summary>
        public static FieldData GetFieldData(int levelNum, bool cashed = false)
        {
            var path = "Levels/";
            var abGroupId = !MonoSingleton<GameController>.HasInstance ? string.Empty : MonoSingleton<GameController>.Instance.GetABTestGroupId();

            if (_levelsBalance == null)
            {
                var xmlAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetLevelSettingsXMLAsset(null, path + "Match3Levels");
                if (xmlAsset)
                {
                    var levelLoader = new LevelLoaderXML(new MemoryStream(xmlAsset.bytes));
                    _levelsBalance = levelLoader.Load<LevelsBalance>();
                }
            }

            var groupKey = string.Empty;
            var levelKey = "st" + levelNum.ToString("D3");

            switch (Match3Type)
            {
                case Match3Type.Area:
                    var data = MonoSingleton<GameController>.Instance.AnimalAreaController.activeData;
                    groupKey = data.key;
                    path += data.key + "/";
                    // For an area with key K and currentLevel 4, the file read is "Levels/K/st005"
                    // and the passed number is ignored.
                    levelNum = data.currentLevel + 1;
                    levelKey = "st" + levelNum.ToString("D3");
                    break;
                case Match3Type.Safe:
                    var levelId = MonoSingleton<GameController>.Instance.SafesController.GetCurrentLevelId();
                    levelNum = MonoSingleton<GameController>.Instance.SafesController.CurrentLevelNum + 1;
                    // Safe levels keep the "Levels/" path but take their key straight from the
                    // safes controller instead of the padded number.
                    levelKey = MonoSingleton<GameController>.Instance.SafesController.GetCurrentLevelId();
                    break;
            }

            var abData = StorageController.Instance.SavesData.abData;

            CurrentABVariant = null;

            // The saved A/B record is reset first. It is filled in only when a variant is found,
            // so the save data never keeps an older variant for a level loaded without one.
            if (!string.IsNullOrEmpty(abGroupId))
            {
                abData.level = 0;
                abData.variant = 0;

                CurrentABVariant = GetABTestVariant(Match3Type, groupKey, abGroupId, levelKey);

                if (CurrentABVariant != null)
                {
                    // The variant's filename replaces the level key, so both the file that is
                    // loaded and the balance entry are matched by that name.
                    levelKey = CurrentABVariant.filename;

                    CurrentABGroupId = abGroupId;

                    abData.level = levelNum;
                    abData.variant = CurrentABVariant.id;
                } 
                else
                {                    
                    abData.level = 0;
                    abData.variant = 0;
                }
            }
            else
            {
                abData.level = 0;
                abData.variant = 0;
            }

            Debug.Log("[LevelLoadController] Load level: " + levelKey);

            // The cache check runs after the variant has been picked, so with A/B on, a new random
            // pick can give a different key and force a reload. Creator loads stamp the bare
            // number as LevelId, so they never match a key such as "st007".
            if (cashed && currFieldData != null && currFieldData.LevelId == levelKey)
            {
                return currFieldData;
            }

            var levelFile = path + levelKey;
            var levelXmlAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetLevelSettingsXMLAsset(null, levelFile);
            if (!levelXmlAsset)
            {
                Debug.Log("[LevelLoadController] No such resource: " + levelFile);
                return null;
            }

            var levelDataLoader = new LevelLoaderXML(new MemoryStream(levelXmlAsset.bytes));
            var data1 = levelDataLoader.Load<LevelData>();
            currFieldData = data1.levelData;
            currFieldData.LevelId = levelKey;
            currLevelBalance = null;

            // Only the inner loop breaks, so every group with the same type and key is searched
            // and the last match wins.
            foreach (var balance in _levelsBalance.groups)
            {
                if (balance.type != Match3Type) continue;
                if (balance.key != groupKey) continue;

                foreach (var levelBalance in balance.levels)
                {
                    if (levelBalance.file == levelKey)
                    {
                        currLevelBalance = levelBalance;
                        break;
                    }
                }
            }

            Debug.Log("[LevelLoadController] Finish load level data:" + levelKey);

            return currFieldData;
        }

        /// <summary>
        /// The creator version reads from StreamingAssets file paths instead of asset bundles. With
        /// A/B group "2" and level 7, it reads "st007-2.xml" and looks for balance file "st007-2".
        /// Only Area changes the group key; Safe levels are searched in the group with the empty
        /// key.
        /// </summary>
        public static FieldData GetCreatorFieldData(int levelNum, string abGroupId)
        {
            var levelKey = "st" + levelNum.ToString("D3");
            if (_levelsBalance == null)
            {
                string levelPath = string.Empty;
                // Balance is read from the StreamingAssets copy only when nothing is cached yet; a
                // copy already loaded from the bundle is reused as it is.
                levelPath = Application.streamingAssetsPath + "/Match3Levels.xml";
                
                var levelLoader = new LevelLoaderXML(levelPath);
                _levelsBalance = levelLoader.Load<LevelsBalance>();
            }

            var groupKey = string.Empty;

            //если уровень арена то достаем текущую арену
            switch (Match3Type)
            {
                case Match3Type.Area:
                    var data = MonoSingleton<GameController>.Instance.AnimalAreaController.activeData;
                    groupKey = data.key;
                    break;
            }

            currLevelBalance = null;

            foreach (var balance in _levelsBalance.groups)
            {
                if (balance.type != Match3Type) continue;
                if (balance.key != groupKey) continue;

                foreach (var levelBalance in balance.levels)
                {
                    if (levelBalance.file == GetLevelFileName(abGroupId, levelKey))
                    {
                        currLevelBalance = levelBalance;
                        if (ResourceManager.GetGeneralSettings().DebugMode)
                        {
                            Debug.Log(currLevelBalance);
                        }
                        break;
                    }
                }
            }

            {
                string levelPath = string.Empty;
                levelPath = Application.streamingAssetsPath + "/" + GetLevelFileName(abGroupId, levelKey) + ".xml";
                var levelDataLoader = new LevelLoaderXML(levelPath);
                var data1 = levelDataLoader.Load<LevelData>();
                currFieldData = data1.levelData;
                // LevelId is the plain number ("7"), not the "st007" key that GetFieldData stamps.
                currFieldData.LevelId = levelNum.ToString();
                return currFieldData;
            }
        }
        
        /// <summary>
        /// Writes the balance file first and then the level XML, both under StreamingAssets, using
        /// the same file name that GetCreatorFieldData reads, so a saved level can be loaded back
        /// with the same number and group.
        /// </summary>
        public static void SaveFieldData(FieldData fieldData, int levelNumber, string abGroup)
        {
            string levelKey = "st" + levelNumber.ToString("D3");
            string levelPath = string.Empty;
            levelPath = Application.streamingAssetsPath + "/" + GetLevelFileName(abGroup, levelKey) + ".xml";
            
            var levelLoader = new LevelLoaderXML(new MemoryStream());
            var editorLevelData = new LevelData();
            editorLevelData.levelData = fieldData;
            SaveLevelBalanceData(levelNumber, abGroup);
            levelLoader.Save<LevelData>(editorLevelData, levelPath, "UTF-8");
        }

        /// <summary>
        /// Builds a project asset path under Assets/SettingsBundles/Levels from the same file name
        /// as the other loaders.
        /// </summary>
        private static string GetLevelFullPath(string abGroupId, string levelId)
        {
            var levelFileName = GetLevelFileName(abGroupId, levelId);

            return "Assets/SettingsBundles/Levels/" + levelFileName + ".xml";
        }

        /// <summary>
        /// The A/B group is appended after a dash only when it is set: ("st007", "2") gives
        /// "st007-2", and ("st007", "") gives "st007".
        /// </summary>
        private static string GetLevelFileName(string abGroupId, string levelId)
        {
            var rawFormat = !string.IsNullOrEmpty(abGroupId) ? "{0}-{1}" : "{0}";
            return string.Format(rawFormat, levelId, abGroupId);
        }

        /// <summary>
        /// Puts currLevelBalance in place of the matching entry in the cached balance, then writes
        /// the whole balance out to StreamingAssets/Match3Levels.xml. If currLevelBalance is null
        /// or no entry matches, the file is still rewritten from the cache without changes.
        /// </summary>
        public static void SaveLevelBalanceData(int levelNumber, string abGroup)
        {
            string levelKey = "st" + levelNumber.ToString("D3");
            string levelPath = string.Empty;

            levelPath = Application.streamingAssetsPath + "/Match3Levels.xml";
            
            var levelLoader = new LevelLoaderXML(levelPath);
            if (_levelsBalance == null)
            {
                _levelsBalance = levelLoader.Load<LevelsBalance>();
            }

            string groupKey = string.Empty;
            switch (Match3Type)
            {
                case Match3Type.Area:
                    var data = MonoSingleton<GameController>.Instance.AnimalAreaController.activeData;
                    groupKey = data.key;
                    break;
            }
            
            if (currLevelBalance != null)
            {
                if (_levelsBalance != null)
                {
                    for (var i = 0; i < _levelsBalance.groups.Length; i++)
                    {
                        if (_levelsBalance.groups[i].type != Match3Type) continue;
                        if (_levelsBalance.groups[i].key != groupKey) continue;

                        for (var j = 0; j < _levelsBalance.groups[i].levels.Length; j++)
                        {
                            if (_levelsBalance.groups[i].levels[j].@file == GetLevelFileName(abGroup, levelKey))
                            {
                                // The whole entry object is replaced, so edits made to
                                // currLevelBalance after a creator load are what gets saved.
                                _levelsBalance.groups[i].levels[j] = currLevelBalance;
                                break; 
                            }
                        }
                    }
                }
            }
            if (_levelsBalance != null) levelLoader.Save<LevelsBalance>(_levelsBalance, levelPath, "UTF-8");
        }

        //Дата о схеме скармливания уровней
        [Serializable]
        public class ABTestVariant
        {
            /// <summary>
            /// Index of the chosen variant in the scheme level's variants; GetFieldData saves it
            /// with the level number.
            /// </summary>
            public int id;
            /// <summary>
            /// The level key that is loaded instead of the default "stNNN" key.
            /// </summary>
            public string filename;
        }
    }
}
