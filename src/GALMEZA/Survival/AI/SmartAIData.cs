/*
 * Holds one creature type's balance values: damage, armour penetration, attack rate and reach,
 * reaction and patrol radii, walk and run speed, hunger and respawn timing. The Table attribute
 * maps the class to the AnimalBalance table through SQLite4Unity3d. The private SerializeField
 * backing fields let Unity serialize the values for the inspector. The behaviour states read the
 * speeds and radii, and ShouldAttack and IsPowerGreater read DamageScores and DefensePenetration.
 */
using SQLite4Unity3d;
using UnityEngine;

namespace GALMEZA.Survival.AI
{
    [System.Serializable]
    [Table("AnimalBalance")]
    public class SmartAIData
    {
        [SerializeField] private int _hunger;
        [SerializeField] private int _damageScores;
        [SerializeField] private float _defensePenetration;
        [SerializeField] private float _attackRate;
        [SerializeField] private float _attackDistance;
        [SerializeField] private float _reactionRadius;
        [SerializeField] private float _runSpeed;
        [SerializeField] private float _walkSpeed;
        [SerializeField] private float _patrolRadius;
        [SerializeField] private float _groupPatrolRadius;
        [SerializeField] private float _respawnTime;

        /// <summary>
        /// These auto-properties have no serialized backing field, so Unity does not store them;
        /// they get values only from code or the table.
        /// </summary>
        public string Name { get; set; }
        public int HealthRegeneration { get; set; }

        public int Hunger
        {
            get => _hunger;
            set => _hunger = value;
        }

        public float SpeedAcceleration { get; set; }

        public int DamageScores
        {
            get => _damageScores;
            set => _damageScores = value;
        }

        public float DefensePenetration
        {
            get => _defensePenetration;
            set => _defensePenetration = value;
        }

        public float AttackRate
        {
            get => _attackRate;
            set => _attackRate = value;
        }

        public float AttackDistance
        {
            get => _attackDistance;
            set => _attackDistance = value;
        }

        public float ReactionRadius
        {
            get => _reactionRadius;
            set => _reactionRadius = value;
        }

        public float RunSpeed
        {
            get => _runSpeed;
            set => _runSpeed = value;
        }

        public float WalkSpeed
        {
            get => _walkSpeed;
            set => _walkSpeed = value;
        }

        public float PatrolRadius
        {
            get => _patrolRadius;
            set => _patrolRadius = value;
        }

        public float GroupPatrolRadius
        {
            get => _groupPatrolRadius;
            set => _groupPatrolRadius = value;
        }

        /// <summary>
        /// Backed by _respawnTime but exposed as SpawnTime, the name the table mapping sees.
        /// </summary>
        public float SpawnTime
        {
            get => _respawnTime;
            set => _respawnTime = value;
        }
    }
}
