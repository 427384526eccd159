using System;
using UnityEngine;

namespace GALMEZA.Survival.Interact.Farm
{
    /// <summary>
    /// Per-instance farm state. IsGrowing is always true for every instance.
    /// </summary>
    public class FarmSaveData
    {
        /// <summary>
        /// GameObject instatnace HandlerId
        /// </summary>
        public int InstanceId;
        /// <summary>
        /// TimeSpan to grow fruit
        /// </summary>
        public DateTime GrowTime;
        /// <summary>
        /// Seed ID for possible recconect
        /// </summary>
        public int SeedId;
        /// <summary>
        /// The FruitFarm is still growing 
        /// </summary>
        public bool IsGrowing => true;

    }
}
