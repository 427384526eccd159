/*
 * Base game event with a name and an end time; by default SetActive does nothing and InCondition
 * reports false.
 */
using System;
using UnityEngine;

namespace GALMEZA.Survival.Events
{
    public class SimpleGameEvent : MonoBehaviour
    {
        public DateTime EndTime;
        public GameEvents EventName;

        public virtual void SetActive(bool state)
        {

        }

        public virtual bool InCondition()
        {
            return false;
        }

        public void EnterAction()
        {

        }

        public void ExitAction()
        {

        }
    }
}
