// Stand-in for UnityEngine's AssetBundle types: a downloaded bundle is a blank placeholder that holds only the manifest.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal AssetBundle(string bundleName)
        {
            name = bundleName;
        }

        public Object LoadAsset(string assetName, Type type)
        {
            bool manifest = string.Equals(assetName, "assetbundlemanifest", StringComparison.OrdinalIgnoreCase);
            // Every name except the manifest gives null, whatever the name, while Unity returns
            // the bundle's asset of that name.
            return manifest && type.IsAssignableFrom(typeof(AssetBundleManifest)) ? new AssetBundleManifest { name = "AssetBundleManifest" } : null;
        }

        public AssetBundleRequest LoadAssetAsync(string assetName, Type type)
        {
            var request = new AssetBundleRequest { asset = LoadAsset(assetName, type) };
            request.Finish();
            return request;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleManifest : Object
    {
    }
}
