using GALMEZA.Interfaces.Survival;
using GALMEZA.Reusable;
using UnityEngine;

namespace GALMEZA.Survival.Person
{
    /// <summary>
    /// The player character: PersonInput feeds it stick and look input every frame. It walks
    /// through the CharacterController under gravity, and swims or flies along the view without it.
    /// Speed multiplies every move speed; speed-up effects raise it.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    public class PersonController : MonoBehaviour, ISpeed
    {
        public Animator _animator;
        public FirstPersonCamera _firstPersonCamera = new FirstPersonCamera();
        public Swiming _swiming = new Swiming();
        public Flying flying = new Flying();
        public TargetManager _targetManager = new TargetManager();

        [Header("Speed")]
        public float LaySpeed = 0.5f;
        public float CrouchSpeed = 1.5f;
        public float WalkSpeed = 3f;
        public float RunSpeed = 6f;
        public float SwimSpeed = 2f;
        public float FlySpeed = 20f;
        public float JumpSpeed = 5f;
        public float Gravity = 20f;
        [SerializeField] private RangedFloatValue _speed = new RangedFloatValue(0f, 10f, 1f);

        [Header("Look")]
        public float MaxPitch = 80f;

        public bool DoHandsIk = true;
        public bool DoLookIk = true;

        private CharacterController _cc;
        private float _verticalSpeed;
        private float _pitch;

        public RangedFloatValue Speed
        {
            get { return _speed; }
        }

        public CharacterController Cc
        {
            get
            {
                if (_cc == null)
                {
                    _cc = GetComponent<CharacterController>();
                }

                return _cc;
            }
        }

        /// <summary>
        /// Moves by stick input at the speed of the state; nothing moves while the
        /// CharacterController is off (a location is loading).
        /// </summary>
        public void Move(float horizontal, float vertical, PersonInput.PersonMoveState state)
        {
            _swiming.Enabled = state == PersonInput.PersonMoveState.Swim;

            if (!Cc.enabled)
            {
                return;
            }

            if (flying.Enabled || _swiming.Enabled)
            {
                // Along the view, so looking down dives.
                var view = _firstPersonCamera.Camera.transform;
                _verticalSpeed = 0f;
                Cc.Move(Clamp(view.forward * vertical + view.right * horizontal) *
                        (flying.Enabled ? FlySpeed : SwimSpeed) * Speed.CurrentValue * Time.deltaTime);
                return;
            }

            var planar = Clamp(transform.forward * vertical + transform.right * horizontal) * GetSpeed(state) * Speed.CurrentValue;

            if (Cc.isGrounded)
            {
                _verticalSpeed = state == PersonInput.PersonMoveState.Jump ? JumpSpeed : 0f;
            }

            _verticalSpeed -= Gravity * Time.deltaTime;
            Cc.Move((planar + Vector3.up * _verticalSpeed) * Time.deltaTime);
        }

        /// <summary>
        /// Yaws the body by x degrees and pitches the camera by y degrees, up to MaxPitch.
        /// </summary>
        public void LookDelta(float x, float y)
        {
            transform.Rotate(new Vector3(0f, x, 0f));

            _pitch = Mathf.Clamp(_pitch - y, -MaxPitch, MaxPitch);
            _firstPersonCamera.Camera.transform.localEulerAngles = new Vector3(_pitch, 0f, 0f);
        }

        private float GetSpeed(PersonInput.PersonMoveState state)
        {
            switch (state)
            {
                case PersonInput.PersonMoveState.Lay:
                    return LaySpeed;
                case PersonInput.PersonMoveState.Crouch:
                    return CrouchSpeed;
                case PersonInput.PersonMoveState.Walk:
                case PersonInput.PersonMoveState.Jump:
                    return WalkSpeed;
                case PersonInput.PersonMoveState.Run:
                    return RunSpeed;
                default:
                    return 0f;
            }
        }

        private static Vector3 Clamp(Vector3 direction)
        {
            return direction.sqrMagnitude > 1f ? direction.normalized : direction;
        }
    }
}
