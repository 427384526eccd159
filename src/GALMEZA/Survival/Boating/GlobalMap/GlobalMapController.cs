/*
 * Switches between the first-person view and a global map camera, and turns taps on the map into
 * island selections. SetActive shows the map camera, hides the player's first-person camera and
 * raises OnGlobalMapSetActive, or does the reverse; Start calls it with false so the map begins
 * hidden. Each frame Update waits for the map touch button to be released, casts a ray from that
 * screen point through the map camera, and hands the IslandInfo it finds, or null, to the info
 * panel.
 */
using CnControls;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Person;
using System;
using UnityEngine;

namespace GALMEZA.Survival.Boating.GlobalMap
{
	public class GlobalMapController : SingletonMonoBehaviour<GlobalMapController>
	{
		public Camera camera;

		public GlobalMapUIController UiController;
		public GlobalMapLook _LookController;
		public InfoPanelUIController infoPanel;

		public static event Action<bool> OnGlobalMapSetActive;


		#region Monobehaviour
		private void Start()
		{
			SetActive(false);
		}
		#endregion

		public void SetActive(bool state)
		{
			camera.gameObject.SetActive(state);
			if (PersonInput.HasInstance && PersonInput.Instance._controller)
			{
				PersonInput.Instance._controller._firstPersonCamera.SetActive(!state);
			}

			OnGlobalMapSetActive?.Invoke(state);
		}

		#region Monobehaviour
		public void Update()
		{
			if (CnInputManager.GetButtonUp("Map Screen Touch"))
			{
				Vector3 pos = CnInputManager.GetButtonPossition("Map Screen Touch");
				CastRange(pos);
            }
		}
		#endregion
	
		public void CastRange(Vector3 position)
		{
			Ray ray = camera.ScreenPointToRay(position);
			Debug.Log("CastRange " + ray.origin);

			Debug.DrawRay(ray.origin, ray.direction * 100000, Color.white, 1);

			// The single-bit mask limits the raycast to one physics layer, so colliders on other
			// layers are ignored; a miss clears the panel with null.
			bool haveHit = Physics.Raycast(ray, out RaycastHit hit, 100000, 1 << 28);
			if (haveHit)
			{
                Debug.Log("Raycasted " + hit.transform.gameObject);
                Transform hitTransform = hit.transform;
				IslandInfo info = hitTransform.GetComponentInParent<IslandInfo>() ?? hitTransform.GetComponent<IslandInfo>();
				infoPanel.SetInfo(info);
			}
			else
			{
				infoPanel.SetInfo(null);
			}
		}
	}
}
