// Stand-in for UnityEngine.AI's NavMesh and NavMeshAgent: the NavMesh is the top of the ground (colliders tagged Terrain) and everywhere off it, paths are straight lines, agents walk them frame by frame.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public static class NavMesh
    {
        /// <summary>The nearest NavMesh point: the ground's top under or over the point, when within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = OnGround(sourcePosition) };
            return (hit.position - sourcePosition).magnitude <= maxDistance;
        }

        /// <summary>The point moved to the top of the ground it stands over; off the ground, the point itself.</summary>
        internal static Vector3 OnGround(Vector3 point)
        {
            foreach (var ground in Object.FindObjectsOfType<Collider>())
            {
                var center = ground.WorldCenter;
                var extents = ground.WorldExtents;
                if (ground.enabled && ground.CompareTag("Terrain") && Math.Abs(point.x - center.x) <= extents.x && Math.Abs(point.z - center.z) <= extents.z)
                {
                    return new Vector3(point.x, center.y + extents.y, point.z);
                }
            }
            return point;
        }
    }

    /// <summary>Moves its transform toward the destination at its speed each frame, facing the way it goes.</summary>
    public class NavMeshAgent : MonoBehaviour
    {
        [NonSerialized]
        private bool _hasPath;
        [NonSerialized]
        private Vector3 _destination;

        public float speed { get; set; } = 3.5f;

        public float stoppingDistance { get; set; }

        public float radius { get; } = 0.5f;

        public bool pathPending
        {
            get { return false; }
        }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public Vector3 destination
        {
            get { return _hasPath ? _destination : transform.position; }
        }

        public float remainingDistance
        {
            get { return _hasPath ? (_destination - transform.position).magnitude : 0f; }
        }

        public Vector3 desiredVelocity
        {
            get { return _hasPath && remainingDistance > stoppingDistance ? (_destination - transform.position).normalized * speed : Vector3.zero; }
        }

        /// <summary>A copy of the current path: from the agent's position straight to the destination.</summary>
        public NavMeshPath path
        {
            get { return new NavMeshPath { corners = _hasPath ? new[] { transform.position, _destination } : new Vector3[0] }; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!CheckActive("SetDestination"))
            {
                return false;
            }
            _destination = NavMesh.OnGround(target);
            _hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            if (CheckActive("ResetPath"))
            {
                _hasPath = false;
            }
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            _hasPath = false;
            return true;
        }

        private bool CheckActive(string method)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"" + method + "\" can only be called on an active agent that has been placed on a NavMesh.");
            }
            return isActiveAndEnabled;
        }

        private void Update()
        {
            if (!_hasPath)
            {
                return;
            }
            var offset = _destination - transform.position;
            float distance = offset.magnitude;
            if (distance <= stoppingDistance || distance == 0f)
            {
                return;
            }
            var direction = offset / distance;
            transform.position += direction * Mathf.Min(speed * Time.deltaTime, distance);
            var flat = new Vector3(direction.x, 0f, direction.z);
            if (flat.sqrMagnitude > 1e-6f)
            {
                transform.rotation = Quaternion.LookRotation(flat, Vector3.up);
            }
        }
    }
}
