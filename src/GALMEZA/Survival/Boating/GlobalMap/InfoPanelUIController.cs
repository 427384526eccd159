/*
 * Shows details of the island picked on the map and starts a voyage there. SetInfo stores the
 * island and shows the panel only for a non-null island. It then fills the name and PvP state from
 * the first data entry, adds one pooled resource slot per entry, and shows the swim panel or the
 * tip panel depending on whether BoatManager has a boat controller. SwimButton asks PathManager to
 * route from the player to the island, then hides the panel.
 */
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Person;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Boating.GlobalMap
{
	public class InfoPanelUIController : MonoBehaviour
	{
		public Text NameText;
		public Text PvpText;

		public Transform resourcesRoot;
		public GameObject prefab;

		private IslandInfo _info;

		public GameObject DriftButton;
		public GameObject _swimButton;

		public GameObject _swimPanel;
		public GameObject _tipPanel;

		public void SetInfo(IslandInfo info)
		{
			_info = info;
			// Passing the island as a bool uses Unity's object truth test, so both null and a
			// destroyed island hide the panel.
			gameObject.SetActive(info);
			if (info == null || info.IslandDatas.Length == 0)
			{
				return;
			}

			NameText.text = info.IslandDatas[0].DisplayName;
			PvpText.text = info.IslandDatas[0].PvpEnabled ? "Enabled" : "Disabled";

			// Returns the previously spawned slots to the pool before spawning new ones, so
			// repeated selections do not pile up slots.
			SmartPool.Instance.DespawnAll(resourcesRoot);
			foreach (IslandInfo.IslandData data in info.IslandDatas)
			{
				GameObject instance = SmartPool.Instance.Spawn(prefab, resourcesRoot, Vector3.one);
				SimpleUISlot slot = instance.GetComponent<SimpleUISlot>();
				slot.Clear();
				slot.Init(string.Empty, GameConveter.ToSprite(data.Resources), Color.white);
			}

			bool isCanSwam = SingletonMonoBehaviour<BoatManager>.Instance.boatController != null;
			SetSwimButtons(isCanSwam);

			Debug.Log("InfoPanelUIController-> SetInfo");
        }

		public void SwimButton(bool passive)
		{
			Debug.Log("InfoPanelUIController-> SwimButton");
            // The target is the island's pivot plus half its size, e.g. pivot (0,0,0) with size
            // (200,0,200) gives (100,0,100); _info must have been set by an earlier SetInfo.
            SingletonMonoBehaviour<PathManager>.Instance.Initialize(PlayerStats.Instance.transform.position,
				_info.gameObject.transform.position + _info.size / 2,
				passive,
				_info);

			SetInfo(null);
		}

		public void SetSwimButtons(bool state)
		{
			_swimPanel.SetActive(state);
			_tipPanel.SetActive(!state);

        }
		public void Close()
		{
			SetInfo(null);
		}
	}
}
