/*
 * Lets the player ride a boat that is pushed by screen taps, and switches a NavMeshAgent on and
 * off for movement driven by the map. Each frame, Update pulls the boat toward height 0, decays
 * the tap speed and applies it as a rigidbody force. DetectColliders then decides whether the
 * player stands close enough to the deck, parents or unparents them, raises OnSetActive and
 * toggles the agent. Init, subscribed to clicks in OnEnable, adds push only while the player is
 * aboard. Use places the player on the deck and loads the global map scene. NavMeshMove,
 * NavMeshMovePosition and Sync are called from elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Reusable;
using GALMEZA.Survival.Boating.GlobalMap;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Tips;
using GALMEZA.Survival.UI;
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable.SceneLoader;
using UnityEngine;
using UnityEngine.AI;

namespace GALMEZA.Survival.Interact
{
    /// <summary>
    /// Boat the player stands on and pushes by tapping; while someone is aboard a NavMeshAgent
    /// carries it on the global map's voyages.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class BoatController : InteractableBase
    {
        public static event Action<BoatController, bool> OnSetActive;


        private Rigidbody _rigidbody;

        [Header("AutoPath")]
        [SerializeField]
        public NavMeshAgent _agent;

        [Space(10)]
        public RangedFloatValue _durability = new RangedFloatValue(0, 100, 100);

        public float PushPower = 5f;
        [SerializeField] private BoxCollider _boxCollider;

        [SerializeField] private List<Transform> _nearTransforms = new List<Transform>();
        [SerializeField] private Transform[] _nearTransformsDirty = new Transform[1];
        private Collider[] _nearColliders = new Collider[3];

        [Range(0, 1)]
        public float BrakingFactor = 1;

        [Range(0, 1)]
        public float AngularFactor = .3f;

        public int LayerToCast = 30;

        /// <summary>
        /// Interactable only while no non-null transform is aboard, so the boarding prompt is
        /// hidden while someone rides.
        /// </summary>
        public override bool IsActive => _nearTransforms.Count(x => x != null) <= 0;

        public override IconPath IconName => IconPath.BoatIcon;

        public override void Use()
        {
            var tr = transform;

            // Puts the player above the boat by the collider's local height along the boat's up
            // axis.
            PersonInput.Instance.transform.position = tr.position + tr.up * _boxCollider.size.y;

            AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip("Tap the screen to move.");
            StartCoroutine(SceneLoader.Loading("GlobalMap", () =>
            {
                GameUIManager.Instance.SetActiveController<GlobalMapUIController>(true);
            }));
        }


        private Quaternion _targetRotation;
        private float _currentSpeed;
        private const float ROTATION_FACTOR = .3f;

        /// <summary>
        /// This quaternion is a 180° turn about Y; multiplying by it points the target heading
        /// backwards.
        /// </summary>
        public static readonly Quaternion BackQuaternion = new Quaternion(0, 1, 0, 0);

        public Rigidbody BoatRigidbody
        {
            get
            {
                if (!_rigidbody)
                {
                    _rigidbody = GetComponent<Rigidbody>();
                }

                return _rigidbody;
            }
        }

        private void OnEnable()
        {
            // Searches within 10 units using area mask 8; only when a point is found is the agent
            // enabled and warped onto it.
            if (NavMesh.SamplePosition(transform.position, out var hit, 10f, 8))
            {
                SetActiveAgent(true);

                _agent.Warp(hit.position);
            }

            UserControl.OnClicked += Init;
        }

        private void OnDisable()
        {
            UserControl.OnClicked -= Init;
        }


        private void Init(Vector3 vector)
        {
            // Taps are ignored unless the player is currently aboard.
            if (false == _nearTransforms.Contains(PersonInput.Instance.transform))
            {
                return;
            }

            // With PushPower 5, a player facing roughly along the bow adds +5 and a player facing
            // the stern adds -5. A negative total targets the player's heading turned 180°.
            _currentSpeed += PushPower * DetectDirection(PersonInput.Instance.transform);
            _targetRotation = _currentSpeed > 0
                ? PersonInput.Instance._controller._targetManager._targetRoot.rotation
                : PersonInput.Instance._controller._targetManager._targetRoot.rotation * BackQuaternion;

            // Keeps only the yaw, so the boat never pitches or rolls toward the target.
            _targetRotation =
                Quaternion.Euler(0, _targetRotation.eulerAngles.y, 0);
        }

        private float DetectDirection(Transform moverTransform)
        {
            var t1 = (moverTransform.forward - transform.forward).sqrMagnitude;
            var t2 = (moverTransform.forward + transform.forward).sqrMagnitude;
            // Gives 1 when the two forwards are less than 90° apart and -1 when more; exactly
            // perpendicular gives Sign(0), which Unity returns as 1.
            return Mathf.Sign(t2 - t1);
        }

        private void DetectColliders()
        {
            // Measures distance to the top of the deck; under 2 units counts as aboard.
            var dist = (PersonInput.Instance.transform.position - (transform.position + transform.up * _boxCollider.size.y)).magnitude;

            if (dist < 2)
            {
                _nearTransformsDirty[0] = PersonInput.Instance.transform;
            }
            else
            {
                _nearTransformsDirty[0] = null;
            }


            // Drops and unparents any transform no longer near; i-- keeps the index right after
            // Remove shifts the list.
            for (var i = 0; i < _nearTransforms.Count; i++)
            {
                var nearTransform = _nearTransforms[i];
                if (_nearTransformsDirty.Contains(nearTransform))
                {
                    continue;
                }

                nearTransform.parent = null;
                _nearTransforms.Remove(nearTransform);
                i--;
            }

            foreach (var transformDirty in _nearTransformsDirty)
            {
                if (transformDirty == null)
                {
                    continue;
                }

                // A transform that is already known is parented; a newly found one is only added
                // this frame and gets parented on the next.
                if (_nearTransforms.Contains(transformDirty))
                {
                    transformDirty.parent = transform;
                }
                else
                {
                    _nearTransforms.Add(transformDirty);
                }
            }

            if (OnSetActive != null)
            {
                // Passes true when someone is aboard.
                OnSetActive.Invoke(this, !IsActive);
            }

            // The agent runs only while someone is aboard, for the map's voyages.
            SetActiveAgent(!IsActive);
        }


        private void Update()
        {
            // Height shrinks by y × deltaTime, e.g. y = 1 with dt = 0.02 becomes 0.98, easing the
            // boat back to height 0.
            transform.position -= Vector3.up * transform.position.y * Time.deltaTime;
            // Speed 5 with dt = 0.02 becomes 4.9; below 0.03 in magnitude no force is applied.
            _currentSpeed = Mathf.Lerp(_currentSpeed, 0, Time.deltaTime);
            if (Mathf.Abs(_currentSpeed) > 0.03f)
            {
                RigidbodyMove();
            }

            _lastFramePosition = transform.position;
            DetectColliders();
        }


        private void Move(Transform moverTransform)
        {
            moverTransform.parent = transform;
            var offset = transform.position - _lastFramePosition;
            transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation,
                Time.deltaTime * Mathf.Abs(_currentSpeed) * ROTATION_FACTOR);

            if (_nearTransforms.Contains(PersonInput.Instance.transform))
            {
                moverTransform.position += offset;
            }

            BoatRigidbody.MovePosition(transform.position + transform.forward * Time.deltaTime *
                                       _currentSpeed *
                                       BrakingFactor);
        }

        private void RigidbodyMove()
        {
            // The agent is turned off before tap force is applied, so the agent does not move the
            // boat at the same time.
            SetActiveAgent(false);

            transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation,
                Time.deltaTime * Mathf.Abs(_currentSpeed) * ROTATION_FACTOR);

            // VelocityChange ignores the rigidbody's mass; a negative speed pushes backwards.
            BoatRigidbody.AddForce(transform.forward * Time.deltaTime * _currentSpeed * BrakingFactor,
                ForceMode.VelocityChange);
        }

        public void NavMeshMove(Vector3 velocity)
        {
            SetActiveAgent(true);

            BoatRigidbody.AddForce(velocity * Time.deltaTime, ForceMode.VelocityChange);
        }

        public void NavMeshMovePosition(Vector3 position)
        {
            SetActiveAgent(true);

            transform.position = position;
        }

        [SerializeField] private Transform[] _syncTransforms = new Transform[0];
        private Vector3 _lastFramePosition;
        public int syncTimes;
        public const int SyncTimes = 3;

        public void Sync()
        {
            // For each sync transform, the boat's rotation is eased toward the target while the
            // transform is temporarily parented, and then its old parent is restored. It is
            // shifted by the last-frame offset only while the player is aboard. _syncTransforms is
            // refilled from _nearTransforms on the fourth consecutive call with nobody aboard,
            // because syncTimes counts 0 to 3 first.
            Debug.Log($"_syncTransforms: " + _syncTransforms.Length);

            foreach (var syncTransform in _syncTransforms)
            {
                var parent = syncTransform.parent;
                syncTransform.parent = transform;

                var offset = transform.position - _lastFramePosition;
                transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation,
                    Time.deltaTime * Mathf.Abs(_currentSpeed) * ROTATION_FACTOR);

                syncTransform.parent = parent;
                if (_nearTransforms.Contains(PersonInput.Instance.transform))
                {
                    syncTransform.position += offset;
                }
            }

            if (_nearTransforms.Count == 0)
            {
                if (syncTimes < SyncTimes)
                {
                    syncTimes++;
                }
                else
                {
                    _syncTransforms = _nearTransforms.ToArray();
                    syncTimes = 0;
                }
            }
            else
            {
                syncTimes = 0;
            }

            Debug.Log($"{syncTimes} _syncTransforms Past: " + _syncTransforms.Length);
        }


        void OnDrawGizmos()
        {
            Gizmos.DrawWireCube(
                transform.position + _boxCollider.center + transform.up * _boxCollider.size.y / 10,
                _boxCollider.size / 2);
        }

        [SerializeField] private int navLayerShift = 3;

        /// <summary>
        /// Any path is cleared before the agent is disabled; the isOnNavMesh guard is there because
        /// path calls need the agent placed on a NavMesh.
        /// </summary>
        public void SetActiveAgent(bool state)
        {
            if (state == false && _agent.isOnNavMesh)
            {
                _agent.ResetPath();
            }

            _agent.enabled = state;
        }
    }
}
