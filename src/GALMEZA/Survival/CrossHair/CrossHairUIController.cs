/*
 * Runs the on-screen crosshair. Its sprite follows the equipped weapon's attack type, its colour
 * follows a state chosen from a set of flags, and a target marker is placed on screen. AddState
 * sets or clears one flag bit, and UpdateState picks the highest set bit as the current state,
 * recolouring both images only when the state changes. Equip and player-start events refresh the
 * sprite while the component is enabled. attackRay casts from the crosshair image's screen
 * position through the main camera.
 */
using System;
using System.Linq;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Person.Attack;
using GALMEZA.Survival.Person.Equip;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace GALMEZA.Survival.CrossHair
{
    public class CrossHairUIController : SingletonMonoBehaviour<CrossHairUIController>
    {
        /// <summary>
        /// Inspector pairing of an attack type with its crosshair sprite; the first entry matching
        /// the weapon's type is used.
        /// </summary>
        [Serializable]
        public class PairSpriteAttackType
        {
            public Sprite sprite;
            public AttackType AttackType;
        }

        public Sprite DefaultCrossHair;
        public PairSpriteAttackType[] arrayAttackTypes;
        
        public enum CrossHairState
        {
            Empty,
            CanAim,
            CanAttack,
            Peace,
        }

        CrossHairState _currentState;
        /// <summary>
        /// Bit mask of active states, where bit n stands for CrossHairState value n.
        /// </summary>
        public int byteState = 0;

        [SerializeField] Color def;
        [SerializeField] Color canAttack;
        [SerializeField] Color peaceColor = Color.green + Color.gray;

        public CrossHairState CurrentState => _currentState;


        [SerializeField] private Image _image;
        [SerializeField] private Image _damageIndicator;

        /// <summary>
        /// The flag is 2 to the power of the state value, e.g. CanAttack (2) gives 4; adding ORs it
        /// in, removing masks it out, and the visible state is then recomputed.
        /// </summary>
        public void AddState(CrossHairState ch, bool isAdd = true)
        {
            var byteCh = (byte) (Mathf.Pow(2, (int) ch));

            if (isAdd)
            {
                byteState = byteState | byteCh;
            }
            else
            {
                byteState = byteState & ~byteCh;
            }

            UpdateState();
        }

        void UpdateState()
        {
            var newState = CrossHairState.Empty;

            // GetBytes on the int yields 32 bits, scanned from the top so the highest set flag
            // wins; e.g. CanAim and Peace both set (mask 10) gives Peace. With no bits set the
            // state stays Empty.
            var bArray = new System.Collections.BitArray(System.BitConverter.GetBytes(byteState));

            for (int i = bArray.Length - 1; i >= 0; i--)
            {
                if (bArray[i])
                {
                    newState = (CrossHairState) i;
                    break;
                }
            }

            if (newState != _currentState)
            {
                _currentState = newState;

                switch (_currentState)
                {
                    case CrossHairState.Empty:
                        _image.color = def;
                        _damageIndicator.color = Color.white;
                        break;

                    case CrossHairState.CanAttack:
                        _image.color = canAttack;
                        _damageIndicator.color = canAttack;
                        break;
                    
                    case CrossHairState.Peace:
                        _image.color = peaceColor;
                        _damageIndicator.color = peaceColor;
                        break;
                }
            }
        }

        #region [Additionals]
        
        [SerializeField] Transform root;

        /// <summary>
        /// Refreshes the sprite from the current weapon and recentres the marker each time the
        /// component is enabled.
        /// </summary>
        public void OnEnable()
        {
            PlayerStats.OnPlayerStart += UpdateIndicator;
            EquipController.OnRecordEquiped += HandleEquip;

            UpdateIndicator();
            Clear();
        }

        public void OnDisable()
        {
            EquipController.OnRecordEquiped -= HandleEquip;
            PlayerStats.OnPlayerStart -= UpdateIndicator;
        }

        private void UpdateIndicator()
        {
            // Without a PlayerAttack instance the sprite is left unchanged.
            if (!SingletonMonoBehaviour<PlayerAttack>.Instance)
                return;

            var weapon = SingletonMonoBehaviour<PlayerAttack>.Instance.EquipedWeapon;
            
            UpdateCrossHair(weapon);
        }

        public void HandleEquip(ItemRecord itemRecord, bool b, IEquipable balance)
        {
            // Only weapon equips matter; the marker is moved by projecting the world point (1,1,1)
            // before the sprite updates.
            if (!(balance is Weapon weapon))
                return;

            UpdateTarget(Vector3.one);
            UpdateCrossHair(weapon);
        }

        public void UpdateCrossHair(Weapon weapon)
        {
            if (weapon == null)
            {
                _image.sprite = DefaultCrossHair;
                return;
            }

            // Attack types with no entry fall back to DefaultCrossHair, as does having no weapon.
            var answer = arrayAttackTypes.FirstOrDefault(x => x.AttackType == weapon.AttackType);
            _image.sprite = answer == null ? DefaultCrossHair : answer.sprite;
        }

        private Ray _cachedAttackRay;

        public Ray attackRay
        {
            get
            {
                // With no main camera the last computed ray is returned; its origin is still zero
                // if no ray was ever computed, and that case is logged as an error.
                if (!Camera.main)
                {
                    if (_cachedAttackRay.origin == Vector3.zero)
                    {
                        Debug.LogError("[CrossHair] : Ray Not Found!");
                    }

                    return _cachedAttackRay;
                }

                _cachedAttackRay = Camera.main.ScreenPointToRay(_image.transform.position);

                return _cachedAttackRay;
            }
        }

        Vector3 clampedPos;
        /// <summary>
        /// Projects a world point to screen space and clamps it into the middle 60% of the screen,
        /// e.g. on a 1000-pixel-wide screen an x of 50 becomes 200 and an x of 900 becomes 800.
        /// </summary>
        public void UpdateTarget(Vector3 position)
        {
            root.position = Camera.main.WorldToScreenPoint(position);
            clampedPos.x = Mathf.Clamp(root.position.x, 0.2f * Screen.width, 0.8f * Screen.width);
            clampedPos.y = Mathf.Clamp(root.position.y, 0.2f * Screen.height, 0.8f * Screen.height);
            clampedPos.z = root.position.z;

            root.position = clampedPos;
        }

        public void Clear()
        {
            // Resets the marker to its parent's origin.
            root.localPosition = Vector3.zero;
        }
        #endregion
    }
}
