/*
 * An automatic singleton that owns every FramesCounter and ticks each of them once per frame.
 * Callers share counters by measurement period instead of creating their own.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GALMEZA.Portable.Singletons;

namespace GALMEZA.Reusable
{
    
    public class FramesCounterManager : AutoSingletonMonoBehaviour<FramesCounterManager>
    {
        /// <summary>
        /// 0.3 s gives a quick reading and 3 s a smoothed one.
        /// </summary>
        private List<FramesCounter> _counters = new List<FramesCounter>{new FramesCounter(0.3f), new FramesCounter(3f)};

        public FramesCounter GetCouner(float rate)
        {
            // Periods within 0.1 s count as the same, so asking for 0.35 returns the 0.3 counter.
            // A new period is created once and then kept.
            var result = _counters.FirstOrDefault(x => Math.Abs(x.FpsMeasurePeriod - rate) < 0.1f);
            if (result == null)
            {
                result = new FramesCounter(rate);
                _counters.Add(result);
            }
            return result;
        }

        void Init()
        {
            _counters = new List<FramesCounter>{new FramesCounter(0.3f), new FramesCounter(3f)};
        }

        void Update()
        {
            // Init recreates only the two defaults, so counters added through GetCouner before the
            // list became null are gone.
            if (this._counters == null) Init();

            for(int current = 0;current < this._counters.Count;current++)
            {
                this._counters[current].Update();
            }
        }

    }

}
