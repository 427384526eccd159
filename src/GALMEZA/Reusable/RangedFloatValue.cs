using System;
using UnityEngine;

namespace GALMEZA.Reusable
{
    /// <summary>
    /// A current value kept between a minimum and a maximum, such as health or hunger. Setting it
    /// clamps; OnBecomeMin fires when it drops onto the minimum.
    /// </summary>
    [Serializable]
    public class RangedFloatValue
    {
        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue;
        [SerializeField] private float _currentValue;

        public event Action OnBecomeMin;

        /// <summary>
        /// The start value is stored as given, so a placeholder such as -1 stays until the first set.
        /// </summary>
        public RangedFloatValue(float minValue, float maxValue, float currentValue)
        {
            _minValue = minValue;
            _maxValue = maxValue;
            _currentValue = currentValue;
        }

        public float MinValue
        {
            get { return _minValue; }
        }

        public float MaxValue
        {
            get { return _maxValue; }
        }

        public float CurrentValue
        {
            get { return _currentValue; }
            set
            {
                var wasAboveMin = _currentValue > _minValue;
                _currentValue = Mathf.Clamp(value, _minValue, _maxValue);
                if (wasAboveMin && _currentValue <= _minValue && OnBecomeMin != null)
                {
                    OnBecomeMin();
                }
            }
        }

        /// <summary>
        /// The current value as 0..1 of the range; setting 0.25 on 0..600 gives 150.
        /// </summary>
        public float Percents
        {
            get
            {
                if (_maxValue == _minValue)
                {
                    return 0f;
                }
                return (_currentValue - _minValue) / (_maxValue - _minValue);
            }
            set { CurrentValue = _minValue + (_maxValue - _minValue) * value; }
        }

        public void SetCurrentToMax()
        {
            CurrentValue = _maxValue;
        }

        /// <summary>
        /// Adds without clamping, so the value may pass the maximum; the owner wraps or clamps it.
        /// </summary>
        public void AddUnclamped(float value)
        {
            _currentValue += value;
        }
    }
}
