// Stand-in for the sample's AssetBundleLoadLevelOperation: waits for its bundle, then loads the scene; yield it to wait.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public class AssetBundleLoadOperation : CustomYieldInstruction
    {
        private readonly string _bundleName;
        private readonly string _levelName;
        private readonly bool _isAdditive;
        private AsyncOperation _request;
        private bool _failed;

        internal AssetBundleLoadOperation(string bundleName, string levelName, bool isAdditive)
        {
            _bundleName = bundleName;
            _levelName = levelName;
            _isAdditive = isAdditive;
        }

        public override bool keepWaiting
        {
            get { return !IsDone(); }
        }

        public bool IsDone()
        {
            return _failed || (_request != null && _request.isDone);
        }

        /// <summary>Called by the manager each frame; false once it needs no more calls.</summary>
        internal bool Update()
        {
            if (AssetBundleManager.IsLoaded(_bundleName))
            {
                _request = SceneManager.LoadSceneAsync(_levelName, _isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
                _failed = _request == null;
                return false;
            }
            _failed = AssetBundleManager.HasError(_bundleName);
            return !_failed;
        }
    }
}
