/*
 * Drives the global map's UI panel and keeps it in step with the map camera. When GameUIManager
 * reports the active controller type, SetActive(Type) shows this panel only if that type is this
 * class's runtime type. The bool overload toggles the panel, the GlobalMapController camera and
 * OnActivate together. BackToGame runs a scene-loading coroutine whose callback hides the map and
 * reactivates the game canvas controller.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Reusable.SceneLoader;
using GALMEZA.Survival.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Boating.GlobalMap
{
	public class GlobalMapUIController : UIController
	{
		public GameObject Panel;
		private IEnumerator _loading;
		#region Monobehaviour
		private void Start()
		{
			SetActive(false);
		}
		public virtual void OnEnable()
		{
			GameUIManager.OnChangeActive += SetActive;
		}
		public virtual void OnDisable()
		{
			GameUIManager.OnChangeActive -= SetActive;
		}
		#endregion

		#region Methods
		public void BackToGame()
		{
			_loading = SceneLoader.Loading("GameScene", () =>
			{
				SingletonMonoBehaviour<GlobalMapController>.Instance.SetActive(false);
				_loading = null;
				GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
			});

			StartCoroutine(_loading);
		}
		public void ScaleValueChanged(Slider slider)
		{
			SingletonMonoBehaviour<GlobalMapController>.Instance._LookController.SetHieght(slider.value);
		}

		public void SetActive(System.Type controller)
		{
			Debug.Log($"[UIController] Set Active {controller} {controller == GetType()}");
			SetActive(controller == GetType());
        }

		public override void SetActive(bool state)
		{
			Panel.SetActive(state);
			SingletonMonoBehaviour<GlobalMapController>.Instance.SetActive(state);
            OnActivate(state);
        }
        #endregion
    }
}
