/*
 * Handles player death, the respawn countdown and respawning. Once the player starts, it listens
 * for health reaching its minimum and then runs GameOver. GameOver shows the game-over UI, stores
 * a die time two minutes ahead under the GameOver key on the first death, marks the player dead
 * and saves everything. After a load, an existing key restores that die time and the dead state.
 * Respawn moves the player to the spawn location, sets stats with 0.25, marks the player alive and
 * deletes the key.
 */
using GALMEZA.Patterns;
using static GALMEZA.Patterns.Base;
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable.SceneLoader;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Services.Analytics;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.UI;
using System;
using UnityEngine;

namespace GALMEZA.Survival.GameOver
{
	public class GameOverManager : SingletonMonoBehaviour<GameOverManager>
	{
		public static bool DisableGameOver = false;

		public GameOverUIConroller GameOverUIConroller;
		public const string GAME_OVER_KEY = "GameOver";
		private DateTime dieTime;

		[SerializeField]
		private Vector3 _spawnLocation;
		private const string SPAW_LOCATION_KEY = "SPAWN_KEY";
		

		#region Monobehaviour
		void PlayerStart()
		{
			PlayerStats.Instance.DamageReciever.Health.OnBecomeMin += GameOver;
		}

		private void OnEnable()
		{
			SaveController.OnLoadFinished += Load;
			PlayerStats.OnPlayerStart += PlayerStart;
		}
		private void OnDisable()
		{
			SaveController.OnLoadFinished -= Load;
			PlayerStats.OnPlayerStart -= PlayerStart;
			if (PlayerStats.Instance)
			{
				PlayerStats.Instance.DamageReciever.Health.OnBecomeMin -= GameOver;
			}
		}
		#endregion

		[ContextMenu("GameOver")]
		public void GameOver()
		{
			GameUIManager.Instance.SetActiveController(GameOverUIConroller);
			// A new die time is written only when no game-over record exists yet, so a repeated
			// GameOver keeps the original countdown.
			if (!IsExist(SaveController.GlobalSaveId))
			{
				dieTime = TimeManager.CurrentDateTime.AddSeconds(120);
				AnalyticsService.SendEvent("Game", GAME_OVER_KEY, "true");
				DataBasePrefs.WriteKey(GAME_OVER_KEY, dieTime.ToString());
			}
			SetPlayerDead(true);
			
			SaveController.Instance.SaveAll(SaveController.GlobalSaveId);
		}
		private void Load()
		{
			if (IsExist(SaveController.GlobalSaveId))
			{
				string time = DataBasePrefs.GetKey<string>(GAME_OVER_KEY);
				// If the stored text is missing or unparsable, TryParse leaves dieTime at its
				// default, which DieTime reports as now, so the countdown reads zero.
				DateTime.TryParse(time, out dieTime);

				SetPlayerDead(true);
				GameUIManager.Instance.SetActiveController(GameOverUIConroller);
            }
		}
		private bool IsExist(int id)
		{
			return DataBasePrefs.HasKey(GAME_OVER_KEY);
		}
		private void Clear()
		{
			DataBasePrefs.DeleteKey(GAME_OVER_KEY);
		}

		public DateTime DieTime
		{
			get
			{
				if (dieTime == default)
					return TimeManager.CurrentDateTime;
				return dieTime;
			}
		}

		private Vector3 savedSpawnLocation
		{
			get
			{
				return DataBasePrefs.GetKey<string>(SPAW_LOCATION_KEY).ToVector(default);
			}
			set
			{
				DataBasePrefs.WriteKey(SPAW_LOCATION_KEY, SpawnLocation.ToString("F3"));
			}
		}
		private Vector3 SpawnLocation
		{
			get
			{
				// Falls back in order to the field, then the saved key, then the PlayerSpawn
				// position; Vector3.zero counts as unset, so a spawn point exactly at the origin
				// is never kept.
				if (_spawnLocation == Vector3.zero)
				{
					_spawnLocation = savedSpawnLocation;
                }

                if (_spawnLocation == Vector3.zero)
                {
					_spawnLocation = PlayerSpawn.Instance.transform.position;
                }

				return _spawnLocation;
			}
		}

		[ContextMenu("Respawn")]
		public void Respawn()
		{
			GameUIManager.Instance.SetActiveController(GameUIManager.Instance.GetControllerRecursive<GameCanvasUIController>());

            // Setting dieTime to now zeroes the countdown straight away.
            dieTime = TimeManager.CurrentDateTime;
			PersonInput.Instance.transform.position = SpawnLocation;
			GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
			PlayerStats.Instance.SetStats(0.25f);
			AnalyticsService.SendEvent("Game", GAME_OVER_KEY, "false");

			SetPlayerDead(false);
			Clear();
		}
		public void SetRaspawnPosition(Vector3 position)
		{
			_spawnLocation = position;
			savedSpawnLocation = position;
		}
		/// <summary>
		/// True turns off hand and look IK, sets the animator's IsDead flag and stops stat ticking;
		/// false reverses all of these.
		/// </summary>
		public void SetPlayerDead(bool state)
		{
			PersonInput.Instance._controller.DoHandsIk = !state;
			PersonInput.Instance._controller.DoLookIk = !state;

			PersonInput.Instance._controller._animator.SetBool("IsDead", state);
			PlayerStats.Instance.IsStatsTick = !state;
        }
	}
}
