/*
 * Marks an island on the global map and carries its balance data. On Start it loads each
 * IslandData row whose Name equals this GameObject's name from the balance database. If any match,
 * Initialize stores them, registers the island with GlobalMapPointers and enables its collider
 * object; SetActive(false) reverses both. The info panel and PathManager read IslandDatas, using
 * entry 0 for the display name, the PvP state and the travel destination.
 */
using GALMEZA.Patterns;
using GALMEZA.Survival.DataBase;
using System;
using System.Linq;
using UnityEngine;

namespace GALMEZA.Survival.Boating.GlobalMap
{
	public class IslandInfo : MonoBehaviour
	{
		public enum Danger
		{
			Safe,
			Low,
			Medium,
			Hard
		}
		#region Data
		[Serializable]
		public struct IslandData
		{
			public string Name { get => _name; set => _name = value; }
			public string DisplayName { get => _displayName; set => _displayName = value; }
			public Danger Danger { get => _danger; set => _danger = value; }
			public bool PvpEnabled { get => _pvpEnabled; set => _pvpEnabled = value; }
			public int Resources { get => _resources; set => _resources = value; }

			private string _name;
			[SerializeField]
			private string _displayName;

			private Danger _danger;
			private bool _pvpEnabled;
			private int _resources;
		}
		#endregion
		public Sprite Icon;
		public Sprite[] Icons;

		[Header("Danger")]
		public Danger danger;
		public IslandData[] IslandDatas;

		public GameObject collider;
		/// <summary>
		/// One colour per Danger value in enum order: Safe, Low, Medium, Hard.
		/// </summary>
		public Color[] colors = new Color[] { Color.white, Color.green + Color.gray, Color.yellow + Color.gray, Color.red + Color.gray };
		public Vector3 size = new Vector3(200, 0, 200);

		#region Monobehaviour
		[ContextMenu("Init")]
		void Start()
		{
			Initialize(DataBaseManager.BalanceDataBase.Table<IslandData>().Where(x => x.Name == name).ToArray());
		}
		#endregion

		public void Initialize(IslandData[] datas)
		{
			// Missing or empty data leaves the island unregistered and its collider object as it
			// was in the scene.
			if (datas == null || datas.Length == 0)
			{
				return;
			}

			IslandDatas = datas;
			SetActive(true);
		}

		public void SetActive(bool state)
		{
			if(state)
				GlobalMapPointers.Instance.AddTracking(transform, this);
			else
				GlobalMapPointers.Instance.RemoveTracking(transform);

			if (collider)
			{
				collider.SetActive(state);
			}
		}
	}
}
