/*
 * Counts frames over a fixed real-time period and turns the count into a frames-per-second value.
 * Subscribers are notified only when that value changes. Update must be called once per frame for
 * the figure to mean anything.
 */
using System;
using UnityEngine;

namespace GALMEZA.Reusable
{
    [Serializable]
    public class FramesCounter
    {
        private int m_FpsAccumulator = 0;
        private int m_CurrentFps = 0;
        /// <summary>
        /// Starting at float.MinValue makes the first Update close a period at once, so the first
        /// value reported comes from a single frame.
        /// </summary>
        private float m_FpsNextPeriod = float.MinValue;
        private float _fpsMeasurePeriod = float.MaxValue;

        public FramesCounter(float fpsMeasurePeriod)
        {
            this._fpsMeasurePeriod = fpsMeasurePeriod;
        }

        public float FpsMeasurePeriod { get { return this._fpsMeasurePeriod; } }

        public int CurrentFps
        {
            get{ return m_CurrentFps;}
            private set
            {
                // Repeated equal readings do not fire OnChange.
                if (m_CurrentFps != value)
                {
                    m_CurrentFps = value;
                    if (this.OnChange != null) OnChange(value);
                }
            }
        }

        public event Action<int> OnChange;
        public void Update()
        {
            // Measure average frames per second
            m_FpsAccumulator++;
            // Uses realtimeSinceStartup, so the measurement ignores Time.timeScale.
            if (Time.realtimeSinceStartup > m_FpsNextPeriod + _fpsMeasurePeriod)
            {
                // Divides by the nominal period, not the elapsed time: 30 frames over a 0.5 s
                // period gives 60. A late frame stretches the window without changing the divisor.
                CurrentFps = (int)(m_FpsAccumulator / _fpsMeasurePeriod);
                m_FpsAccumulator = 0;
                m_FpsNextPeriod = Time.realtimeSinceStartup;
            }
        }

    }

}
