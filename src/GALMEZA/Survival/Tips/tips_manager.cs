/*
 * Queues timed tips and, on each frame, picks the one to show, passing it to the UI only when the
 * choice changes. Tips are added by message, ignoring duplicates, and are stamped with unscaled
 * time so they expire even while the game is paused. Expired tips are removed during selection. A
 * tip with a lower priority than the current one is skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Portable.UI;

namespace GALMEZA.Survival.Tips
{
    public class TipsManager : GALMEZA.Portable.Singletons.AutoSingletonMonoBehaviour<TipsManager>
    {
        public enum TipType
        {
            Notification
        }

        public TipsUIController UIContoller;

        [SerializeField]
        private GameTip _currentTip = null;

        /// <summary>
        /// Insertion order decides which of the eligible tips is found first.
        /// </summary>
        public List<GameTip> _tips = new List<GameTip>(1);

        public void AddTip(string message, float expirationTime = 3, int priority = 0)
        {
            AddTip(new GameTip(message, expirationTime, priority));
        }

        /// <summary>
        /// The type is the tip's priority.
        /// </summary>
        public void AddTip(string message, float expirationTime, TipType type)
        {
            AddTip(message, expirationTime, (int)type);
        }

        public void AddTip(GameTip tip)
        {
            // A duplicate message is ignored, so the first copy keeps its expiration time.
            if (_tips.Any(x => x.Message == tip.Message))
                return;

            tip.StartTime = Time.unscaledTime;
            _tips.Add(tip);
        }

        private GameTip CalculateActiveTip()
        {
            for (int i = 0; i < _tips.Count; i++)
            {
                GameTip tip = _tips[i];

                // An expired tip is removed and the index steps back so the next tip is not
                // skipped.
                if (Time.unscaledTime > tip.StartTime + tip.ExpirationTime)
                {
                    _tips.Remove(tip);
                    i--;
                }
                else if (_currentTip != null && tip.Priority < _currentTip.Priority)
                {
                    continue;
                }
                else
                {
                    return tip;
                }
            }
            return null;
        }

        void Start()
        {
            UIContoller.SetActive(false);
        }

        public GameTip CurrentTip
        {
            get { return _currentTip; }
            set
            {
                // The reference comparison means the UI is updated only on a change, and null
                // hides it.
                if (ReferenceEquals(_currentTip, value) == false)
                {
                    _currentTip = value;
                    UIContoller.SetTip(_currentTip);
                }
            }
        }
        void Update()
        {
            CurrentTip = CalculateActiveTip();
        }
    }
    [System.Serializable]
    public class GameTip
    {

        public int Priority;
        public float ExpirationTime;
        public string Message;
        public float StartTime;

        public GameTip(string message, float expirationTime = 1, int priority = 0)
        {
            Message = message;
            ExpirationTime = expirationTime;
            Priority = priority;
            // Stays -1 until AddTip stamps the real start time.
            StartTime = -1;
        }
    }
}
