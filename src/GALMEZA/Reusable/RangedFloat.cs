using System;
using GALMEZA.Patterns;
using UnityEngine;

namespace GALMEZA.Reusable
{
    /// <summary>
    /// A min..max pair set in the inspector; gives random values and relative positions inside the
    /// range.
    /// </summary>
    [Serializable]
    public class RangedFloat
    {
        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue;

        public RangedFloat(float minValue, float maxValue)
        {
            _minValue = minValue;
            _maxValue = maxValue;
        }

        public float MinValue
        {
            get { return _minValue; }
        }

        public float MaxValue
        {
            get { return _maxValue; }
        }

        public float RandomValue
        {
            get { return UnityEngine.Random.Range(_minValue, _maxValue); }
        }

        /// <summary>
        /// Where value lies in the range, clamped to 0..1: with 10..20, 15 gives 0.5 and 25 gives 1.
        /// </summary>
        public float Percents(float value)
        {
            return Base.Percents(value, _minValue, _maxValue);
        }
    }
}
