/*
 * Runs the timer and per-frame costs of a boat trip on the global map. SetActive receives the
 * current PathData, takes the boat's NavMeshAgent and shows or hides the timer UI.
 * UpdateController then shows the path's CurrentTime, wears down boat durability by the agent's
 * desired velocity and, while path speed is above 20, drains player energy. Speed is read from and
 * written to PathManager's data, which the boat's agent also uses.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using GALMEZA.Reusable;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival;
using GALMEZA.Survival.Boating;
using GALMEZA.Survival.Person;

namespace GALMEZA.Survival.Boating.GlobalMap
{
    public class PathTimeController : MonoBehaviour
    {
        [SerializeField]
        NavMeshAgent _agent;

        public PathUIController _UiController;
        PathData _data;

        public RangedFloatValue distanceDivider = new RangedFloatValue(1, 50, 50);
        public RangedFloatValue progress = new RangedFloatValue(0.0f, 1.0f, 0.0f);

        public static event Action OnTimeFinished;

        /// <summary>
        /// Estimated seconds left are the remaining navmesh distance over path speed, e.g. 120
        /// units at speed 40 gives 3.
        /// </summary>
        public float SecondsToTarget => BoatManager.Instance.boatController._agent.remainingDistance / PathManager.Instance.Data.Speed;

        public void SetActive(PathData data)
        {
            Debug.Log("PathTimeController Set Atctive " + (data == null ? "NULL" : data.ToString()));

            _data = data;
            // A null path leaves _agent as it was; only the UI is hidden, and UpdateController
            // then does nothing.
            if (data != null)
            {
                _agent = BoatManager.Instance.boatController._agent;
                _agent.speed = PathManager.Instance.Data.Speed;
            }

            _UiController.SetActive(data != null);
            UpdateController();
        }

        public void UpdateController()
        {
            if (_data != null)
            {

                // Above speed 20, energy drops by deltaTime/1.2 per call, about 0.83 per second if
                // called every frame. Speed is then set to the divider's minimum once energy is at
                // or below zero, otherwise to its maximum, and the agent is stopped.
                if (PathManager.Instance.Data.Speed > 20)
                {
                    PlayerStats.Instance.Energy.CurrentValue -= Time.deltaTime / 1.2f;
                    PathManager.Instance.Data.Speed = PlayerStats.Instance.Energy.CurrentValue <= 0 ? distanceDivider.MinValue : distanceDivider.MaxValue;
                    _agent.speed = 0;
                }

                _UiController.UpdateTimer(_data.CurrentTime);
                // Durability drops by the distance the agent would cover this frame, e.g. 5
                // units/s over 0.02 s costs 0.1.
                BoatManager.Instance.boatController._durability.CurrentValue -= BoatManager.Instance.boatController._agent.desiredVelocity.magnitude * Time.deltaTime;

            }
        }

        private void OnValidate()
        {
            if (_data != null)
            {
                // Marks the point at the inspector's progress value with a red vertical ray for
                // one second, only once a path is set.
                Debug.DrawRay(_data.EvaluetePosition(progress.CurrentValue), Vector3.up * 100, Color.red, 1);
            }
        }
    }
}
