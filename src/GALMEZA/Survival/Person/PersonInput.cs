/*
 * Turns player input into movement and look for the person controller each LateUpdate. Stick and
 * screen-touch axes are scaled and passed to Move and LookDelta together with a movement state.
 * That state is the forced state when one is set, otherwise the state kept from the run and crouch
 * buttons; jumping and being under water set the forced state. It also stores and restores
 * position and rotation on save and load, disables the character controller while a location
 * loads, turns hand and look IK off while the inventory is active and applies the settings
 * sensitivity.
 */
using UnityEngine;
using CnControls;
using GALMEZA.Patterns;
using GALMEZA.Survival.SeamlessWorld;
using GALMEZA.Survival.UI;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Portable.Singletons;
using GALMEZA.SaveSystem.Database;

namespace GALMEZA.Survival.Person
{
    public class PersonInput : SingletonMonoBehaviour<PersonInput>, ISaveObject
    {
        [SerializeField]
        public PersonController _controller;

        /// <summary>
        /// The forced-state checks compare these numeric values, so changing them changes which
        /// forced states allow jumping and swimming.
        /// </summary>
        public enum PersonMoveState
        {
            None = -10,
            Dead = -3,
            Lay = -2,
            Crouch = -1,
            Walk = 0,
            Run = 1,
            Jump = 2,
            Swim = 3
        }

        [SerializeField]
        public PersonMoveState _moveState = PersonMoveState.Walk;
        public float AdditiveSensitivity;

        [Header("Look")]
        public string LookAxisX = "Screen Touch X";
        public string LookAxisY = "Screen Touch Y";

        public Vector3 Look = Vector3.zero;

        public float HorizontalInput { get; private set; }
        public float VerticalInput { get; private set; }

        [SerializeField]
        public PersonMoveState _forceState = PersonMoveState.None;
        [SerializeField]
        public PersonMoveState ForceState { get { return _forceState; } set { _forceState = value; } }


        [ContextMenu("Init")]
        void Reset()
        {
            _controller = GetComponent<PersonController>();
        }

        public void OnEnable()
        {
            LocationManager_v2.OnLoadingStateChanged += FallDefence;

            PlayerControllsUIController.OnSetRun += ListenRunState;
            PlayerControllsUIController.OnSetCrouch += ListenCrouchState;
            PlayerControllsUIController.OnJump += ListenJumpState;

            SaveController.OnLoad += OnLoadHandler;
            SaveController.OnSave += OnSaveHandler;

            SettingsController.OnSensitivityChange += ChangeSensitivity;

            // Reads the current setting at once when a settings instance exists; otherwise
            // AdditiveSensitivity keeps its value until OnSensitivityChange fires.
            if (AutoSingletonMonoBehaviour<SettingsController>.HasInstance)
            {
                AdditiveSensitivity = AutoSingletonMonoBehaviour<SettingsController>.Instance.SettingsCurrent.Sensitivity;
            }

            PlayerCanvasUIController.OnActivateInventory += SetActiveHandsIk;
        }

        public void OnDisable()
        {
            LocationManager_v2.OnLoadingStateChanged -= FallDefence;

            PlayerControllsUIController.OnSetRun -= ListenRunState;
            PlayerControllsUIController.OnSetCrouch -= ListenCrouchState;
            PlayerControllsUIController.OnJump -= ListenJumpState;

            SaveController.OnLoad -= OnLoadHandler;
            SaveController.OnSave -= OnSaveHandler;

            SettingsController.OnSensitivityChange -= ChangeSensitivity;

            PlayerCanvasUIController.OnActivateInventory -= SetActiveHandsIk;
        }

        public void SetActiveHandsIk(bool state)
        {
            _controller.DoHandsIk = !state;
            _controller.DoLookIk = !state;
        }

        void FallDefence(bool state)
        {
            // While the loading state is true the character controller is disabled, and it is
            // enabled again when the state turns false.
            _controller.Cc.enabled = !state;
        }

        /// <summary>
        /// Example: BaseSensitivity 0.1 plus a setting of 0.4 gives 0.5.
        /// </summary>
        public float LookSensitivity { get { return BaseSensitivity + AdditiveSensitivity; } }

        public void ChangeSensitivity(float f)
        {
            AdditiveSensitivity = f;
        }

        public float BaseSensitivity = 0.1f;

        void ListenRunState(bool state)
        {
            // From Crouch, pressing run first ends crouch, which also drops invisibility and the
            // stealth volume and leaves the state at Run. The line below then picks Run or Walk
            // from the button.
            if(_moveState == PersonMoveState.Crouch)
            {
                ListenCrouchState(false);
            }

            if(PersonMoveState.Walk == _moveState || PersonMoveState.Run == _moveState || PersonMoveState.Crouch == _moveState)
                _moveState = state ? PersonMoveState.Run : PersonMoveState.Walk;
        }

        void ListenCrouchState(bool state)
        {
            if(PlayerStats.Instance)
                PlayerStats.Instance.Invisibility = state ? 1 : 0;

            PostProcessManager.Instance._stealthVolume.enabled = state;

            // Turning crouch off sets Run rather than Walk.
            if (PersonMoveState.Walk == _moveState || PersonMoveState.Run == _moveState || PersonMoveState.Crouch == _moveState)
                _moveState = state ? PersonMoveState.Crouch : PersonMoveState.Run;
        }

        void ListenJumpState(bool state)
        {
            // Jump input is ignored while swimming, since Swim is the only state above Jump.
            // Releasing jump clears the forced state only if that state is Jump.
            if((int)ForceState <= (int)PersonMoveState.Jump)
            {
                if (state)
                    ForceState = PersonMoveState.Jump;
                else if(ForceState == PersonMoveState.Jump)
                    ForceState = PersonMoveState.None;
            }
        }
        public void OnSaveHandler(int id)
        {
            DataBasePrefs.WriteKey("PlayerPosition", transform.position.ToString());
            DataBasePrefs.WriteKey("PlayerRotation", transform.eulerAngles.ToString());
        }
        public void OnLoadHandler(int id)
        {
            // A stored zero vector is treated as no saved value and leaves the transform
            // unchanged.
            if(DataBasePrefs.HasKey("PlayerPosition"))
            {
                var vec = DataBasePrefs.GetKey<string>("PlayerPosition").ToVector(Vector3.zero);
                if(vec != Vector3.zero)
                    transform.position = vec;
            }
            if (DataBasePrefs.HasKey("PlayerRotation"))
            {
                var vec = DataBasePrefs.GetKey<string>("PlayerRotation").ToVector(Vector3.zero);
                if(vec != Vector3.zero)
                    transform.eulerAngles = vec;
            }
        }

        private void LateUpdate()
        {
            if (!_controller)
                return;

            // Doubling and clamping makes half deflection count as full: 0.3 becomes 0.6, and 0.7
            // becomes 1.
            HorizontalInput = Mathf.Clamp(CnInputManager.GetAxis("Horizontal") * 2f, -1, 1);
            VerticalInput = Mathf.Clamp(CnInputManager.GetAxis("Vertical") * 2f, -1, 1);
            
            // Screen deltas are scaled by 16 on X and 9 on Y, by sensitivity and by frame time.
            Look.x = CnInputManager.GetAxis("Screen Touch X") * 16 * LookSensitivity * Time.deltaTime;
            Look.y = CnInputManager.GetAxis("Screen Touch Y") * 9 * LookSensitivity * Time.deltaTime;

            // Only forced states from Walk upward, or no forced state, are checked for water. With
            // water level 5 and swimOffset 0.5, a camera at 5.3 forces Swim, and rising to 5.6
            // clears it back to None.
            if ((int)ForceState >= (int)PersonMoveState.Walk || ForceState == PersonMoveState.None)
            {
                if(_controller._firstPersonCamera.Camera.transform.position.y < _controller._swiming.WaterLevel.y + _controller._swiming.swimOffset)
                {
                    ForceState = PersonMoveState.Swim;
                }
                else if(ForceState == PersonMoveState.Swim)
                {
                    ForceState = PersonMoveState.None;
                }
            }

            // A set forced state, such as Jump or Swim, overrides the button-driven move state.
            _controller.Move(HorizontalInput, VerticalInput, ForceState == PersonMoveState.None ? _moveState : ForceState);
            _controller.LookDelta(Look.x, Look.y);
        }
    }

}
