/*
 * Decides when to show a rating window. The player's answer is kept in PlayerPrefs, so Yes and No
 * stop the window for good, while None and Later allow it once a five-minute cooldown has passed.
 * The cooldown starts when TimeManager first reports ready and restarts whenever the window is
 * shown. Every scene load calls Show, which also needs a finished tutorial and then loads the
 * window scene additively.
 */
using System;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.HelperSystem;
using GALMEZA.Services.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GALMEZA.Survival.UI.RateUs
{
    public sealed class RateUsManager : SingletonMonoBehaviour<RateUsManager>
    {
        #region Fields & Properties
                
        private const string WINDOW_STATE_KEY = "RateUsWindowState";

        /// <summary>
        /// Held in memory only, so every session waits through a fresh cooldown.
        /// </summary>
        [SerializeField] DateTime _cooldownTime;
        [SerializeField] bool _isInited;

        #endregion
        
        #region Consts

        const double COOLDOWN_TIME = 5; // minutes
        
        #endregion

        #region Properties

        private bool IsInited
        {
            get
            {
                // Set up on the first access after TimeManager is ready, so the first window
                // appears at least five minutes after that point.
                if( !_isInited && TimeManager.IsInited )
                {
                    _cooldownTime = TimeManager.CurrentDateTime.AddMinutes(COOLDOWN_TIME);
                    _isInited = true;
                    Debug.Log("[RateUsManager] -> Inited");
                }
                return _isInited;
            }
        }

        public bool IsAvailable
        {
            get
            {
                bool value = false;
                switch (_windowState)
                {
                    case RateUsState.None:
                    {
                        value = IsCooldowned();
                        break;
                    }
                    case RateUsState.No:
                    {
                        value = false;
                        break;
                    }
                    case RateUsState.Later:
                    {
                        value = IsCooldowned();
                        break;
                    }
                    case RateUsState.Yes:
                    {
                        value = false;
                        break;
                    }
                }
                // A stored value that matches no case leaves the result false.
                return value;
            }
        }

        private RateUsState _windowState
        {
            get { return (RateUsState)PlayerPrefs.GetInt(WINDOW_STATE_KEY, 0);}
            set { PlayerPrefs.SetInt(WINDOW_STATE_KEY, (int)value); }
        }

        #endregion
        
        #region Handlers

        private void OnEnable()
        {
            SceneManager.sceneLoaded += OnSceneLoadedHandler;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoadedHandler;
        }
        
        void OnSceneLoadedHandler(Scene scene, LoadSceneMode loadMode)
        {
            if( IsInited )
            {
                Show();
            }
        }
        
        #endregion

        public void Show()
        {
            if( AutoSingletonMonoBehaviour<HelperController>.HasInstance && AutoSingletonMonoBehaviour<HelperController>.Instance.IsTutorialComplete()
                && IsAvailable && IsCooldowned() )
            {
                // SceneLoader.LoadScene skips the window if it is already loaded or queued.
                GALMEZA.Patterns.SingletonMono<GALMEZA.Reusable.SceneLoader.SceneLoader>.Instance.LoadScene("RateUsWindow", LoadSceneMode.Additive);
                // The cooldown restarts as soon as the load is requested, so the sceneLoaded
                // callback for the window scene itself fails the cooldown check.
                AddTimer();
            }
        }

        public void Hide()
        {
            SceneManager.UnloadSceneAsync("RateUsWindow");
        }

        public void SetState(RateUsState state)
        {
            // The analytics event is sent before the state is stored.
            AnalyticsService.SendEvent("RateUs", state.ToString(), "0");
            _windowState = state;
        }

        public void AddTimer()
        {
            _cooldownTime = TimeManager.CurrentDateTime.AddMinutes(COOLDOWN_TIME);
        }

        bool IsCooldowned()
        {
            // True only strictly after the deadline, and false while TimeManager is not ready.
            return IsInited && DateTime.Compare(TimeManager.CurrentDateTime, _cooldownTime) > 0;
        }
    }
}
