using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    public delegate void LoadAssetCallback(UnityEngine.Object obj);

    public delegate void LoadSpriteCallback(Sprite sprite);

    public static class Utility
    {
        /// <summary>
        /// The folder under the data path that holds the bundles, named by their bundle names.
        /// </summary>
        public const string AssetBundlesOutputPath = "AssetBundles";
    }

    /// <summary>
    /// Loads bundles from the data path and assets from them, calling back on a later frame. Loaded
    /// bundles are kept for the next request unless the caller asks to unload them.
    /// </summary>
    public class AssetBundleLoader : SingletonForMono<AssetBundleLoader>
    {
        private Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

        public void LoadAssetAsync(string bundleName, string assetName, LoadAssetCallback callback, bool unloadBundle)
        {
            StartCoroutine(loadAsset(bundleName, assetName, callback, unloadBundle));
        }

        /// <summary>
        /// Every asset of the bundle, such as the sprites of an atlas named assetName.
        /// </summary>
        public void LoadAllAssetAsync(string bundleName, string assetName, Action<UnityEngine.Object[]> callback)
        {
            StartCoroutine(loadAllAssets(bundleName, callback));
        }

        private IEnumerator loadAsset(string bundleName, string assetName, LoadAssetCallback callback, bool unloadBundle)
        {
            yield return loadBundle(bundleName);
            AssetBundle bundle;
            if (!_bundles.TryGetValue(bundleName, out bundle))
            {
                yield break;
            }
            AssetBundleRequest request = bundle.LoadAssetAsync(assetName);
            yield return request;
            if (unloadBundle)
            {
                _bundles.Remove(bundleName);
                bundle.Unload(false);
            }
            if (null == request.asset)
            {
                SampleDebuger.LogError("AssetBundleLoader: no " + assetName + " in " + bundleName);
                yield break;
            }
            callback(request.asset);
        }

        private IEnumerator loadAllAssets(string bundleName, Action<UnityEngine.Object[]> callback)
        {
            yield return loadBundle(bundleName);
            AssetBundle bundle;
            if (!_bundles.TryGetValue(bundleName, out bundle))
            {
                yield break;
            }
            AssetBundleRequest request = bundle.LoadAllAssetsAsync();
            yield return request;
            callback(request.allAssets);
        }

        private IEnumerator loadBundle(string bundleName)
        {
            if (_bundles.ContainsKey(bundleName))
            {
                yield break;
            }
            string path = Path.Combine(Globals.persistentPath, Utility.AssetBundlesOutputPath, bundleName);
            AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
            yield return request;
            // Another request may have loaded the same bundle meanwhile.
            if (null != request.assetBundle && !_bundles.ContainsKey(bundleName))
            {
                _bundles[bundleName] = request.assetBundle;
            }
        }
    }
}
