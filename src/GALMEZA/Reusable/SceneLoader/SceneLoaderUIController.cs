using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Reusable.SceneLoader
{
    /// <summary>
    /// Loading screen of the SceneLoader queue: shown while scenes load, with the progress of the
    /// running load. It listens from Awake to OnDestroy, so a hidden panel still hears the events.
    /// </summary>
    public class SceneLoaderUIController : SingletonMono<SceneLoaderUIController>
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private Image _progress;

        public override void Awake()
        {
            base.Awake();
            SceneLoader.OnLoadingStatus += ListenLoadingStatus;
            SceneLoader.OnLoadingProgress += ListenLoadingProgress;
        }

        protected override void OnDestroy()
        {
            SceneLoader.OnLoadingStatus -= ListenLoadingStatus;
            SceneLoader.OnLoadingProgress -= ListenLoadingProgress;
            base.OnDestroy();
        }

        private void ListenLoadingStatus(bool isLoading)
        {
            if (_panel)
            {
                _panel.SetActive(isLoading);
            }
            if (!isLoading)
            {
                ListenLoadingProgress(0);
            }
        }

        private void ListenLoadingProgress(float progress)
        {
            if (_progress)
            {
                _progress.fillAmount = Mathf.Clamp01(progress);
            }
        }
    }
}
