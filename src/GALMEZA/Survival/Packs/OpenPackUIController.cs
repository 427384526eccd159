/*
 * Shows a pack's possible items as a strip of pooled slots and runs a reel that stops on a
 * weighted-random pick. Initialize rebuilds the strip from the pack's pairs, and each slot keeps
 * its pair as click data. StartOpen runs the Slide coroutine: PickRandom chooses the result first,
 * then the strip scrolls fast for a set number of wraps and slows until a slot holding that same
 * pair reaches targetDot. Finish then takes one pack from ActiveRecord and sends the item to the
 * inbox. A non-null _slide marks a spin in progress; SetActive and StartOpen do nothing while it
 * is set, and IsActive reports it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Reusable;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Tips;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Packs
{
    public class OpenPackUIController : UIController
    {
        /// <summary>
        /// Slots in spawn order; FindLocalPosition scans this list from index 2.
        /// </summary>
        public List<SimpleUISlot> _uiSlots = new List<SimpleUISlot>();
        public Text name;
        public Image icon;
        public ScrollRect ScrollRect;
        public RectTransform root;
        public Transform targetDot;
        public GameObject simpleUiSlot;
        public GameObject panel;

        /// <summary>
        /// Pack now shown; its pair objects are also stored as slot data, so the picked pair can be
        /// matched to a slot by reference.
        /// </summary>
        public Pack ActiveBalances;

        /// <summary>
        /// Local units past the strip's half width at which root wraps back.
        /// </summary>
        private float slotOffset = 280;
        public Animation anim;
        public Text text;
        public GameObject takeButton;
        /// <summary>
        /// Inventory record of the pack being opened; StartOpen needs its Count above zero, and
        /// Finish discards one from it.
        /// </summary>
        public ItemRecord ActiveRecord;

        /// <summary>
        /// Number of wraps in the fast phase of Slide.
        /// </summary>
        private int _slideTimes = 5;

        /// <summary>
        /// Screen widths per second in the fast phase and the step cap in the slow phase; AddSpeed
        /// raises it to 15 and Finish restores MinValue.
        /// </summary>
        private RangedFloatValue _slideSpeed = new RangedFloatValue(5, 25, 5);

        private IEnumerator _slide;

        public Text CountText;

        #region Implementation of IInitializable

        /// <summary>
        /// Ignored while a spin runs, so a parent hiding this panel can't cut a spin short.
        /// </summary>
        public override void SetActive(bool state)
        {
            if (_slide != null) return;

            panel.SetActive(state);
            ScrollRect.enabled = state;
            anim.enabled = state;
            text.enabled = state;
        }

        public void Initialize(Pack pack)
        {
            SetActive(true);
            takeButton.SetActive(false);

            // Panel shows only when a pack was given.
            panel.SetActive(pack != null);

            if (pack == null)
            {
                Debug.Log("Pack not found;");
                return;
            }

            Debug.Log(pack.JsonString);

            name.text = Patterns.Base.InsertSymbol(pack.Name, ' ');
            icon.sprite = GameConveter.ToSprite(pack.Id);

            // Pooled slots from the previous pack go back to the pool before rebuilding, so slots
            // don't pile up across calls.
            AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(root);
            _uiSlots.Clear();
            ActiveBalances = pack;

            // Each pass adds the pack's items twice, repeating until at least 10 slots exist; a
            // pack with 3 items gives 12 slots. An empty pairs list adds no slot.
            while (_uiSlots.Count < 10 && ActiveBalances.pairs.pairs.Length > 0)
            {
                foreach (var pair in ActiveBalances.pairs.pairs)
                {
                    var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(simpleUiSlot, root, Vector3.one);
                    var slot = go.GetComponent<SimpleUISlot>();
                    _uiSlots.Add(slot);

                    slot.Clear();
                    var name = GameConveter.ToName(pair.itemId);
                    Debug.Log(name + pair.itemId);
                    slot.Init(string.Empty, GameConveter.ToSprite(name), Color.white);
                    // The stored pair is what FindLocalPosition later matches on.
                    slot.SetCallback(null, pair);
                }

                foreach (var pair in ActiveBalances.pairs.pairs)
                {
                    var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(simpleUiSlot, root, Vector3.one);
                    var slot = go.GetComponent<SimpleUISlot>();
                    _uiSlots.Add(slot);

                    slot.Clear();
                    var name = GameConveter.ToName(pair.itemId);
                    slot.Init(string.Empty, GameConveter.ToSprite(name), Color.white);
                    slot.SetCallback(null, pair);
                }
            }
        }

        public void StartOpen()
        {
            // No spin without packs left; a second call during a spin is ignored.
            if (ActiveRecord.Count <= 0) return;

            if (_slide == null)
            {
                _slide = Slide();
                StartCoroutine(_slide);
            }
        }

        public void AddSpeed()
        {
            _slideSpeed.CurrentValue = 15;
        }


        public bool IsActive()
        {
            return _slide != null;
        }

        #endregion

        private IEnumerator Slide()
        {
            SetActive(false);

            // The result is fixed before any movement; the reel only animates toward it.
            var rnd = PickRandom();

            var counter = 0;

            while (counter < _slideTimes)
            {
                // Scaled by screen width, so speed 5 on a 1080-wide screen moves 5400 units per
                // second.
                root.position -= Vector3.right * _slideSpeed.CurrentValue * Screen.width * Time.deltaTime;

                // With a root width of 2000, local x below -1280 snaps root back to -280 and
                // counts one wrap.
                if (root.localPosition.x < -(root.rect.width / 2) - slotOffset)
                {
                    root.localPosition = Vector3.zero - Vector3.right * slotOffset;
                    counter++;
                }

                yield return null;
            }
            // The first matching slot right of root's current x, so the reel keeps moving left to
            // reach it.
            var stopSlot = FindLocalPosition(rnd, root.position.x);
            while (Math.Abs(stopSlot.position.x - targetDot.position.x) > 25)
            {
                // The step is the distance over 25, capped at the speed: 500 units off moves 20
                // per frame, 100 off moves 4, and the loop ends within 25.
                root.position -= Vector3.right * Mathf.Clamp(Math.Abs(stopSlot.position.x - targetDot.position.x) / 25, 0, _slideSpeed.CurrentValue);

                if (root.localPosition.x < -(root.rect.width / 2) - slotOffset)
                {
                    root.localPosition = Vector3.zero;
                    Debug.Log(root.localPosition);
                    counter++;
                }

                yield return null;
            }
            Finish(rnd);

            // Cleared only after Finish, so the panel stays locked until the reward is given.
            _slide = null;

            yield return null;
        }

        public void Finish(PairIntFloatArray.PairIntFloat rnd)
        {
            name.text = Patterns.Base.InsertSymbol(GameConveter.ToName(rnd.itemId), ' ');
            
            // One pack is used per spin, and the count label follows.
            ItemStorageManager.Discard(ActiveRecord, 1);
            SetCount(ActiveRecord.Count);
            
            AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip("Items were sent to your inbox.", 3f, 0);
            
            var itemRecord = new ItemRecord(rnd.itemId, GameConveter.ToName(rnd.itemId), 1, null, null, 0);
            AutoSingletonMonoBehaviour<InboxStorageManager>.Instance.Add(itemRecord);
            
            _slideSpeed.CurrentValue = _slideSpeed.MinValue;

            takeButton.SetActive(true);
        }

        public void SetCount(int count)
        {
            if (CountText)
            {
                CountText.text = "x" + count;
            }
        }

        [ContextMenu("DebugPosition")]
        public void DebugPosition()
        {
            Debug.Log(root.position);
        }

        /// <summary>
        /// Starts at index 2, skipping the first two slots; the object casts force a reference
        /// match, so only that exact pair instance counts; returns null when no match lies right of
        /// minX.
        /// </summary>
        public Transform FindLocalPosition(PairIntFloatArray.PairIntFloat pair, float minX)
        {
            for (var i = 2; i < _uiSlots.Count; i++)
            {
                var slol = _uiSlots[i];
                var data = slol.OnClickData as PairIntFloatArray.PairIntFloat;

                if ((object) data == (object) pair)
                {
                    Debug.Log("Data found" + slol.transform.position.x + " " + minX + "  " + data.itemId);
                    if (slol.transform.position.x > minX)
                    {
                        return slol.transform;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Chances 1 and 3 give a sum of 4 and shares 0.25 and 0.75; a roll of 0.6 passes 0.25,
        /// reaches 1.0 and returns the second pair.
        /// </summary>
        public PairIntFloatArray.PairIntFloat PickRandom()
        {
            if (ActiveBalances == null) return null;

            var globalSum = ActiveBalances.pairs.pairs.Sum(x => x.chance);
            var one = 1 / globalSum;
            var currentRnd = UnityEngine.Random.value;
            var currentSum = 0f;

            foreach (var pair in ActiveBalances.pairs.pairs)
            {
                currentSum += pair.chance * one;
                if (currentSum >= currentRnd)
                {
                    return pair;
                }
            }

            // Reached when the list is empty (null) or float rounding leaves the last running sum
            // below the roll (the last item, whose share the roll fell in).
            return ActiveBalances.pairs.pairs.LastOrDefault();
        }
    }
}
