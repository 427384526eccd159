/*
 * Draws the active boat path with a LineRenderer and moves the boat along it. SetActive stores the
 * PathData and the boat's agent. UpdateController then copies the path points into the renderer,
 * scales the material tiling by the remaining distance and places the boat at the position for the
 * path's Progress.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using GALMEZA.Reusable;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival;
using GALMEZA.Survival.Boating;

namespace GALMEZA.Survival.Boating.GlobalMap
{
    public class PathVisualController : MonoBehaviour
    {
        [SerializeField]
        NavMeshAgent _agent;

        [SerializeField]
        LineRenderer _renderer;

        [SerializeField]
        Material _material;

        PathData _data;

        public void SetActive(PathData data)
        {
            _data = data;
            // Only a non-null path enables the renderer; null leaves it as it is and makes
            // UpdateController return early.
            if (data != null)
            {
                _agent = BoatManager.Instance.boatController._agent;
                _renderer.enabled = true;
            }
            UpdateController();
        }

        public void UpdateController()
        {
            if (_data == null) return;

            _renderer.positionCount = _data.Path.Length;
            _renderer.SetPositions(_data.Path);
            // Horizontal tiling gives one repeat per 100 units left, e.g. 250 units gives 2.5.
            _material.mainTextureScale = new Vector2(_agent.remainingDistance / 100, 1);

            var endPos = _data.EvaluetePosition(_data.Progress);
            BoatManager.Instance.boatController.NavMeshMovePosition(endPos);


        }
    }
}
