/*
 * Holds one boat voyage: the path corners, the speed, the destination island data, and start and
 * end times taken from TimeManager. The constructor sets the end time to the start time plus the
 * total path length divided by speed. Progress compares the remaining time with the total time.
 * EvaluetePosition maps a progress fraction to a point on the path, using the cumulative distance
 * fractions from PathProgress.
 */
using SQLite4Unity3d;
using System;
using UnityEngine;
using UnityEngine.AI;

namespace GALMEZA.Survival.Boating.GlobalMap
{
	[Serializable]
	public class PathData
	{
		public DateTime StartTime;
		public DateTime EndTime;
		public float Speed;
		public Vector3[] Path;
		public IslandInfo.IslandData Destination;

		public PathData() { }
		public PathData(Vector3[] path, float speed, IslandInfo.IslandData destination)
		{
			Path = path;
			Destination = destination;
			StartTime = TimeManager.CurrentDateTime;
			Speed = speed;

			float distanceToTarget = TotalDistance;
			// For example, 500 units of path at speed 10 gives 50 seconds of travel.
			float time = distanceToTarget / speed;
			EndTime = TimeManager.CurrentDateTime.AddSeconds(time);
		}

		public override string ToString()
		{
			string corners = string.Empty;
			foreach (Vector3 corn in Path)
			{
				corners += corn;
			}

			return $"[PathData] Path Count {Path.Length}; Start Time {StartTime}; End Time {EndTime} \n {corners}";
		}

		[Ignore]
		public TimeSpan CurrentTime => EndTime - TimeManager.CurrentDateTime;
		[Ignore]
		public TimeSpan TotalTime => EndTime - StartTime;
		[Ignore]
		public float Progress => 1 - (float)(CurrentTime.TotalSeconds / TotalTime.TotalSeconds);

		public float TotalDistance
		{
			get
			{
				float distance = 0;
				for (int i = 1; i < Path.Length; i++)
				{
					distance += (Path[i] - Path[i - 1]).magnitude;
				}

				return distance;
			}
		}
		public float[] PathProgress()
		{
			float[] arr = new float[Path.Length];
			float distanceTrigger = 0;
			float totalDistance = TotalDistance;
			for (int i = 0; i < Path.Length; i++)
			{
				if (i != 0)
				{
					distanceTrigger += (Path[i] - Path[i - 1]).magnitude;
				}

				// Fraction of the total length reached at each corner: corners (0,0,0), (3,0,4)
				// and (6,0,8) give 0, 0.5 and 1.
				arr[i] = distanceTrigger / totalDistance;
			}

			return arr;
		}
		public Vector3 EvaluetePosition(float progress)
		{
			if (Path.Length < 2)
			{
				return Vector3.zero;
			}

			progress = Mathf.Clamp01(progress);
			float[] pathProgress = PathProgress();

			int secondIndex = 0;
			// Keeps the last corner whose fraction is below progress, which starts the segment
			// containing it. With fractions 0, 0.5, 1 and progress 0.75 that is index 1, and step
			// = (0.75 − 0.5) / 0.5 = 0.5, halfway along the second segment. Progress 0 stays at
			// index 0 with step 0.
			for (int i = 0; i < pathProgress.Length; i++)
			{
				if (pathProgress[i] < progress)
				{
					secondIndex = i;
				}
				else
				{
					break;
				}
			}

			Vector3 v1 = Path[secondIndex];
			Vector3 v2 = Path[secondIndex + 1];
			float step = (progress - pathProgress[secondIndex]) / (pathProgress[secondIndex + 1] - pathProgress[secondIndex]);
			return Vector3.Lerp(v1, v2, step);
		}
	}
}
