/*
 * Moves a SmartAI through its NavMeshAgent and keeps the animator's Speed parameter in step with
 * the agent's speed. MoveTo only sets the agent's destination. Speed changes go through LerpSpeed,
 * which stores a target in _targetSpeed and runs at most one LerpingSpeed coroutine to ease toward
 * it. SetSpeed jumps at once and stops that coroutine, and Slow cuts the speed and eases it back.
 * The static RandomNavMeshPoint supplies random reachable points to the behaviour states.
 */
#region

using System.Collections;
using GALMEZA.Patterns;
using GALMEZA.Survival.Person;
using UnityEngine;
using UnityEngine.AI;

#endregion

namespace GALMEZA.Survival.AI
{
    public class SmartAIMove : MoveController
    {
        public SmartAI Entity;
        /// <summary>
        /// Speed the easing coroutine heads for; -1 until the first request.
        /// </summary>
        private float _targetSpeed = -1;

        [SerializeField] private NavMeshAgent _agent;

        [SerializeField] private Animator _animator;

        /// <summary>
        /// Handle of the running easing coroutine, null when none runs, which prevents starting a
        /// second one.
        /// </summary>
        private IEnumerator _lerpingSpeed;

        public NavMeshAgent NavAgent
        {
            get
            {
                if (_agent == null)
                {
                    _agent = gameObject.GetComponent<NavMeshAgent>();
                }

                return _agent;
            }
            private set => _agent = value;
        }

        /// <summary>
        /// The animator is looked up before the speed is reset, so an empty serialized _animator
        /// reference is filled first.
        /// </summary>
        public void Awake()
        {
            _animator = GetComponentInChildren<Animator>();
            _agent.speed = 0;
            _animator.SetFloat("Speed", CalculateAnimatorSpeed(_agent.speed));
        }

        /// <summary>
        /// Editor helper that fills the agent and animator references, looking for the animator on
        /// this object and then in its children.
        /// </summary>
        [ContextMenu("Initialize")]
        public void Initialize()
        {
            if (!_agent)
            {
                _agent = GetComponent<NavMeshAgent>();
            }

            if (!_animator)
            {
                _animator = GetComponent<Animator>();
            }

            if (!_animator)
            {
                _animator = GetComponentInChildren<Animator>();
            }
        }

        #region Overrides of MoveController

        public override void MoveTo(Vector3 worldPosition)
        {
            _agent.SetDestination(worldPosition);
        }

        #endregion

        public void SetActive(bool state)
        {
            // Setting the agent to the opposite value first forces a real change, so activating an
            // already enabled agent restarts it. Stopping distance is reset to 0.15 on every call.
            NavAgent.stoppingDistance = 0.15f;
            NavAgent.enabled = !state;
            NavAgent.enabled = state;
        }

        /// <summary>
        /// Draws a white line to the agent's destination in the editor.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (NavAgent)
            {
                Gizmos.color = Color.white;
                Gizmos.DrawLine(transform.position, NavAgent.destination);
            }
        }

        public static Vector3 RandomNavMeshPoint(Vector3 origin, float radius, int count = 0)
        {
            // Gives up after 101 failed samples (counts 0 through 100) and returns the origin
            // itself.
            if (count > 100)
            {
                return origin;
            }

            if (radius == 0)
            {
                Debug.LogWarning("radius == 0");
            }

            NavMeshHit hit;
            // A random point inside a sphere of the given radius is snapped to NavMesh within
            // twice that radius. With origin (0,0,0) and radius 5 it may try (2,1,-3) and accept
            // NavMesh within 10 of that point.
            var randomPos = origin + Random.insideUnitSphere * radius;
            var sampleResult = NavMesh.SamplePosition(randomPos, out hit, radius * 2, 1);
            Debug.DrawLine(origin, randomPos, Color.red, 1);
            if (!sampleResult)
            {
                // Each miss retries with the count one higher.
                return RandomNavMeshPoint(origin, radius, count += 1);
            }

            return hit.position;
        }

        public float CalculateAnimatorSpeed(float value)
        {
            if (Entity == null || Entity.Data == null)
            {
                return 0;
            }

            // The Base.Percents results for the 0 to WalkSpeed range and the WalkSpeed to RunSpeed
            // range are summed into one animator value.
            var percentWalk = Base.Percents(value, 0, Entity.Data.WalkSpeed);
            var percentRun = Base.Percents(value, Entity.Data.WalkSpeed, Entity.Data.RunSpeed);
            return percentWalk + percentRun;
        }

        #region LerpingSpeed

        public IEnumerator LerpingSpeed()
        {
            // Stops within 0.01 of the target; the animator receives the speed from before this
            // frame's step.
            while (Mathf.Abs(_agent.speed - _targetSpeed) > 0.01f)
            {
                _animator.SetFloat("Speed", CalculateAnimatorSpeed(_agent.speed));
                // Covers deltaTime * 3 of the remaining gap each frame. From 0 toward 6 with
                // deltaTime 0.02, the first step reaches 0.36.
                _agent.speed = Mathf.Lerp(_agent.speed, _targetSpeed, Time.deltaTime * 3);
                yield return null;
            }

            // Clearing the handle lets the next LerpSpeed start a new coroutine.
            _lerpingSpeed = null;
        }


        public void SetSpeed(float targetSpeed)
        {
            _targetSpeed = targetSpeed;
            // Jumps at once and stops any easing so it cannot overwrite this value.
            _agent.speed = targetSpeed;
            if (_lerpingSpeed != null)
            {
                StopCoroutine(_lerpingSpeed);
                _lerpingSpeed = null;
            }
        }

        public void LerpSpeed(float targetSpeed)
        {
            // Unity cannot start coroutines on an inactive object, so the request is dropped.
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Cant Start Coroutine");
                return;
            }

            // The target is taken first, so a running coroutine heads for it; requests within 0.1
            // of the current speed start no coroutine, which spares one on every Execute call.
            _targetSpeed = targetSpeed;
            if (Mathf.Abs(_agent.speed - targetSpeed) < 0.1f) return;


            // A running coroutine reads _targetSpeed every frame, so it already follows the new
            // target.
            if (_lerpingSpeed == null)
            {
                _lerpingSpeed = LerpingSpeed();
                StartCoroutine(_lerpingSpeed);
            }
        }

        #endregion

        public void Slow(float factor)
        {
            // The speed before the cut becomes the easing target: 4 with factor 0.75 drops to 3
            // and eases back to 4. A cut smaller than 0.1 is not eased back, because LerpSpeed
            // skips it.
            var defaultValue = _agent.speed;
            _agent.speed *= factor;
            LerpSpeed(defaultValue);
        }
    }
}
