/*
 * Serializable holder for three experience figures that Unity stores through the private fields.
 * The properties pass values straight through, with no checks or clamping.
 */
using System;
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups {
    [Serializable]
    public class ExperienceBonusData
    {
        [SerializeField]
        private float _lastExperience;

        [SerializeField]
        private float _totalExperience;

        [SerializeField]
        private float _experiencePercents;

        /// <summary>
        /// The setter is private, so code outside this class can only read the value; it is set
        /// through the serialized field.
        /// </summary>
        public float TotalExperience
        {
            get
            {
                return _totalExperience;
            }
            private set
            {
                _totalExperience = value;
            }
        }

        public float ExperiencePercents
        {
            get
            {
                return _experiencePercents;
            }
            set
            {
                _experiencePercents = value;
            }
        }

        public float LastExperience
        {
            get
            {
                return _lastExperience;
            }
            set
            {
                _lastExperience = value;
            }
        }
    }
}
