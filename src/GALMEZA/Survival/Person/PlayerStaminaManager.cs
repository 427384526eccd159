/*
 * Keeps the player's stamina in a ranged value, lets actions spend it, and drives its drain and
 * refill once per frame from PlayerStats.Update. Spending resets a refill timer, so regeneration
 * waits _refillTime seconds after the last draw. Swimming drains stamina continuously instead.
 */
using System;
using UnityEngine;
using GALMEZA.Reusable;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Portable.Singletons;
using UnityEngine.UI;

namespace GALMEZA.Survival.Person
{   
    [Serializable]
    public class PlayerStaminaManager : MonoBehaviour
    {
        [SerializeField]
        private RangedFloatValue _stamina = new RangedFloatValue(0,100,100);
        public static event Action<float> OnStaminaPercentsChange;

        public float drowFactor = 1.5f;
        public float refillFactor = 10f;
        /// <summary>
        /// Starts at float.MinValue so refilling can begin on the first frame.
        /// </summary>
        float _refilTimer = float.MinValue;
        [SerializeField]
        float _refillTime = 1f;

        public static event Action OnStaminaDrowFailed;

        public bool TryStaminaDrow(float value)
        {
            if (_stamina.CurrentValue < value)
            {
                if (OnStaminaDrowFailed != null)
                    OnStaminaDrowFailed();
                return false;
            }

            DrowStamina(value);
            return true;
        }

        /// <summary>
        /// Spends without checking the balance; TryStaminaDrow is the checked path.
        /// </summary>
        public void DrowStamina(float value)
        {
            _refilTimer = Time.time;
            _stamina.CurrentValue -= value;
            if (OnStaminaPercentsChange != null)
            {
                OnStaminaPercentsChange(_stamina.Percents);

            }
          

        }


        public bool IsStaminaDrowing()
        {
            if (SingletonMonoBehaviour<PersonInput>.Instance.ForceState == PersonInput.PersonMoveState.Swim)
             return true;
            return false;
        }

        public bool CanDrow(Weapon weapon)
        {
            // The weapon is not consulted; any draw is allowed at 7 stamina or more.
            return _stamina.CurrentValue >= 7f;
        }

        public void UpdateStamina()
        {
            if (IsStaminaDrowing())
            {
                // Drains drowFactor per second; at 1.5, a full 100 lasts about 67 seconds of
                // swimming, and each frame's draw keeps resetting the refill timer.
                DrowStamina(drowFactor * Time.deltaTime);
            }
            else
            {
                // Refills at refillFactor per second once the pause has passed; at 10 per second
                // an empty bar refills in 10 seconds.
                if (_refilTimer + _refillTime < Time.time && _stamina.CurrentValue != _stamina.MaxValue)
                {
                    _stamina.CurrentValue += Time.deltaTime*refillFactor;
                    if (OnStaminaPercentsChange != null)
                    {
                        OnStaminaPercentsChange(_stamina.Percents);

                    }

                }

            }

        }
    }
}
