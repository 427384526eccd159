/*
 * Singleton that runs one fishing session as coroutines. StartFishing launches the main loop,
 * which starts a one-minute timeout and then repeats rounds of waiting for a bite and opening a
 * short pull window. A session ends through EndFishing, called by the pull button or the timeout,
 * or through Break, called on cancel. A successful end adds one Fish item and fires the inventory
 * signal.
 */
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable;
using GALMEZA.Services.Analytics;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.UI;
using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.Fishing
{
    public class FishingSystem : SingletonMono<FishingSystem>
    {
        public static event Action<bool> OnFinishFishing;
        /// <summary>
        /// Starts with an analytics handler, so every start is reported even with no other
        /// subscriber.
        /// </summary>
        public static event Action OnStart = () => AnalyticsService.SendEvent("System", "Fishing", "Start");
        public static event Action OnFishingBreak;

        public FishingUIController UiController;
        [Inject] private InventorySignal _inventorySignal;

        [SerializeField]
        private RangedFloat _waitRange = new RangedFloat(10, 20);
        private float _fishingMaxTime = 60f;
        private RangedFloat _pullTime = new RangedFloat(0.75f, 2f);

        private IEnumerator _fishing;
        private IEnumerator _waitForFish;
        private IEnumerator _fishingEnd;
        private IEnumerator _pull;

        /// <summary>
        /// Break nulls _fishing, which ends both wait loops and the main loop.
        /// </summary>
        public bool IsActive => _fishing != null;

        public bool CanFishingStart()
        {
            return true;
        }

        public void StartFishing()
        {
            // A second call while a session runs is ignored.
            if (_fishing == null)
            {
                _fishing = Fishing();
                StartCoroutine(_fishing);
            }
        }

        private IEnumerator Fishing()
        {
            OnStart?.Invoke();
            if (_fishingEnd != null)
                StopCoroutine(_fishingEnd);
            _fishingEnd = WaitForFishingEnd();
            StartCoroutine(_fishingEnd);

            FishingPullUIController controller = UiController.SetActiveController<FishingPullUIController>();

            // Each round disables the pull button, waits a random 10–20 s with the default range,
            // and then opens a pull window.
            while (IsActive)
            {
                controller.SetInteractable(false);
                yield return WaitForFish();
                yield return Pull();
            }
        }

        private IEnumerator WaitForFish()
        {
            GameUIManager.Instance.SetActiveController<FishingUIController>().SetTitle("Wait for the bite.");
            float waitLeft = _waitRange.RandomValue;
            while (waitLeft > 0 && IsActive)
            {
                yield return null;
                waitLeft -= Time.deltaTime;
            }
        }

        private IEnumerator WaitForFishingEnd()
        {
            var controller = UiController.SetActiveController<FishingPullUIController>();
            UiController.SetTitle("Fishing will end automatically in a minute.");

            float timeLeft = _fishingMaxTime;
            while (timeLeft > 0 && IsActive)
            {
                yield return null;
                timeLeft -= Time.deltaTime;
            }

            // Reaching the limit ends the session as a success, so a fish is granted even without
            // a pull.
            EndFishing(true);
        }

        private IEnumerator Pull()
        {
            UiController = GameUIManager.Instance.SetActiveController<FishingUIController>();
            var controller = UiController.GetController<FishingPullUIController>();
            controller.SetInteractable(true);
            // The button stays interactable for 0.75–2 s; without a press it is disabled again and
            // the next wait begins.
            float pullRandom = _pullTime.RandomValue;
            while (pullRandom > 0)
            {
                yield return null;
                pullRandom -= Time.deltaTime;
            }

            controller.SetInteractable(false);
        }

        public void EndFishing(bool state)
        {
            // Coroutines stop and the UI returns to the game canvas before listeners hear the
            // result.
            Break();

            AnalyticsService.SendEvent("Game", "Fishing", state.ToString());

            OnFinishFishing?.Invoke(state);

            if (state == true)
            {
                // A success adds one Fish item to the item storage and fires the inventory signal
                // with its id and a count of 1.
                ItemRecord record = new ItemRecord(GameConveter.ToId("Fish"), "Fish", 1);
                AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Add(record);
                _inventorySignal?.Fire(EventConstants.Inventory.GET_ITEM, record.Id.ToString(), "1");
            }
        }

        public void Break()
        {
            // Also runs when no session is active, still switching the UI and raising
            // OnFishingBreak.
            GameUIManager.Instance.SetActiveController<GameCanvasUIController>();
            OnFishingBreak?.Invoke();
            if (_fishing != null)
            {
                StopCoroutine(_fishing);
                _fishing = null;
            }

            if (_fishingEnd != null)
            {
                StopCoroutine(_fishingEnd);
                _fishingEnd = null;
            }
        }
    }
}
