using System.Collections.Generic;
using GALMEZA.Survival.DataBase.GameClasses;
using UnityEngine;

namespace GALMEZA.Survival.Person.Equip
{
    /// <summary>
    /// Keeps only the IK pair of the equipped weapon's attack type running: its aim IK while the
    /// player's look IK is on, its hand IKs while hands IK is on.
    /// </summary>
    public class HandsIKManager : MonoBehaviour
    {
        [SerializeField] private List<PairAimIkAttackType> _pairs = new List<PairAimIkAttackType>();

        private PersonController _controller;
        private PairAimIkAttackType _activePair;

        private void Awake()
        {
            _controller = GetComponentInParent<PersonController>();
        }

        public void SetActivePair(Weapon weapon)
        {
            _activePair = _pairs.Find(x => x.Type == weapon.AttackType);
            Debug.Log("[HandsIKManager] Active pair " + weapon.AttackType + (_activePair == null ? " not found" : string.Empty));
        }

        private void LateUpdate()
        {
            var doLook = !_controller || _controller.DoLookIk;
            var doHands = !_controller || _controller.DoHandsIk;

            foreach (var pair in _pairs)
            {
                var active = pair == _activePair;
                SetEnabled(pair.Ik, active && doLook);
                SetEnabled(pair._leftHand, active && doHands);
                SetEnabled(pair._rightHand, active && doHands);
            }
        }

        private static void SetEnabled(Behaviour ik, bool state)
        {
            // A pair may leave a hand without IK.
            if (ik)
            {
                ik.enabled = state;
            }
        }
    }
}
