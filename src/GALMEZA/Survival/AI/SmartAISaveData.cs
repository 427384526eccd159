/*
 * Row types for the SQLite game database: InstanceSaveData holds an object's id and scene, and
 * SmartAISaveData adds a creature's group id, health, transform and respawn time. The constructors
 * copy values from live objects, and SetSnapshot writes the stored values back. The transform is
 * kept as text and parsed lazily.
 */
using GALMEZA.Patterns;
using GALMEZA.Survival.SaveLoadModule;
using SQLite4Unity3d;
using UnityEngine;

namespace GALMEZA.Survival.AI
{
    public class InstanceSaveData
    {
        public InstanceSaveData() { }
        public InstanceSaveData(InstanceSave InstanceSave)
        {
            HandlerId = InstanceSave.HandlerId;
            Scene = InstanceSave.Scene;
        }

        /// <summary>
        /// HandlerId is the primary key, so one row stands for one creature or instance.
        /// </summary>
        [PrimaryKey]
        public int HandlerId { get; set; }
        public string Scene { get; set; }

        public void SetSnapshot(InstanceSave InstanceSave)
        {
            InstanceSave.HandlerId = HandlerId;
            InstanceSave.Scene = Scene;
        }

        public override string ToString()
        {
            return $"[HandlerId {HandlerId} | Scene {Scene}]";
        }
    }

    public class SmartAISaveData : InstanceSaveData
    {
        public Vector3 _positionCached;
        public Vector3 _rotationCached;
        public SmartAISaveData() : base() { }
        public SmartAISaveData(SmartAI ai) : base(ai.InstanceSave)
        {
            HandlerId = ai.InstanceSave.HandlerId;
            SourceName = ai.SourceName;
            // A creature with no group, or whose group has no InstanceSave, keeps GroupInstanceId
            // at 0.
            if (ai.Group && ai.Group.InstanceSave)
                GroupInstanceId = ai.Group.InstanceSave.HandlerId;

            CurrentHealth = ai.DamageReciever.Health.CurrentValue;
            // Stored as text with three decimals, so a position of (1.5, 0, -2.25) becomes
            // "(1.500, 0.000, -2.250)".
            Position = ai.transform.position.ToString("F3");
            Rotation = ai.transform.rotation.eulerAngles.ToString("F3");
            // Only the x scale is kept; SetSnapshot applies it uniformly.
            Scale = ai.transform.localScale.x;
        }
        public string RespawnTime { get; set; }
        public string SourceName { get; set; }
        public int GroupInstanceId { get; set; }

        public void SetSnapshot(SmartAI ai)
        {
            SetSnapshot(ai.InstanceSave);
            ai.DamageReciever.Health.CurrentValue = CurrentHealth;
            ai.transform.position = globalPosition;
            ai.transform.rotation = Quaternion.Euler(eulerRotation);
            // A Scale of 0 or less, as in rows without a saved scale, leaves the prefab's scale
            // alone.
            if (Scale > 0)
                ai.transform.localScale = Vector3.one * Scale;
        }
        public float CurrentHealth { get; set; }
        public string Position { get; set; }
        public Vector3 globalPosition {
            get {
                // Zero marks the cache as empty, so a position stored exactly at the origin is
                // parsed again on each read.
                if (_positionCached == Vector3.zero) {
                    _positionCached = Base.ToVector(Position);
                }
                return _positionCached;
            }
        }
        public string Rotation { get; set; }
        public Vector3 eulerRotation {
            get {
                if (_rotationCached == Vector3.zero) {
                    _rotationCached = Base.ToVector(Rotation);
                }
                return _rotationCached;
            }
        }
        public float Scale { get; set; }

        public override string ToString()
        {
            return base.ToString() + $"[GroupInstanceId {GroupInstanceId} | SourceName {SourceName} | RespawnTime {RespawnTime}]";
        }
    }
}
