using System;
using Controllers.Other_Controllers;

namespace GALMEZA.Survival.Boating.GlobalMap
{
    /// <summary>
    /// The world-map camera: a CameraTarget whose height the map's scale slider sets.
    /// </summary>
    public class GlobalMapLook : CameraTarget
    {
        public static event Action<float> OnHeightChange;

        /// <summary>
        /// Sets the height as 0..1 of its range and reports that share.
        /// </summary>
        public void SetHieght(float value)
        {
            Hieght.Percents = value;
            OnHeightChange?.Invoke(Hieght.Percents);
        }
    }
}
