/*
 * Game-screen canvas controller that turns HUD button presses into GameUIManager requests for the
 * pause, map and player menus, and manages its own child controllers. Opening the map first loads
 * the GlobalMap scene in a coroutine, and only then activates the map controller.
 */
using GALMEZA.Portable.UI;
using GALMEZA.Reusable.SceneLoader;
using GALMEZA.Survival.Boating.GlobalMap;
using GALMEZA.Survival.Inventory;
using UnityEngine;

namespace GALMEZA.Survival.UI
{
    public class GameCanvasUIController : UIControllerParent
    {
        public GameObject                            Hud;
        public PlayerControllsUIController UserControlls;

        public void OpenPause()
        {
            GameUIManager.Instance.SetActiveController<PauseUIController>(true);
        }

        public void OpenMap()
        {
            StartCoroutine(SceneLoader.Loading("GlobalMap", () =>
                GameUIManager.Instance.SetActiveController<GlobalMapUIController>(true)));
        }

        public override void Initialize()
        {
            base.Initialize();

            UserControlls.Initialize();
            foreach (UIController ctrl in UIControllers)
                ctrl.Initialize();
        }

        /// <summary>
        /// Sets the state of only the first child assignable to T and returns that child. Other
        /// children keep their current state, and null comes back when no child matches.
        /// </summary>
        public override T SetActiveController<T>(bool value)
        {
            T res = null;
            for (int i = 0; i < UIControllers.Length; i++)
                if (UIControllers[i] is T)
                {
                    UIControllers[i].SetActive(value);
                    return UIControllers[i] as T;
                }

            return res;
        }

        public void OpenPlayerMenu()
        {
            GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>(true);
        }
    }
}
