/*
 * Persists the current voyage across saves under a single preferences key. On SaveController's
 * save event it serializes PathManager.Data to XML and writes it. On load it reads the key back,
 * if it is present and non-empty, and hands the parsed PathData to PathManager. PathManager calls
 * Delete when a voyage finishes, so a later load finds no key and no voyage resumes.
 */
using static GALMEZA.Patterns.Base;
using GALMEZA.Portable.Singletons;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;

namespace GALMEZA.Survival.Boating.GlobalMap
{
	public class PathSaveController : MonoBehaviour
	{
		private const string PAT_MANAGER_KEY = "PATH_MANAGER";

		#region Monobehaviour
		private void OnEnable()
		{
			SaveController.OnSave += Save;
			SaveController.OnLoad += Load;
		}

		private void OnDisable()
		{
			SaveController.OnSave -= Save;
			SaveController.OnLoad -= Load;
		}
		#endregion

		#region Save
		[ContextMenu("SaveGameFiles")]
		private void Save(int id)
		{
			string saveInfo = XmlSerial.GetXML(SingletonMonoBehaviour<PathManager>.Instance.Data);
			Debug.Log(saveInfo);
			DataBasePrefs.WriteKey(PAT_MANAGER_KEY, saveInfo);
		}
		#endregion

		#region Load
		[ContextMenu("Load")]
		private void Load(int id)
		{
			if (!DataBasePrefs.HasKey(PAT_MANAGER_KEY))
				return;

			string load = DataBasePrefs.GetKey<string>(PAT_MANAGER_KEY);

			if (string.IsNullOrEmpty(load))
			{
				Debug.LogWarning("SaveGameFiles Not Found;");
				return;
			}

			// The loaded voyage becomes PathManager's, then drives the timer and visuals.
			PathData loaded = load.SafeParceXML<PathData>();
			SingletonMonoBehaviour<PathManager>.Instance.Data = loaded;
			SingletonMonoBehaviour<PathManager>.Instance.SetActive(loaded);
		}
		#endregion
		public void Delete()
		{
			DataBasePrefs.DeleteKey(PAT_MANAGER_KEY);
		}
	}
}
