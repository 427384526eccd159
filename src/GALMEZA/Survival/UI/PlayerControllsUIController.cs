/*
 * On-screen controls HUD. Run, crouch and jump input leave through static events; weapon icon and
 * durability follow EquipController events; the build panel and the normal controls swap on
 * BuildController placing data. Equip subscriptions last from Awake to OnDestroy, so durability
 * stays current while the HUD is hidden; the others last only while enabled. Update polls jump
 * each frame and shows the use and attack buttons.
 */
using System;
using CnControls;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Build;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Person.Attack;
using GALMEZA.Survival.Person.Equip;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.UI
{
    public class PlayerControllsUIController : GALMEZA.Portable.UI.UIController
    {
        /// <summary>
        /// Raised with the run toggle state.
        /// </summary>
        public static event Action<bool> OnSetRun;

        public static event Action<bool> OnSetCrouch;

        /// <summary>
        /// Raised every frame from Update with whether Jump was pressed that frame.
        /// </summary>
        public static event Action<bool> OnJump;

        public GameObject AttackPanel;
        public Image Durability;
        public Image WeaponIcon;

        public GameObject UseButton;

        public Image UseProgress;

        public GameObject BuildPanel;
        public GameObject ControllsPanel;

        public GameObject TouchPad;
        public GameObject AttackButton;

        public Toggle AutoAttackToggle;

        public SimpleJoystick Joystick;

        /// <summary>
        /// ControllsPanel is not touched here; OnBuild switches it.
        /// </summary>
        public void SetActivePanels(bool state)
        {
            AttackPanel.SetActive(state);
            UseButton.SetActive(state);

            BuildPanel.SetActive(state);
            TouchPad.SetActive(state);
            Joystick.gameObject.SetActive(state);
        }

        #region EventsSubscription
        private void Awake()
        {
            EquipController.OnRecordEquiped += UpdateWeaponDurability;
            EquipController.OnEquipUpdated += UpdateWeaponDurability;
        }

        private void OnDestroy()
        {
            EquipController.OnRecordEquiped -= UpdateWeaponDurability;
            EquipController.OnEquipUpdated -= UpdateWeaponDurability;
        }

        /// <summary>
        /// Equipping refreshes the icon and bar; unequipping clears them only when the item was a
        /// Weapon.
        /// </summary>
        private void UpdateWeaponDurability(ItemRecord rec, bool state, IEquipable balance)
        {
            if (state)
            {
                UpdateWeaponDurability(rec, balance);
            }
            else
            {
                if (balance is Weapon)
                {
                    ClearWeapon();
                }
            }
        }
        #endregion

        protected override void OnEnable()
        {
            // Events missed while disabled are made up by reading the current placing data and
            // auto-attack flag before subscribing.
            if (SingletonMono<BuildController>.Instance)
            {
                OnBuild(SingletonMono<BuildController>.Instance.PlacingData);
            }

            AutoAttackToggle.isOn = PlayerAttack.AutoAttack;
            PlayerAttack.OnAutoAttackChange += UpdateAutoAttack;
            BuildController.OnPlacingData += OnBuild;
            ScreenUseController.OnUseProgress += UpdateUseProgress;
        }

        protected override void OnDisable()
        {
            PlayerAttack.OnAutoAttackChange -= UpdateAutoAttack;
            BuildController.OnPlacingData -= OnBuild;
            ScreenUseController.OnUseProgress -= UpdateUseProgress;
        }

        /// <summary>
        /// Runs only once a PlayerAttack instance exists.
        /// </summary>
        public void Update()
        {
            OnJump?.Invoke(CnInputManager.GetButtonDown("Jump"));

            if (SingletonMonoBehaviour<PlayerAttack>.Instance)
            {
                // Use shows when an interactable is in range; attack needs an equipped weapon with
                // Id above zero.
                UseButton.SetActive(SingletonMonoBehaviour<InteractionTrigger>.Instance.Closest != null);
                var isActive = SingletonMonoBehaviour<PlayerAttack>.Instance.EquipedWeapon != null &&
                               SingletonMonoBehaviour<PlayerAttack>.Instance.EquipedWeapon.Id > 0;
                AttackButton.SetActive(isActive);
            }
        }

        public void ClearWeapon()
        {
            WeaponIcon.sprite = null;
            WeaponIcon.color = Color.clear;
            WeaponIcon.enabled = false;
            Durability.fillAmount = 0;
        }

        public void UpdateWeaponDurability(ItemRecord record, IEquipable weapon)
        {
            // Non-weapon equipment leaves the HUD unchanged.
            if (!(weapon is Weapon)) return;

            if (record == null)
            {
                Debug.LogWarning("[Record Not Found]");
                return;
            }

            // The icon is set only while empty; ClearWeapon empties it.
            if (WeaponIcon.sprite == null)
            {
                WeaponIcon.sprite = GameConveter.ToSprite(record.Name);
                WeaponIcon.color = Color.white;
                WeaponIcon.enabled = true;
            }

            // Current durability over the balance's maximum: 30 of 120 fills 0.25.
            Durability.fillAmount = (float) record.Durability / weapon.Durability;
        }

        public void UpdateUseProgress(float value)
        {
            // Zero progress hides the image.
            UseProgress.enabled = value != 0;
            UseProgress.fillAmount = value;
        }

        public void OnBuild(PlacingData buildObject)
        {
            // Placing data shows the build panel; null shows the normal controls.
            ControllsPanel.SetActive(buildObject == null);
            BuildPanel.SetActive(buildObject != null);
        }

        public void Cansel()
        {
            SingletonMono<BuildController>.Instance.Cancel();
        }

        public void Accept()
        {
            SingletonMono<BuildController>.Instance.AcceptPlaceItem(SingletonMono<BuildController>.Instance
                .PlacingData);
        }

        public void Rotate()
        {
            SingletonMono<BuildController>.Instance.Rotate();
        }

        public void SetRun(Toggle toggle)
        {
            OnSetRun?.Invoke(toggle.isOn);
        }

        public void SetCrouch(Toggle toggle)
        {
            OnSetCrouch?.Invoke(toggle.isOn);
        }

        public void SetAutoAttack(Toggle toggle)
        {
            // The static flag is set first, and an attack starts at once if the player exists.
            PlayerAttack.AutoAttack = toggle.isOn;
            
            if (SingletonMonoBehaviour<PlayerAttack>.Instance)
            {
                SingletonMonoBehaviour<PlayerAttack>.Instance.Attack();
            }
        }

        /// <summary>
        /// Keeps the toggle in step with auto-attack changes made outside this HUD.
        /// </summary>
        public void UpdateAutoAttack(bool state)
        {
            AutoAttackToggle.isOn = state;
        }

        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
