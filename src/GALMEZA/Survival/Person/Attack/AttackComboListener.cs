using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.CrossHair;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Person.AnimatorEvents;
using UnityEngine;
using static UserControl;

namespace GALMEZA.Survival.Person.Attack
{
    [RequireComponent(typeof(PlayerAttack))]
    public class AttackComboListener : MonoBehaviour
    {
        public PlayerAttack _playerAttack;

        public PlayerStaminaManager _staminaManager;

        private AttackWeapon _currentWeapon;

        public int Combo = 0;

        private void Reset()
        {
            _playerAttack = GetComponent<PlayerAttack>();
            _staminaManager = GetComponent<PlayerStaminaManager>();
        }

        private void OnEnable()
        {
            AttackAnimatorEvents.OnDefaultStateEnter += Revert;
        }

        private void OnDisable()
        {
            AttackAnimatorEvents.OnDefaultStateEnter -= Revert;
        }


        //Присвоено в визуально ивентах анимации. Вызывается когда новая анимация атаки не началась после старой (нажали раза 2)
        public void Revert()
        {
            if(_playerAttack)
                _playerAttack.Animator.SetBool("IsAttack", false);
        }

        public void SetWeapon(AttackWeapon attackWeapon)
        {
            _currentWeapon = attackWeapon;
        }

        public void InitializeAttack()
        {
            // The combo count resets at each fresh attack so a new chain starts from the first
            // swing.
            _playerAttack.Animator.SetBool("IsAttack", true);
            _playerAttack.Animator.SetInteger("Combo", 0);
            Combo = 0;
        }

        public void OnAttackBegin()
        {
            if (!_currentWeapon)
                return;

            _currentWeapon.OnBegin();
        }

        public void OnAttackPeak()
        {
            if (!_currentWeapon)
                return;

            // Hits are skipped while the attack layer is blending, so a peak event during a
            // transition deals no damage.
            if (_playerAttack.Animator.IsInTransition(Constants.AnimatorLayers.ATTACK_LAYER))
            {
                Debug.Log("[AttackCombo]  IsInTransition");
                return;
            }

            Debug.Log("[AttackCombo] OnAttackPeak");

            _currentWeapon.OnPeak(CrossHairUIController.Instance.attackRay);
        }

        /// <summary>
        /// Маркер окончания атаки. Прервать всё и сбросить к пустым анимация, анимация "уже атаковал" и параметр комбо
        /// </summary>
        public void OnAttackEnd()
        {
            // Without a weapon the IsAttack flag is not reset here; Revert covers that case.
            if (!_currentWeapon)
                return;

            _currentWeapon.OnEnd();

            _playerAttack.Animator.SetBool("IsAttack", false);
            _playerAttack.Animator.SetInteger("Combo", 0);

            Combo = 0;
        }   

        /// <summary>
        /// Подпись на события атаки. Срабатывает после анмации атаки
        /// </summary>
        public void OnComboStart()
        {
            UserControl.OnClicked += AttackComboListen;
        }
        /// <summary>
        /// Отписка с событий атаки. Срабатывает перед концом анимации атаки
        /// </summary>
        public void OnComboEnd()
        {
            UserControl.OnClicked -= AttackComboListen;
        }

        /// <summary>
        /// Когда начала уже после атаки анимация атаки, назначить состояние атаки комбо.
        /// После этого отписаться, чтоб не было ложных повторных атак после комбо
        /// </summary>
        public void AttackComboListen(Vector3 mousePosition)
        {
            // Unsubscribes first so one click advances the combo by only one step, even if stamina
            // runs out.
            UserControl.OnClicked -= AttackComboListen;

            // Each extra combo step costs 7 stamina; with no stamina manager the combo never
            // advances.
            if (_staminaManager && _staminaManager.TryStaminaDrow(7))
            {
                Combo++;
                _playerAttack.Animator.SetInteger("Combo", Combo);
            }
        }
    }


}
