/*
 * Plans and runs a boat voyage on the NavMesh and ends it when its time is up. Initialize pulls
 * the target back toward the start, picks a speed and restarts a coroutine. The coroutine samples
 * the target onto the NavMesh, waits for the boat agent to produce a path with at least two
 * corners, wraps it in PathData and hands that to the time and visual controllers. While Data has
 * a path, Update ticks both controllers. Finish runs once Progress passes 1 or when
 * PathTimeController raises OnTimeFinished; it deletes the save, raises OnTravelFinished with the
 * destination and clears the voyage.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Services.Analytics;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace GALMEZA.Survival.Boating.GlobalMap
{
	public class PathManager : SingletonMonoBehaviour<PathManager>
	{
		private PathData _data;
		public PathData Data
		{
			get => _data;
			set
			{
				Debug.Log("[PathManager] Set Data " + (value == null ? "NULL" : value.ToString()));
				_data = value;
			}
		}


		public PathTimeController _timeContoller;
		public PathVisualController _visualContoller;
		public PathSaveController _saveContoller;

		public static event Action<IslandInfo.IslandData> OnTravelFinished;

		private IEnumerator _pending;

		#region Monobehaviour
		private void OnEnable()
		{
			PathTimeController.OnTimeFinished += Finish;
		}
		private void OnDisable()
		{
			PathTimeController.OnTimeFinished -= Finish;
		}
		#endregion

		public void Initialize(Vector3 start, Vector3 end, bool passive, IslandInfo info)
		{
			if (!BoatManager.Instance.boatController)
			{
				Debug.LogError("!BoatManager.Instance BoatController");
				return;
            }

                Debug.Log("[PathManager] Initialize;");
            end.y = start.y;
			// Stops short of the island at the start's height, along the line back to the start,
			// by a tenth of size.x plus size.y; the default size (200,0,200) gives 20 units.
			end += (start - end).normalized * (info.size.x + info.size.y) / 10;

			// Passive travel takes distanceDivider's minimum as its speed, active travel takes its
			// maximum.
			float speed = passive ? _timeContoller.distanceDivider.MinValue : _timeContoller.distanceDivider.MaxValue;

			// Only one planning coroutine runs at a time; a new request stops the pending one.
			if(_pending != null)
			{
				StopCoroutine(_pending);
			}
			_pending = Initialize(end, speed, info);
			StartCoroutine(_pending);
		}

		#region Monobehaviour
		public void Update()
		{
			if (Data == null || Data.Path == null || Data.Path.Length == 0)
			{
				return;
			}

			if(!BoatManager.Instance.boatController)
			{
				SetActive(null);
			}

			_visualContoller.UpdateController();
			_timeContoller.UpdateController();


			if (Data.Progress > 1)
			{
				Finish();
				return;
			}
		}
		#endregion

		public void SetActive(PathData data)
		{
			_timeContoller.SetActive(data);
			_visualContoller.SetActive(data);
		}

		private void Finish()
		{
			Debug.Log("[PathManager] -> Finish! " + Data);
			_saveContoller.Delete();

			OnTravelFinished?.Invoke(Data.Destination);

			Data = null;
			SetActive(null);
		}
		private IEnumerator Initialize(Vector3 position, float speed, IslandInfo info)
		{
			NavMeshAgent agent = BoatManager.Instance.boatController._agent;
			// Clears any previous route so that the corner count read below comes from this
			// request.
			agent.ResetPath();
			bool isSampled = SamplePosition(position, out Vector3 agentDestination);
			if (!isSampled)
			{
				Debug.LogError("[PathManager] -> Cant Find Path To: " + position);
				yield break;
			}

			bool pathExist = agent.SetDestination(agentDestination);
			if (!pathExist)
			{
				Debug.LogError("[PathManager] -> Cant find path.");
				yield break;
			}

			while (agent.pathPending)
			{
				Debug.Log("[PathManager] -> PathPending...");
				yield return null;
			}

			// Until the agent has at least two corners, the destination is requested again each
			// frame and the timer shows a calculating message; PathData needs two corners to
			// interpolate.
			while (agent.path.corners.Length < 2)
			{
				agent.SetDestination(agentDestination);
				Debug.Log("[PathManager] -> Corners Empty... " + agent.path.corners.Length);
				_timeContoller._UiController.UpdateTimer("CALCULATING");
				yield return null;
			}

			// An island with no data gives a default destination.
			Data = new PathData(BoatManager.Instance.boatController._agent.path.corners, speed, info.IslandDatas.Length > 0 ? info.IslandDatas[0] : default(IslandInfo.IslandData));
			_timeContoller.SetActive(Data);
			_visualContoller.SetActive(Data);

			if (info.IslandDatas.Length > 0)
			{
				AnalyticsService.SendEvent("Game", "MapTravelStart", "To: " + info.IslandDatas[0].DisplayName);
			}
		}

		/// <summary>
		/// Метод для вычисления позиции на NavMesh
		/// </summary>
		public bool SamplePosition(Vector3 targetPosition, out Vector3 position)
		{
			// Searches up to 10000 units from the target for the nearest NavMesh point in the
			// given area mask; on failure it returns false with a zero position.
			if (NavMesh.SamplePosition(targetPosition, out NavMeshHit hit, 10000, 8))
			{
				position = hit.position;
				return true;
			}

			Debug.LogError("[BoatController] Sample Position Not Found");
			position = Vector3.zero;
			return false;
		}
	}
}
