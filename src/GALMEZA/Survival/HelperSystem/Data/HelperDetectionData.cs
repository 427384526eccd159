/*
 * Finds the component T on a collider or on one of its parents and caches the result by collider
 * instance ID. Colliders without T are recorded as ignored, so later calls return null without
 * searching again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GALMEZA.Survival.HelperSystem.Data
{
    public class HelperDetectionData<T> where T : Component
    {
        /// <summary>
        /// Collider IDs that had no T. They are never retried, so a T added to that object later is
        /// not found.
        /// </summary>
        List<int> _ignored;
        Dictionary<int, T> _cachedResources;
        
        /// <summary>
        /// This field is reused across calls as the TryGetValue output and holds whatever the last
        /// call assigned.
        /// </summary>
        T _tempRes;

        public HelperDetectionData()
        {
            _ignored = new List<int>();
            _cachedResources = new Dictionary<int, T>();
        }
        
        public T GetResource(Collider col)
        {
            if(_ignored.Contains(col.GetInstanceID())) return null;
            
            if(!_cachedResources.TryGetValue(col.GetInstanceID(), out _tempRes))
            {
                // With UnityEngine.Object, ?? checks only a true null, not Unity's
                // destroyed-object null, so the parent search is chosen with an explicit == null
                // test.
                _tempRes = col.GetComponent<T>();
                // GetComponentInParent checks the object itself first, then its parents.
                if(_tempRes == null) _tempRes = col.GetComponentInParent<T>();
                if(_tempRes == null) { _ignored.Add(col.GetInstanceID()); return null; }
				
                _cachedResources.Add(col.GetInstanceID(), _tempRes);
            }
            
            return _tempRes;
        }
    }
}
