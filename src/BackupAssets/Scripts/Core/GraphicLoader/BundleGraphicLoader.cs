/*
 * Assigns sprites from asset bundles to UI Image components when the component is enabled, in edit
 * mode as well as play mode. Graphics pairs each Image with a sprite sheet path, bundle and sprite
 * name. Entries are grouped by sheet path so each sheet is fetched once, either synchronously
 * through AssetBundlesLoader or as requests whose callbacks fill the images later. _graphicLoaded
 * blocks a second load until OnDisable resets it.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GraphicLoader
{
    [ExecuteInEditMode]
    public class BundleGraphicLoader : MonoBehaviour
    {
        [System.Serializable]
        public class GraphicList : KVPList<Image, SpriteAsset> { }

        [System.Serializable]
        public class SpriteAsset
        {
            public string AssetPath;
            public string BundleName;
            public string SpriteName;
            public bool  Ignore;
        }

        public GraphicList Graphics;
        public bool IncludeInactive;
        public bool Disabled;

        [SerializeField] private bool _preloadOnAwake;
        [SerializeField] private bool _asyncLoad;
        private bool _graphicLoaded;
        /// <summary>
        /// Holds the requests from the last asynchronous load; a non-empty list blocks new requests
        /// until OnDisable clears it.
        /// </summary>
        private List<ABAssetCollection.AssetLoadRequest> _assetLoadReqList;

        private void LoadGraphicAsync()
        {
            if (Graphics == null)
                return;
            if(_assetLoadReqList == null)
                _assetLoadReqList = new List<ABAssetCollection.AssetLoadRequest>();
            if(_assetLoadReqList.Count > 0)
                return;

            // One entry per distinct sheet path, e.g. three images on "ui/atlasA" and one on
            // "ui/atlasB" give two loads.
            var atlasArr = Graphics.Select(x => x.Value.AssetPath).Distinct().ToArray();
            foreach (var atlas in atlasArr)
            {
                var elements = Graphics.Where(x => x.Value.AssetPath == atlas);
                // The bundle name comes from the first entry for the sheet, so entries sharing a
                // path are expected to share a bundle.
                var bundle = elements.ElementAt(0).Value.BundleName;
                var col = ABAssetCollection.Create(bundle);

                var req = col.LoadAsset(atlas);
                _assetLoadReqList.Add(req);
                // The Where query is lazy and is evaluated again when this callback runs, against
                // the Graphics contents at that moment.
                req.OnLoaded += (req2) =>
                {
                    var sprites = req2.GetAllAssets<Sprite>();
                    if(sprites == null || sprites.Length == 0)
                        return;
                    foreach (var element in elements)
                    {
                        var el = element;
                        var sprite = sprites.First(x => x.name == el.Value.SpriteName);
                        el.Key.sprite = sprite;
                    }
                };
            }
            // Set as soon as requests are issued, not when they complete, so OnEnable starts no
            // second load while callbacks are pending.
            _graphicLoaded = true;
        }

        private void LoadGraphic()
        {
            if (Graphics == null)
                return;

            var atlasArr = Graphics.Select(x => x.Value.AssetPath).Distinct().ToArray();
            foreach (var atlas in atlasArr)
            {
                var tempAtlas = atlas;
                var elements = Graphics.Where(x => x.Value.AssetPath == tempAtlas);
                var bundle = elements.ElementAt(0).Value.BundleName;
                var sprites = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetWithSubAssets<Sprite>(bundle, atlas);
                if(sprites == null || sprites.Length == 0)
                    continue;
                foreach (var element in elements)
                {
                    var el = element;
                    var sprite = sprites.First(x => x.name == el.Value.SpriteName);
                    el.Key.sprite = sprite;
                }
            }
            _graphicLoaded = true;
        }

        private void Awake()
        {
            // Runs the enable logic during Awake; _graphicLoaded then keeps the following OnEnable
            // from loading again.
            if(_preloadOnAwake)
                OnEnable();
        }

        private void OnEnable()
        {
            if(Disabled)
                return;
            
            if (!_graphicLoaded)
            {
                if(_asyncLoad)
                    LoadGraphicAsync();
                else
                    LoadGraphic();
            }
        }

        private void OnDisable()
        {
            if (Disabled)
                return;
            // In play mode with synchronous loading, sprites stay assigned and _graphicLoaded
            // stays true, so re-enabling skips the reload.
            if(Application.isPlaying && !_asyncLoad)
                return;

            foreach (var element in Graphics)
            {
                element.Key.sprite = null;
            }
            if (_asyncLoad)
            {
                foreach (var assetLoadRequest in _assetLoadReqList)
                {
                    // Cancels pending requests and unloads loaded ones; clearing the list
                    // afterwards lets the next LoadGraphicAsync issue fresh requests.
                    assetLoadRequest.CancelAndUnload();
                }
                _assetLoadReqList.Clear();
            }

            _graphicLoaded = false;
        }
    }
}
