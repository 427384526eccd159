/*
 * Defines the behaviour states that a SmartAI's state machine chooses among: fleeing a target it
 * cannot beat, returning to its group, idling, patrolling, pursuing a target it should attack, and
 * running straight at the target. Each state reads its owner through Entity and answers two
 * checks: IsActive lets the selector pick the state, and IsEnded lets the current state be left.
 * Enter, Execute and Exit then run as the state is entered, updated each frame and left. Movement
 * goes through Entity.Move, and random destinations come from SmartAIMove.RandomNavMeshPoint.
 * Flags such as EscapeDestinationInited carry state from Enter through the checks to Exit.
 */
#region

using System;
using GALMEZA.Reusable;
using UnityEngine;
using UnityEngine.AI;

#endregion

namespace GALMEZA.Survival.AI.Person
{
    /// <summary>
    /// Flees toward a random NavMesh point that Enter picks once; the point stays fixed until Exit
    /// clears the flag.
    /// </summary>
    [Serializable]
    public class EscapeBehaviourState : SmartAIBehaviourState
    {
        public float _sqrMagnitude;
        [SerializeField] private bool _isDebug;
        [SerializeField] private bool _isActive;
        public Vector3 EscapeDestination;
        public bool EscapeDestinationInited;

        public override States StateID => States.Escape;
        /// <summary>
        /// Squared distance to the escape point on the horizontal plane, because scaling by (1,0,1)
        /// drops the height difference. From (3,5,4) to the origin this gives 9 + 16 = 25.
        /// </summary>
        public float SqrMagnitude => _sqrMagnitude = Vector3
            .Scale(Entity.SelfTransform.position - EscapeDestination, Vector3.one - Vector3.up).sqrMagnitude;

        public float SqrStopingDistance => 1;

        public override bool IsActive()
        {
            if (_isDebug)
            {
                Debug.Log("  Entity.TargetObject " + Entity.TargetObject);
                Debug.Log("  !Entity.IsPowerGreater(Entity.TargetObject) " + !Entity.IsPowerGreater(Entity.TargetObject));
                Debug.Log("    (EscapeDestination" +
                                 (!EscapeDestinationInited || SqrMagnitude > SqrStopingDistance * SqrStopingDistance));
            }
            // Active while a target exists that IsPowerGreater says this creature cannot
            // overpower, and either no point has been chosen yet or the creature is still more
            // than one unit from it. The result is also kept in _isActive for the inspector.
            return _isActive = Entity.TargetObject &&
                               !Entity.IsPowerGreater(Entity.TargetObject) &&
                               (!EscapeDestinationInited
                                || SqrMagnitude >
                                SqrStopingDistance);
        }

        public override bool IsEnded()
        {
            // Ends within one unit of the point; with no point chosen it also counts as ended.
            return !EscapeDestinationInited || SqrMagnitude < SqrStopingDistance * SqrStopingDistance;
        }

        public override void Enter()
        {
            switch (Entity.State)
            {
                // A group member runs to a random point within PatrolRadius of its leader instead
                // of away from the target.
                case SmartAI.SmartAiState.GroupPart:
                    EscapeDestination = SmartAIMove.RandomNavMeshPoint(Entity.Group.Leader.transform.position,
                        Entity.Data.PatrolRadius);
                    break;
                case SmartAI.SmartAiState.Single:
                case SmartAI.SmartAiState.GroupLeader:
                    // Steps ReactionRadius straight away from the target and samples a point
                    // around that spot. At (0,0,0) with the target at (3,0,4) and ReactionRadius
                    // 10, the centre is (-6,0,-8).
                    var newPos = Entity.SelfTransform.position +
                                 (Entity.SelfTransform.position - Entity.TargetObject.transform.position).normalized *
                                 Entity.Data.ReactionRadius;
                    EscapeDestination = SmartAIMove.RandomNavMeshPoint(newPos, Entity.Data.ReactionRadius);
                    
                    break;
                // In any other state only a warning is logged and EscapeDestination keeps its
                // previous value.
                case SmartAI.SmartAiState.Undefined:
                default:
                    Debug.LogWarning("Entity.State Warning");
                    break;
            }

            // Once the point is marked as chosen, IsActive and IsEnded measure distance to it.
            EscapeDestinationInited = true;
            Entity.Move.NavAgent.SetDestination(EscapeDestination);
        }

        public override void Execute()
        {
            // Eases toward RunSpeed every frame; LerpSpeed ignores requests already within 0.1 of
            // the current speed.
            Entity.Move.LerpSpeed(Entity.Data.RunSpeed);
        }

        public override void Exit()
        {
            // Clearing the flag makes the next Enter pick a fresh point.
            EscapeDestinationInited = false;
        }
    }

    /// <summary>
    /// Brings a grouped creature back toward its group's transform once it strays beyond
    /// PatrolRadius.
    /// </summary>
    [Serializable]
    public class EvadeBehaviourState : SmartAIBehaviourState
    {
        public override States StateID => States.Evade;

        public override bool IsActive()
        {
            return Entity.Group && Distance() > Entity.Data.PatrolRadius;
        }

        public float Distance()
        {
            return (Entity.SelfTransform.position - Entity.Group.transform.position).magnitude;
        }

        public override bool IsEnded()
        {
            // Ends only below half the radius, so with PatrolRadius 10 it starts past 10 and runs
            // until within 5. The gap keeps it from flipping at the border. Losing the group also
            // ends it.
            return !Entity.Group || Distance() < Entity.Data.PatrolRadius / 2.0f;
        }

        public override void Enter()
        {
            Entity.Move.LerpSpeed(Entity.Data.RunSpeed);
        }

        public override void Execute()
        {
            if (!Entity.Group) return;
            // The destination is renewed each frame because the group's transform can move.
            Entity.Move.NavAgent.SetDestination(Entity.Group.transform.position);
        }

        public override void Exit()
        {
        }
    }

    /// <summary>
    /// Stands still for a random time. It never reports itself inactive, so the selector lands on
    /// it whenever no state placed after it in the list is active.
    /// </summary>
    [Serializable]
    public class IdleBehaviourState : SmartAIBehaviourState
    {
        public RangedFloat randomWaitRange = new RangedFloat(2f, 5f);
        private float _timer;
        private float _nextStateTime;
        [SerializeField] private bool _isEnded;
        public override States StateID => States.Idle;

        public override bool IsActive()
        {
            return true;
        }

        public override bool IsEnded()
        {
            // Ends when the drawn wait has passed, when a target appears, or when Health.Percents
            // drops below 0.1.
            return _isEnded = Time.time - _timer > _nextStateTime || Entity.TargetObject ||
                              Entity.DamageReciever.Health.Percents < 0.1f;
        }

        public override void Enter()
        {
            Entity.Move.LerpSpeed(0);
            // Stamps the start time and draws the wait from randomWaitRange, 2 to 5 by default.
            _timer = Time.time;
            _nextStateTime = randomWaitRange.RandomValue;
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }

    /// <summary>
    /// Walks to a random NavMesh point picked on Enter, blending walk and run speed by how far away
    /// the point still is.
    /// </summary>
    [Serializable]
    public class PatrolBehaviourState : SmartAIBehaviourState
    {
        public RangedFloat WalkRunDistance = new RangedFloat(10, 20);
        public float _sqrMagnitude;
        [SerializeField] private bool _isActive;
        public bool EscapeDestinationInited;
        public Vector3 PatrolDestination;

        private NavMeshHit hit;

        public override States StateID => States.Patrol;

        /// <summary>
        /// ProjectOnPlane with Vector3.up removes the vertical part, so only horizontal distance
        /// counts.
        /// </summary>
        public float SqrMagnitude => _sqrMagnitude =
            Vector3.ProjectOnPlane(PatrolDestination - Entity.SelfTransform.position, Vector3.up).sqrMagnitude;

        public override bool IsActive()
        {
            // Active while no target exists and the point lies beyond the agent's stopping
            // distance. The stopping distance is squared to match the squared distance, which
            // avoids a square root.
            return _isActive = SqrMagnitude > Mathf.Pow(Entity.Move.NavAgent.stoppingDistance, 2) &&
                               !Entity.TargetObject;
        }

        public override bool IsEnded()
        {
            // Ends when a target appears, when no point is chosen, or within one unit of the
            // point.
            return Entity.TargetObject || !EscapeDestinationInited || SqrMagnitude < 1;
        }

        public override void Enter()
        {
            PatrolDestination = CalculateDestination(Entity);
            EscapeDestinationInited = true;
            Entity.Move.MoveTo(PatrolDestination);
        }

        public override void Execute()
        {
            // The remaining distance is mapped through WalkRunDistance (10 to 20 by default) into
            // a blend factor. With factor 0.5, WalkSpeed 2 and RunSpeed 6, the speed is 2 + 4 *
            // 0.5 = 4.
            var interpolateValue = WalkRunDistance.Percents(Mathf.Sqrt(SqrMagnitude));
            Entity.Move.LerpSpeed(Entity.Data.WalkSpeed + (Entity.Data.RunSpeed - Entity.Data.WalkSpeed) * interpolateValue);
        }

        public override void Exit()
        {
            EscapeDestinationInited = false;
            // After Exit the point is Vector3.zero, so IsActive then measures distance to the
            // world origin until Enter picks a new point.
            PatrolDestination = Vector3.zero;
        }

        /// <summary>
        /// The centre and radius depend on the owner's role as read from Entity.State.
        /// </summary>
        public Vector3 CalculateDestination(SmartAI entity)
        {
            var position = entity.SelfTransform.position;
            var radius = 0f;

            switch (Entity.State)
            {
                case SmartAI.SmartAiState.GroupLeader:
                    radius = entity.Data.GroupPatrolRadius;
                    position = entity.Group.transform.position;
                    break;
                case SmartAI.SmartAiState.GroupPart:
                    radius = entity.Data.GroupPatrolRadius;
                    position = entity.Group.Leader.position;
                    break;
                case SmartAI.SmartAiState.Single:
                    radius = entity.Data.PatrolRadius;
                    // A single creature patrols around a spot one third of PatrolRadius ahead.
                    // Facing +Z from the origin with PatrolRadius 9, the centre is (0,0,3) and the
                    // radius is 9.
                    position = entity.SelfTransform.position + entity.SelfTransform.forward * entity.Data.PatrolRadius / 3;
                    break;
                // Here the radius stays 0 and the centre is the creature itself, so
                // RandomNavMeshPoint also warns about the zero radius.
                case SmartAI.SmartAiState.Undefined:
                default:
                    Debug.LogWarning("Entity.State Warning");
                    break;
            }


            return SmartAIMove.RandomNavMeshPoint(position, radius);
        }
    }

    /// <summary>
    /// Chases a target the creature should attack by moving to the NavMesh point found near that
    /// target.
    /// </summary>
    [Serializable]
    public class PursueBehaviourState : SmartAIBehaviourState
    {
        public override States StateID => States.Purscue;

        [SerializeField] private bool _isActive;

        [SerializeField] private NavMeshHit _hit;

        [SerializeField] private Vector3 _destination;

        private bool _samplerPosition;

        public override bool IsActive()
        {
            // Requires ShouldAttack, an enabled agent and NavMesh near the target, and stops
            // applying once the creature is within half its reach. Reading SamplerPosition also
            // refreshes _destination.
            return _isActive = Entity.ShouldAttack() &&
                               Entity.Move.NavAgent.enabled &&
                               SamplerPosition &&
                               !IsNear();
        }

        public bool IsNear()
        {
            // Reach is AttackDistance plus both agents' radii. With AttackDistance 2 and radii
            // summing to 1.2, the creature counts as near under 1.6 units.
            return (Entity.SelfTransform.position - Entity.TargetObject.transform.position).magnitude <
                   (Entity.Data.AttackDistance + Entity.AttackDistanceBonus) / 2;
        }

        private bool SamplerPosition
        {
            get
            {
                if (!Entity.TargetObject)
                {
                    return false;
                }

                // Searches for NavMesh within full reach of the target; on a miss the state stays
                // inactive and Execute does not move.
                _samplerPosition = NavMesh.SamplePosition(
                    Entity.TargetObject.transform.position,
                    out _hit,
                    Entity.Data.AttackDistance + Entity.AttackDistanceBonus, 1);
                _destination = _hit.position;
                return _samplerPosition;
            }
        }

        public override bool IsEnded()
        {
            // Always ended, so any other active state can take over at once.
            return true;
        }

        public override void Enter()
        {
            Entity.Move.LerpSpeed(Entity.Data.RunSpeed);
        }

        public override void Execute()
        {
            // Sampled again every frame so the chase follows a moving target.
            if (SamplerPosition)
            {
                Entity.Move.MoveTo(_destination);
                Debug.DrawLine(Entity.SelfTransform.position, _destination);
            }
        }

        public override void Exit()
        {
        }
    }

    /// <summary>
    /// Runs at the target's own position while it is beyond attack reach.
    /// </summary>
    [Serializable]
    public class SwimBehaviourState : SmartAIBehaviourState
    {
        private Vector3 newDestPos;
        private Vector3 oldRot;
        [SerializeField] private bool _isActive;
        public Vector3 RunDestination;

        #region State

        public override States StateID => States.Purscue;

        public override bool IsActive()
        {
            // Requires positive DamageScores, a target and an enabled agent, with the distance
            // above AttackDistance plus both agents' radii.
            _isActive = Entity.Data.DamageScores > 0 &&
                        Entity.TargetObject &&
                        Entity.Move.NavAgent.enabled &&
                        (Entity.SelfTransform.position - Entity.TargetObject.transform.position).magnitude >
                        (Entity.Data.AttackDistance + Entity.AttackDistanceBonus);

            return _isActive;
        }

        public override bool IsEnded()
        {
            return true;
        }

        #endregion

        private float rotSpeed = 15f;

        public override void Enter()
        {
            Entity.Move.LerpSpeed(Entity.Data.RunSpeed);
        }

        public override void Execute()
        {
            // Uses the target's raw position without NavMesh sampling, unlike the pursue state.
            Entity.Move.MoveTo(Entity.TargetObject.transform.position);
        }

        public override void Exit()
        {
        }
    }
}
