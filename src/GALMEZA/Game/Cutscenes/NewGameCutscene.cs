/*
 * Runs the new-game opening as a countdown. Start calls Run, which sets the time left to
 * _duration. Update subtracts frame time while running and calls Stop(true) when the time reaches
 * zero. Pause and Resume only toggle the running flag, so the time left is kept across a pause.
 * Completion queues the three tutorial phases with the helper controller, if one exists, and then
 * unloads the cutscene scene.
 */
using GALMEZA.Survival.Cutscenes;
using GALMEZA.Survival.HelperSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GALMEZA.Game.Cutscenes
{
    /// <summary>
    /// The opening of a new game: runs when its additive scene starts and unloads that scene when
    /// it completes.
    /// </summary>
    public class NewGameCutscene : AbstractCutscene
    {
        [SerializeField] private float _duration = 10f;

        private float _timeLeft;
        private bool _isRunning;

        private void Start()
        {
            Run();
        }

        public override void Run()
        {
            Run(null);
        }

        public override void Run(object data)
        {
            Debug.Log("[NewGameCutscene] Run");
            // The data argument is ignored. Each Run restarts the countdown from the full
            // duration.
            _timeLeft = _duration;
            _isRunning = true;
        }

        public override void Pause()
        {
            _isRunning = false;
        }

        public override void Resume()
        {
            _isRunning = true;
        }

        public override void Stop(bool callComplete)
        {
            _isRunning = false;
            // Stop(false) halts without completing, so no tutorial events are sent and the scene
            // stays loaded.
            if (callComplete)
            {
                Complete();
            }
        }

        private void Update()
        {
            if (!_isRunning)
            {
                return;
            }

            // Time.deltaTime is scaled, so with a time scale of 0 the countdown stands still. With
            // the default of 10 seconds at 60 frames per second, it ends after about 600 frames.
            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0f)
            {
                // Stop clears _isRunning before Complete runs, so later frames return early and
                // Complete runs only once.
                Stop(true);
            }
        }

        protected override void Complete()
        {
            Debug.Log("[NewGameCutscene] Complete");
            base.Complete();
            // The tutorial follows the opening; its hints show one after another: walk, look around, use.
            foreach (var phase in new[] { HelperEventType.TutorialPhase1, HelperEventType.TutorialPhase2, HelperEventType.TutorialPhase3 })
            {
                // The check uses HasInstance, which also searches the scene when no instance has
                // registered.
                if (HelperController.HasInstance)
                    HelperController.Instance.EventListener.AddEvent(phase);
            }
            SceneManager.UnloadSceneAsync(Scenes.CUTSCENE);
        }
    }
}
