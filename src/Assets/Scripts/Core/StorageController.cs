/*
 * Owns the loaded player save and the asset bundle version lists. ReadAll loads local saves,
 * creating and storing a fresh one when none exist, then fires OnUserProgressLoaded; SaveAll
 * stamps the save time, calls SavesData.Update, writes locally and uploads to the game server,
 * unless one of its guards returns first. The character cache methods edit the saved character
 * list directly. The bundle methods read a JSON map of bundle name to version from persistent or
 * streaming storage and register the resulting parameters with AssetBundlesLoader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets.Scripts;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Core
{
    public class StorageController : MonoSingleton<StorageController>
    {
        public const string SAVE_FILENAME = "data.json";
        public const string SAVE_FILENAME_COPY = "data_copy.json";

        public const string SETTINGS_FILENAME = "settings.xml";

        /// <summary>
        /// {0} takes MajorBundleVersionInt, so major version 3 reads and writes bundles_gv3.json.
        /// </summary>
        public const string BUNDLES_FILENAME = "bundles_gv{0}.json";

        /// <summary>
        /// Set while ReadAll runs its callback or SaveAll writes, so a ReadAll or SaveAll reached
        /// from inside that work returns at once instead of nesting.
        /// </summary>
        private bool _busy;

        /// <summary>
        /// While true, every SaveAll call is dropped, not queued.
        /// </summary>
        public bool WaitForReapply = false;

        /// <summary>
        /// False from Init until a ReadAll gets past the _busy check and finishes its callback.
        /// </summary>
        public bool isReady { get; private set; }

        public SaveUserData SavesData { get; set; }
        /// <summary>
        /// Dereferences SavesData with no null check, so Progress and GetLastSessionTime need
        /// ReadAll or an assigned SavesData first; IAPHistory instead returns null while SavesData
        /// is null.
        /// </summary>
        public ProgressData Progress {
            get { return SavesData.progressData; }
        }

        public IAPHistory IAPHistory
        {
            get
            {
                return SavesData != null ? SavesData.iapData.IAPHistory : null;
            }
        }

        public Action OnUserProgressLoaded;

        protected override void Init()
        {
            base.Init();

            // Keeps the controller and its loaded save across scene loads.
            DontDestroyOnLoad(this);
            isReady = false;
        }

        public int GetLastSessionTime()
        {
            // Reads the SaveTime stamp that SaveAll writes before each updated save.
            return Progress.SaveTime;
        }

        public void ReadAll()
        {
            SavesData = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false);

            if(SavesData == null)
            {
                // A new player's local saves are a fresh save, with every block the game reads.
                SavesData = new SaveUserData();
                GlobalStorageController.Instance.LocalStorage.SaveUserProgress(SavesData);
            }

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("[StorageController.ReadAll] _busy: " + _busy);
            // SavesData is already replaced before this check, so a nested ReadAll still reloads
            // the data but skips the callback and the ready flag.
            if (_busy)
                return;

            _busy = true;

            // Listeners run synchronously with _busy set, so a SaveAll they call is skipped.
            if (OnUserProgressLoaded != null)
                OnUserProgressLoaded();

            isReady = true;
            _busy = false;
        }

        public void SaveAll(bool fromMatch3 = false, bool withoutUpdate = false)
        {
            // Outside match-3 saves, nothing is saved while ToyToyScene is the current scene;
            // passing fromMatch3 true bypasses only this check.
            if (!fromMatch3 && MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "ToyToyScene")
                return;
            if (WaitForReapply) {return;}
            // While bundles are loading the save is dropped, not retried.
            if (MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.HasLoadingBundles)
                return;
            // A running ActionManager blocks updated saves, but a withoutUpdate save is not
            // stopped by it.
            if(!withoutUpdate && MonoSingleton<ActionManager>.HasInstance && MonoSingleton<ActionManager>.Instance.IsRunning)
                return;
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("[StorageController.SaveAll] _busy: " + _busy);
            if (_busy)
                return;

            _busy = true;

            // withoutUpdate skips both the time stamp and SavesData.Update, so the blocks are
            // written as they stood after their last update.
            if (!withoutUpdate) {
                Progress.SaveTime = DateTimeUtils.GetCurrentTime(true);
                SavesData.Update();
            }
            // The local write comes before the upload, so the device copy is already written even
            // if UploadSave throws.
            GlobalStorageController.Instance.LocalStorage.SaveUserProgress(SavesData);
            
            GameServer.Instance.UploadSave(SavesData);

            _busy = false;
        }

        // The forms other game versions call (SaveAll(force: false), SaveAll(adsSave: false)): both ask for a plain save.
        // The params array keeps the calls above on the first form.
        public void SaveAll(bool force = false, bool adsSave = false, params object[] none)
        {
            // force and adsSave have no effect here: this always runs a full save with fromMatch3
            // and withoutUpdate false.
            SaveAll(false, false);
        }
        
        public void AddCharactersInCache(CharacterSystem.BaseCharacter chr)
        {
            // Entries are matched by characterName; only the first match is updated, and a new
            // entry is appended when none matches.
            var list = SavesData.characterData.сharacters;
            CharacterData.SCharacter found = list.Find(x => x.CharacterName == chr.characterName);
            var isNew = false;
            if (found == null)
            {
                found = new CharacterData.SCharacter();
                isNew = true;
            }

            found.CharacterName = chr.characterName;
            found.PrefabName = chr.gameObject.name;
            var enabled = chr.CharacterAI != null && chr.CharacterAI.IsEnabled;
            found.IdleEnabled = enabled;
            found.Position = chr.GetPosition();
            found.Rotation = chr.GetRotation();
            if (isNew)
            {
                list.Add(found);
            }
        }

        public void RemoveCharacterFromCache(CharacterSystem.BaseCharacter chr)
        {
            var list = SavesData.characterData.сharacters;
            // Removes only the first entry with the same characterName; a name that is not in the
            // list changes nothing.
            var idx = list.FindIndex(x => x.CharacterName == chr.characterName);
            if (idx != -1)
            {
                list.RemoveAt(idx);
            }
        }

        public void SpawnSavedCharacters()
        {
            // Spawns one scene character per saved entry and then applies saved skins and feeding,
            // through CharacterData.Apply.
            SavesData.characterData.Apply();
        }

        #region bundle params read/save
        public bool SaveBundlesList(string str)
        {
            // An empty string gives zero bytes, so nothing is written and false is returned.
            var dataByte = Encoding.UTF8.GetBytes(str);
            if (dataByte.Length < 1)
                return false;

            // File.Create truncates any existing file, so it then holds only this string.
            var fs = File.Create(Application.persistentDataPath + "/" + GetBundlesFileName());
            fs.Write(dataByte, 0, dataByte.Length);
            fs.Flush();
            fs.Close();

            // Parses the given string, not the file just written, and returns whether parsing and
            // registration succeeded.
            return ReadBundlesJson(str);
        }

        public bool ReadBundlesListFromFile()
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("Try read file from path: " + Application.persistentDataPath + "/" + GetBundlesFileName());

            // A missing file is logged as an error and returns false without touching the loader's
            // list.
            if (!File.Exists(Application.persistentDataPath + "/" + GetBundlesFileName()))
            {
                Debug.LogError("Bundles file not exists");
                return false;
            }

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("Try to write file to path: " + Application.persistentDataPath + "/" + GetBundlesFileName());

            var str = Encoding.UTF8.GetString(File.ReadAllBytes(Application.persistentDataPath + "/" + GetBundlesFileName()));

            return ReadBundlesJson(str);

        }

        public bool ReadStreamingBundlesListFromFile()
        {
            var path = Application.streamingAssetsPath + "/AssetBundles/" + GetBundlesFileName();

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("ReadStreamingBundlesListFromFile path: " + path);

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("Try read file from path: " + path);

            // The loop spins until the request is done, so the method blocks the caller until the
            // file has loaded or failed.
            var www = new WWW(path);

            while (!www.isDone)
            {
                //wait                
            }

            // Any non-empty WWW error counts as failure and returns false.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Bundles file not exists");
                return false;
            }

            var str = Encoding.UTF8.GetString(www.bytes);

            return ReadStreamingBundlesJson(str);

        }

        #region bundles

        private bool ReadBundlesJson(string str)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("ReadBundlesJson " + str);

            try
            {
                // Parsing comes before ClearBundleParams, so JSON that fails to parse leaves the
                // loader's previous entries in place.
                var bundleParams = ReadBundleParams(str);
                MonoSingleton<AssetBundlesLoader>.Instance.ClearBundleParams();
                foreach (var param in bundleParams)
                {
                    MonoSingleton<AssetBundlesLoader>.Instance.AddBundleParams(param);
                }
            }
            catch (Exception e)
            {
                // Exceptions from parsing or registration are logged and turned into false.
                Debug.LogFormat("Exception reading bundles json {0}", e.Message);
                return false;
            }

            return true;
        }

        #region parse json

        private List<BundleParams> ReadBundleParams(string jsonStr)
        {
            // Expects an object whose "data" member maps each bundle name to an integer version.
            var json = SimpleJSON.JSONClass.Parse(jsonStr);
            var data = (SimpleJSON.JSONClass)json["data"];

            var list = new List<BundleParams>();
            foreach (var dataItem in data)
            {
                var bundleIno = new BundleParams();
                bundleIno.name = ((KeyValuePair<string, SimpleJSON.JSONNode>)dataItem).Key;
                var version = ((KeyValuePair<string, SimpleJSON.JSONNode>)dataItem).Value.AsInt;
                bundleIno.version = version;

                bundleIno.fullVersion = GetFullBundleVersion(version);

                // Base URL, bundle path and bundle type are joined with no separator between them.
                var prefix = ConstantsNetwork.GetBaseURL() +
                                        ConstantsNetwork.GetBundlePath() +
                                        ConstantsNetwork.GetBundleType();
                
                // For bundle "ui" at version 12 with major version 3 this gives
                // "<prefix>/gv3/v12/ui.bundle".
                bundleIno.fileName = string.Format(@"{0}/gv{1}/v{2}/{3}.bundle", 
                    prefix,
                    ResourceManager.GetGeneralSettings().MajorBundleVersionInt.ToString(),
                    version, bundleIno.name);

                list.Add(bundleIno);
            }
            return list;
        }

        #endregion

        #endregion

        #region streaming

        private bool ReadStreamingBundlesJson(string str)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("ReadStreamingBundlesJson " + str);

            try
            {
                var bundleParams = ReadStreamingBundleParams(str);
                MonoSingleton<AssetBundlesLoader>.Instance.ClearStreamingBundleParams();
                foreach (var param in bundleParams)
                {
                    MonoSingleton<AssetBundlesLoader>.Instance.AddStreamingBundleParams(param);
                }
            }
            catch (Exception e)
            {
                Debug.LogFormat("Exception reading streaming bundles json {0}", e.Message);
                return false;
            }

            return true;
        }

        #region parse json

        private List<BundleParams> ReadStreamingBundleParams(string jsonStr)
        {
            var json = SimpleJSON.JSONClass.Parse(jsonStr);
            var data = (SimpleJSON.JSONClass)json["data"];

            var list = new List<BundleParams>();
            foreach (var dataItem in data)
            {
                var bundleIno = new BundleParams();
                bundleIno.name = ((KeyValuePair<string, SimpleJSON.JSONNode>)dataItem).Key;
                var version = ((KeyValuePair<string, SimpleJSON.JSONNode>)dataItem).Value.AsInt;
                bundleIno.version = version;

                bundleIno.fullVersion = GetFullBundleVersion(version);

                bundleIno.fileName = Application.streamingAssetsPath.Contains("file://")
                    ? Application.streamingAssetsPath + "/AssetBundles/" + bundleIno.name
                    : "file://" + Application.streamingAssetsPath + "/AssetBundles/" + bundleIno.name;

                list.Add(bundleIno);
            }
            return list;
        }

        #endregion

        #endregion

        #endregion

        private string GetBundlesFileName()
        {
            return string.Format(BUNDLES_FILENAME, ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
        }

        private int GetFullBundleVersion(int version)
        {
            // Folds the major version into one number: major 3 and bundle version 12 give 30012;
            // the result stays distinct from the next major only while version is below 10000.
            return ResourceManager.GetGeneralSettings().MajorBundleVersionInt*10000 + version;
        }

        public struct SQuest
        {
            public string Name;
            public Quest.State State;
            public int EndTime;
            public string TimedBuilding;
            public int DurationTotal;
        }
    }
}
