/*
 * Runs a tree with a 24-hour timer. Using it toggles a sound and, if no timer exists, starts one
 * stored in DataBasePrefs under XMAS_KEY plus the handler id. While the component is enabled, each
 * player update refreshes a world-space canvas. When the time has passed, the key is deleted, a
 * material overlay is lerped back to 0, and the attached DropBase is initialised and made
 * gatherable. A timer restored on Start lerps the overlay toward 10 and restores the canvas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Patterns;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable.Scriptable;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Services.Analytics;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Farm.UI;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.Tips;
using GALMEZA.Survival.UI;
using UnityEngine;

namespace GALMEZA.Survival.Interact
{
    public class XMassInteractable : InteractableBase
    {
        public AudioSource _source;
        public AudioEvent _AudioEvent;

        public Material MaterialLerp;
        public IEnumerator _lerpTo;
        public DropBase _dropBase;
        public GameObject worldTimeCanvas;
        public DateTime _growTime;
        /// <summary>
        /// Sets the ready time and also the fill denominator of 86400 seconds.
        /// </summary>
        public const float WAIT_HOURS = 24;
        public const string XMAS_KEY = "XMAS_TREE_TIME";
        [SerializeField] private SimpleWorldCanvas _canvas;
        [SerializeField] private InstanceSave _instanceSave;

        public override IconPath IconName => IconPath.XMass;

        public override bool IsActive => gameObject.activeInHierarchy;

        public override float InteractTime => 0.25f;

        public AudioSource Source
        {
            get
            {
                if (_source == null)
                {
                    _source = GetComponent<AudioSource>();
                }
                if (_source == null)
                {
                    _source = gameObject.AddComponent<AudioSource>();
                }
                return _source;
            }
        }

        public override void Use()
        {
            // A second use while the sound plays only stops it and returns, so it never starts a
            // timer.
            if (Source.isPlaying)
            {
                Source.Stop();
                return;
            }
            // A timer starts only when no key exists, but the sound plays either way.
            if (!IsGrowing)
            {
                InitializeProcess();

            }
            if (_AudioEvent != null)
            {
                _AudioEvent.Play(Source);
            }
        }

        public void Lerp(float value)
        {
            if (_lerpTo != null)
            {
                // Stopping the previous coroutine leaves a single lerp driving the material at a
                // time.
                StopCoroutine(_lerpTo);
            }
            _lerpTo = LerpTo(value);
            StartCoroutine(_lerpTo);
        }

        public IEnumerator LerpTo(float value)
        {
            Debug.Log("Lerp started: " + value);
            var start = MaterialLerp.GetVector("_OverlayDirection");
            while (Math.Abs(start.y - value) > 0.1f)
            {
                // Each frame closes the fraction deltaTime/60 of the gap, about 1.65% per second;
                // going from 10 to within 0.1 of 0 takes ln(100)·60 ≈ 276 s.
                start.y = Mathf.Lerp(start.y, value, Time.deltaTime / 60);
                MaterialLerp.SetVector("_OverlayDirection", start);
                yield return null;
            }
            Debug.Log("Lerp finished: " + value);
        }

        public DropBase DropBase
        {
            get
            {
                if (_dropBase == null)
                {
                    _dropBase = GetComponent<DropBase>();
                }
                if (_dropBase == null)
                {
                    _dropBase = gameObject.AddComponent<DropBase>();
                }
                return _dropBase;
            }
        }

        public void InitializeProcess()
        {
            Debug.Log("InitializeFarm");
            InitializePlant();
            SetTime();
        }

        public void OnEnable()
        {
            // Paired with OnDisable, so progress updates only while the object is enabled.
            PlayerStats.OnPlayerUpdate += UpdateProgress;
            gameObject.SetLayer(29);
        }

        public void Start()
        {
            // Start runs Initialize, which restores a saved timer.
            Initialize();
        }

        public override void Initialize()
        {
            base.Initialize();
            CheckSavedData();
        }

        public override void OnStateEnter()
        {
            // Deletes the key whenever the drop is not gatherable on entering this state.
            if (!DropBase.IsActive)
            {
                AnalyticsService.SendEvent("Farm", "Pickuped");
                Delete();
            }
        }

        public void OnDisable()
        {
            PlayerStats.OnPlayerUpdate -= UpdateProgress;
        }

        public void SetTime()
        {
            GrowTime = TimeManager.CurrentDateTime.AddHours(WAIT_HOURS);
        }

        public void CheckSavedData()
        {
            if (_instanceSave && IsGrowing)
            {
                Lerp(10);
                InitializePlant();
            }
        }

        public void InitializePlant()
        {
            if (_canvas == null)
            {
                var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(worldTimeCanvas, transform.position, Quaternion.identity);
                go.transform.SetParent(transform);
                _canvas = go.GetComponent<SimpleWorldCanvas>();
                _canvas.Init(Camera.main);
            }
            _canvas.gameObject.SetActive(true);

        }

        public void UpdateProgress()
        {
            // Returns when no key exists, so updates after Delete do nothing.
            if (!IsGrowing)
            {
                return;
            }
            var progress = GrowTime - TimeManager.CurrentDateTime;
            if (progress.TotalSeconds > 0)
            {
                var outValue = progress.ToString().Split('.')[0];
                _canvas.SetText(outValue);
                // With 6 h left, 21600/86400 = 0.25, so the fill is 0.75.
                _canvas.SetFill(1 - (float)(progress.TotalSeconds / (3600 * WAIT_HOURS)));
            }
            else if (IsGrowing)
            {
                // On the first expired update the drop is still inactive, so the overlay returns,
                // the key is removed and the drop is loaded. The drop is then enabled in the same
                // call.
                if (DropBase.IsActive == false)
                {
                    Lerp(0);
                    Delete();
                    DropBase.Initialize(string.Empty, true);
                }
                DropBase.IsActive = true;
            }
        }

        public DateTime GrowTime
        {
            get
            {
                if (_growTime == default(DateTime))
                {
                    // Cached after the first read, and reads through _instanceSave, which must
                    // already be set. Text written under another culture that does not parse reads
                    // as a time already passed.
                    _growTime = DataBasePrefs.GetKey<string>(XMAS_KEY + _instanceSave.HandlerId).ToDateTime();
                }
                return _growTime;
            }
            set
            {
                _growTime = value;
                // The getter reads the field, while this setter goes through the property, which
                // may add an InstanceSave.
                DataBasePrefs.WriteKey(XMAS_KEY + InstanceSave.HandlerId, value.ToString());
            }
        }

        /// <summary>
        /// True from InitializeProcess until Delete.
        /// </summary>
        public bool IsGrowing => DataBasePrefs.HasKey(XMAS_KEY + InstanceSave.HandlerId);

        private void Delete()
        {
            if (_canvas)
            {
                _canvas.gameObject.SetActive(false);
            }
            DataBasePrefs.DeleteKey(XMAS_KEY + InstanceSave.HandlerId);
        }

        public InstanceSave InstanceSave
        {
            get
            {
                if (!_instanceSave)
                {
                    _instanceSave = GetComponent<InstanceSave>();
                }
                if (!_instanceSave)
                {
                    _instanceSave = gameObject.AddComponent<InstanceSave>();
                }
                return _instanceSave;
            }
        }
    }
}
