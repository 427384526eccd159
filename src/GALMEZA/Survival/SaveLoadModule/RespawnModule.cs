/*
 * Persists a respawn deadline per object under the key Scene plus handler id; for example,
 * "Forest" and 1234 give "Forest1234". On Load, an object with a saved key and Respawn off is
 * despawned to the pool. One whose deadline has not passed is destroyed, and one whose deadline
 * has passed stays and has its key deleted. Objects with no saved key are left untouched.
 */
using System;
using GALMEZA.Patterns;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.Environment;
using GALMEZA.Portable.Pool;
using UnityEngine;

namespace GALMEZA.Survival.SaveLoadModule
{
    public class RespawnModule : InstanceSave, IRespawnable
    {
        #region Fields & Properties

        public bool _respawn;
        
        /// <summary>
        /// Ready once an id exists and RespawnTime is not negative.
        /// </summary>
        public bool IsInited => RespawnTime >= 0 && _handlerId != 0;
        public bool Respawn { get => _respawn; set => _respawn = value; }
        
        [SerializeField] float _respawnTime;
        public float RespawnTime { get => _respawnTime; set => _respawnTime = value; }

        #endregion

        #region API

        [ContextMenu("Initialize In Editor")]
        public void InitializeRespawn(float respawnTime = -1)
        {
            InitializeHandler();
            // The default -1 keeps the stored RespawnTime. A time of 0 or less leaves Respawn
            // false, so such an object is despawned whenever its key is found.
            if (respawnTime != -1)
            {
                RespawnTime = respawnTime;
            }

            Respawn = RespawnTime > 0;
        }

        
        public void Save(int saveId)
        {
            if( _handlerId == 0 ) 
            {
                Debug.LogWarning("[RespawnModule] SaveGameFiles Not Initialized " + gameObject.name);
                return;
            }
            // The deadline is saved as local time text; Load parses it in the current culture
            // first.
            var deadline = TimeManager.CurrentDateTime.AddSeconds(RespawnTime).ToString();
            Debug.Log("[RespawnModule] -> Save " + gameObject.name + " | Id : " + _handlerId + " | RespawnTime : " + deadline);
            DataBasePrefs.WriteKey(Scene + _handlerId, deadline);
        }


        public void Load(int saveId)
        {
            if( _handlerId == 0  || string.IsNullOrEmpty(Scene) ) return;
            if ( !DataBasePrefs.HasKey(Scene + _handlerId) )
            {
                return;
            }

            var dataString = DataBasePrefs.GetKey<string>(Scene + _handlerId);

            if ( !Respawn )
            {
                SmartPool.Instance.Despawn(gameObject);
                return;
            }
            
            // Text written under another culture may not parse; the deadline is then treated as passed.
            var date = dataString.ToDateTime();

            // The object is destroyed before or exactly at the deadline. Saved with RespawnTime 30
            // at time T, a load at T+10 destroys it and a load at T+40 keeps it.
            if ( DateTime.Compare(TimeManager.CurrentDateTime, date) <= 0) 
            {
                Destroy(gameObject);
                return;
            }

            Debug.Log("[RespawnModule] -> Respawned: " + Scene + _handlerId + saveId);
            DataBasePrefs.DeleteKey(Scene + _handlerId);
        }
        
        #endregion
    }
}
