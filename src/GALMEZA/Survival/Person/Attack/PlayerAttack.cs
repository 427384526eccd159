/*
 * A singleton that ties input, equipment and the animator to the current AttackWeapon. Equip
 * events set EquipedWeapon and choose, from attacks, the component whose Type matches the weapon's
 * AttackType. Each player update pushes that weapon's pause and break conditions to the animator,
 * refreshes the crosshair target and, while AutoAttack is on, tries to attack. Attack checks the
 * animator state, the weapon's start condition and stamina before handing the weapon to the
 * AttackComboListener. GetHitted and GetHittedAll are the sphere-cast helpers that the weapons use
 * to find targets within AttackRange.
 */
using System;
using System.Linq;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.AI;
using GALMEZA.Survival.CrossHair;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Person.Equip;
using UnityEngine;

namespace GALMEZA.Survival.Person.Attack
{
    [RequireComponent(typeof(AudioSource))]
    public class PlayerAttack : SingletonMonoBehaviour<PlayerAttack>
    {
        [SerializeField] private Animator _animator;
        public PlayerStaminaManager StaminaManager;
        /// <summary>
        /// Resolves the animator lazily: the serialized one, else one on this object, else one on a
        /// child; it stays null if none exists.
        /// </summary>
        public Animator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }

                if (_animator == null)
                {
                    _animator = GetComponentInChildren<Animator>();
                }

                return _animator;
            }
        }

        public float BaseDamage;
        public Weapon EquipedWeapon;
        public ItemRecord EquipedWeaponDurability;

        private void OnEnable()
        {
            UserControl.OnClicked += OnClick;

            EquipController.OnRecordEquiped += HandleWeaponEquip;
            PlayerStats.OnPlayerUpdate += PlayerUpdate;
        }

        private void OnDisable()
        {
            UserControl.OnClicked -= OnClick;

            EquipController.OnRecordEquiped -= HandleWeaponEquip;
            PlayerStats.OnPlayerUpdate -= PlayerUpdate;
        }

        /// <summary>
        /// Equip events for items that are not weapons are ignored, and unequipping a weapon calls
        /// SetWeapon(null).
        /// </summary>
        private void HandleWeaponEquip(ItemRecord itemRecord, bool state, IEquipable balance)
        {
            var weapon = balance as Weapon;
            if (weapon == null)
            {
                return;
            }

            if (state)
            {
                SetWeapon(weapon);
            }
            else
            {
                SetWeapon(null);
            }
        }

        public void SetWeapon(Weapon weapon)
        {
            EquipedWeapon = weapon;
            // On null, only EquipedWeapon is cleared; GameAttackWeapon and EquipedWeaponDurability
            // keep their previous values.
            if (weapon == null)
            {
                return;
            }

            // The durability record is the equipped storage record whose Id matches the weapon's
            // Id.
            EquipedWeaponDurability = EquipController.Instance.equipStorage.FilteredRecord(x => x.Id == weapon.Id);
            if (EquipedWeapon == null)
            {
                return;
            }

            // Picks the first attack component whose Type equals the weapon's AttackType; if none
            // matches, GameAttackWeapon becomes null and CanAttackBegin returns false.
            GameAttackWeapon =
                attacks.FirstOrDefault(x => x.Type == EquipedWeapon.AttackType);
            if (GameAttackWeapon == null)
            {
                Debug.LogError("[PlayerAttack] There is no attack for type: " + EquipedWeapon.AttackType);
                return;
            }

            // Weapons reach the player, its damage values and its hit helpers through this back
            // reference, so it must be set before any attack starts.
            GameAttackWeapon.PlayerAttack = this;
        }

        public T GetHittedAll<T>(Ray ray, out RaycastHit hit, float raduis = .2f,
                                 QueryTriggerInteraction qi = QueryTriggerInteraction.Ignore) where T : MonoBehaviour
        {
            T hitted = null;
            hit = new RaycastHit();
            // Without a weapon there is no range to cast, so both helpers return null together
            // with a default hit.
            if (EquipedWeapon == null)
            {
                return null;
            }

            // Every sphere-cast hit up to AttackRange is checked. Hits on the player's own
            // hierarchy are skipped, and the last matching hit in the returned array wins, with
            // its RaycastHit copied to hit.
            var hited = Physics.SphereCastAll(ray, raduis, EquipedWeapon.AttackRange,
                                              Physics.AllLayers, qi);
            foreach (var rh in hited)
            {
                if (rh.transform.root == transform.root)
                {
                    continue;
                }

                var t = rh.collider.GetComponentInParent<T>() ?? rh.collider.GetComponent<T>();

                if (t == null)
                {
                    continue;
                }

                hit = rh;
                hitted = t;
            }

            return hitted;
        }

        public T GetHitted<T>(Ray ray, out RaycastHit hit, float raduis = .2f,
                              QueryTriggerInteraction qi = QueryTriggerInteraction.Ignore) where T : MonoBehaviour
        {
            T hitted = null;
            hit = new RaycastHit();
            if (EquipedWeapon == null)
            {
                return null;
            }

            // Only the first hit is considered: if it belongs to the player's own hierarchy or
            // carries no T, the result is null even when a valid target lies behind it.
            if (Physics.SphereCast(ray, raduis, out hit, EquipedWeapon.AttackRange,
                                   Physics.AllLayers, qi))
            {
                if (hit.transform.root == transform.root)
                {
                    return null;
                }

                var t = hit.collider.GetComponentInParent<T>()
                        ?? hit.collider.GetComponent<T>();

                if (t == null)
                {
                    return null;
                }

                hitted = t;
            }

            return hitted;
        }

        #region Update

        [SerializeField] private AttackWeapon[] attacks;
        public AttackWeapon GameAttackWeapon;

        private void PlayerUpdate()
        {
            if (GameAttackWeapon)
            {
                // Pause and break flags are set on every update, so weapons such as the bow can
                // hold or cancel the animation through their conditions.
                Animator.SetBool("IsAttackPaused", GameAttackWeapon.PauseCondition());
                Animator.SetBool("IsAttackBreak", GameAttackWeapon.BreakCondition());
            }

            TargetExist();
            // TargetExist runs first and turns AutoAttack off when no hittable target is aimed at,
            // so auto attack stops by itself.
            if (AutoAttack)
            {
                Attack();
            }
        }
        #endregion

        #region AutoAttack

        public static event Action<bool> OnAutoAttackChange;

        private static bool _autoAttack;

        public static bool AutoAttack
        {
            get => _autoAttack;
            set
            {
                // The event fires only on a real change; assigning the same value twice raises it
                // once.
                if (_autoAttack != value)
                {
                    _autoAttack = value;
                    if (OnAutoAttackChange != null)
                    {
                        OnAutoAttackChange(_autoAttack);
                    }
                }
            }
        }

        #endregion

        #region Attack

        public bool TargetExist()
        {
            if (!CrossHairUIController.Instance)
            {
                return false;
            }

            if (EquipedWeapon == null)
            {
                CrossHairUIController.Instance.AddState(CrossHairUIController.CrossHairState.CanAttack, false);
                return false;
            }

            RaycastHit rh;
            // With no main camera, the crosshair ray is not cast and the code treats the situation
            // as having no target.
            EnvironmentObject eo = Camera.main
                ? GetHittedAll<EnvironmentObject>(CrossHairUIController.Instance.attackRay, out rh) : null;
            if (eo && eo.DamageReciever.IsHitable)
            {
                var sai = eo as SmartAI;
                // A tamed creature shows the Peace state instead of CanAttack, so TargetExist
                // returns false for it; an untamed one puts the crosshair marker on its collider
                // centre.
                if (sai)
                {
                    CrossHairUIController.Instance.UpdateTarget(sai.DamageReciever.RigidCollider.bounds.center);
                    if (sai.SmartAiTame && sai.SmartAiTame.IsTamed)
                    {
                        CrossHairUIController.Instance.AddState(
                            CrossHairUIController.CrossHairState.Peace, true);
                    }
                    else
                    {
                        CrossHairUIController.Instance.AddState(
                            CrossHairUIController.CrossHairState.CanAttack, true);
                    }
                }
                else
                {
                    // Other hittable objects clear the previous target marker and the Peace state
                    // before CanAttack is set.
                    CrossHairUIController.Instance.Clear();
                    CrossHairUIController.Instance.AddState(CrossHairUIController.CrossHairState.Peace, false);
                    CrossHairUIController.Instance.AddState(
                        CrossHairUIController.CrossHairState.CanAttack, true);
                }
            }
            else
            {
                AutoAttack = false;
                CrossHairUIController.Instance.Clear();
                CrossHairUIController.Instance.AddState(CrossHairUIController.CrossHairState.CanAttack, false);
                CrossHairUIController.Instance.AddState(CrossHairUIController.CrossHairState.Peace, false);
            }

            // The result is whatever CurrentState the crosshair reports after these updates.
            return CrossHairUIController.Instance.CurrentState == CrossHairUIController.CrossHairState.CanAttack;
        }

        public void OnClick(Vector3 pos)
        {
            // A click on something interactable is left to interaction unless an attackable target
            // is aimed at; TargetExist also refreshes the crosshair here.
            if (ScreenUseController.Instance.CanInteract(pos) != null && !TargetExist())
            {
                Debug.Log("[PlayerAttack] Can interact");
                return;
            }

            Attack();
        }

        public static event Action<Weapon> OnAttack;

        [ContextMenu("Attack")]
        public void Attack()
        {
            if (CanAttackBegin())
            {
                var ray = CrossHairUIController.HasInstance
                              ? CrossHairUIController.Instance.attackRay
                              : PersonInput.Instance._controller._firstPersonCamera.GetRay();
                // The weapon's own check comes before stamina, so a refused start, such as a bow
                // without arrows, costs no stamina.
                if (!GameAttackWeapon.CanStart(Animator))
                {
                    return;
                }

                // Seven stamina is drawn for each attack; without a stamina manager the draw is
                // skipped and the attack proceeds.
                if (StaminaManager && !StaminaManager.TryStaminaDrow(7))
                {
                    return;
                }

                if (OnAttack != null)
                {
                    OnAttack(EquipedWeapon);
                }

                // The listener must receive the weapon before InitializeAttack starts the
                // sequence.
                AnimatorListener.SetWeapon(GameAttackWeapon);
                AnimatorListener.InitializeAttack();
            }
        }

        public bool CanAttackBegin()
        {
            // An attack needs a weapon with a matching attack component, an active object and an
            // animator.
            if (EquipedWeapon == null || GameAttackWeapon == null)
            {
                return false;
            }
            if (!gameObject.activeInHierarchy)
            {
                return false;
            }

            if (!Animator)
            {
                return false;
            }

            // An attack may start only while the attack layer is in its "Default" state, which
            // blocks a new attack during an ongoing one.
            if (!Animator.GetCurrentAnimatorStateInfo(Constants.AnimatorLayers.ATTACK_LAYER).IsName("Default"))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Listener

        public AttackComboListener AnimatorListener
        {
            get
            {
                // Fetches the listener on this object and adds one when it is absent, so the
                // result is never null.
                if (_animatorListener == null)
                {
                    _animatorListener = gameObject.GetComponent<AttackComboListener>();
                }

                if (_animatorListener == null)
                {
                    _animatorListener = gameObject.AddComponent<AttackComboListener>();
                }

                return _animatorListener;
            }
        }

        public AttackComboListener _animatorListener;

        #endregion

        [ContextMenu("Initialize")]
        void Initialize()
        {
            // Editor helper that fills attacks with every AttackWeapon on this same object;
            // components on children are not included.
            attacks = GetComponents<AttackWeapon>();
            _animator = GetComponent<Animator>();
        }
    }
}
