/*
 * Create fixes a bundle name; LoadAsset makes a request for one path and runs its Load coroutine
 * on the AssetBundlesLoader singleton. Load waits until the bundle is loaded or the request is
 * cancelled, then raises OnLoaded, whose handler reads the assets with GetAllAssets.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.GraphicLoader
{
    // Loads assets of one asset bundle without blocking: a request reports when its bundle is there.
    public class ABAssetCollection
    {
        public class AssetLoadRequest
        {
            private readonly string _bundleName;
            private readonly string _path;
            private bool _cancelled;

            public event Action<AssetLoadRequest> OnLoaded;

            public AssetLoadRequest(string bundleName, string path)
            {
                _bundleName = bundleName;
                _path = path;
            }

            public T[] GetAllAssets<T>() where T : UnityEngine.Object
            {
                // After cancellation this returns null instead of asking the loader.
                return _cancelled ? null : MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetWithSubAssets<T>(_bundleName, _path);
            }

            public void CancelAndUnload()
            {
                _cancelled = true;
            }

            internal IEnumerator Load()
            {
                // WaitUntil checks its condition once per frame, so cancelling ends the wait even
                // if the bundle never loads.
                yield return new WaitUntil(() => _cancelled || MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(_bundleName));
                // A cancelled request never raises OnLoaded.
                if (!_cancelled && OnLoaded != null)
                {
                    OnLoaded(this);
                }
            }
        }

        private readonly string _bundleName;

        private ABAssetCollection(string bundleName)
        {
            _bundleName = bundleName;
        }

        public static ABAssetCollection Create(string bundleName)
        {
            return new ABAssetCollection(bundleName);
        }

        public AssetLoadRequest LoadAsset(string path)
        {
            var request = new AssetLoadRequest(_bundleName, path);
            // Hosting the coroutine on the loader keeps it apart from the caller's own object.
            MonoSingleton<AssetBundlesLoader>.Instance.StartCoroutine(request.Load());
            return request;
        }
    }
}
