/*
 * Top-level UI hub reached through a static, lazily resolved instance. It activates the game
 * canvas at start and re-initializes every child controller whenever a save finishes loading. It
 * also broadcasts each requested switch through the static OnChangeActive event, passing the
 * controller's type. ExecuteInEditMode makes these Unity callbacks run in the editor as well.
 */
using System;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using GALMEZA.Portable.UI;

namespace GALMEZA.Survival.UI
{
    [ExecuteInEditMode]
    public class GameUIManager : UIControllerParent
    {
        public static event Action<Type> OnChangeActive;
        private static GameUIManager _instance = null;

        public static GameUIManager Instance
        {
            get
            {
                // Unity's overloaded bool also treats a destroyed instance as missing, so after a
                // scene reload the property falls back to a scene search.
                if (!_instance)
                    _instance = FindObjectOfType<GameUIManager>();
                return _instance;
            }
            private set => _instance = value;
        }


        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
                SetActiveController<GameCanvasUIController>(true);
                
        }
        
        protected override void OnEnable()
        {
            SaveController.OnLoadFinished += Initialize;
        }

        protected override void OnDisable()
        {
            SaveController.OnLoadFinished -= Initialize;
        }

        public override T SetActiveController<T>(bool value)
        {
            // The generic form raises OnChangeActive before the switch happens.
            if (OnChangeActive != null)
                OnChangeActive(typeof (T));

            return base.SetActiveController<T>(value);
        }

        public override UIController SetActiveController(UIController go)
        {
            var result = base.SetActiveController(go);
            
            // This form raises the event after the switch; go must be non-null, since GetType is
            // called on it.
            if(OnChangeActive != null)
                OnChangeActive(go.GetType());

            return result;
        }

        public override void Initialize()
        {
            foreach (UIController ctrl in UIControllers)
                ctrl.Initialize();
        }
    }
}
