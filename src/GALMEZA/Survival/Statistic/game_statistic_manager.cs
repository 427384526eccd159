/*
 * Records each experience gain as a LevelStatisticData row that holds the session id, the level,
 * the delta and two times, and derives average rates from those rows. The GameStatisticManager
 * singleton creates its PlayerLevelStatistic in its constructor. That constructor reads the last
 * stored row so that running time carries on from an earlier session, and it subscribes to
 * experience events. Every event writes one row. The averaging methods query the table by level,
 * by recent time window or by session.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Patterns;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Person.Level;
using UnityEngine;
using System.Linq;
using GALMEZA.Survival.DataBase.GameClasses;

namespace GALMEZA.Survival.Statistic
{
	public class GameStatisticManager : Singleton<GameStatisticManager>
	{
		private readonly PlayerLevelStatistic _playerLevel;



        /// <summary>
        /// A value of -1 means no session id has been chosen yet.
        /// </summary>
        private int _sessionId = -1;

		public GameStatisticManager()
		{
			_playerLevel = new PlayerLevelStatistic(this);
		}

		public int SessionId
		{
			get
			{
				if (_sessionId == -1)
				{
					// The first read picks a random id, which stays until it is set explicitly.
					_sessionId = Random.Range(int.MinValue, int.MaxValue);
				}
				return _sessionId;
			}
			set { _sessionId = value; }
		}

		public PlayerLevelStatistic PlayerLevel
		{
			get { return _playerLevel; }
		}
	}

	public class PlayerLevelStatistic
	{
		public class LevelStatisticData
		{
			public LevelStatisticData() { }

			public LevelStatisticData(int sessionId, int level, float experienceDelta, float sessionTime, float time)
			{
				SessionId = sessionId;
				Level = level;
				ExperienceDelta = experienceDelta;
				SessionTime = sessionTime;
				Time = time;
			}

			public int SessionId { get; private set; }

			public int Level { get; private set; }

			public float ExperienceDelta { get; private set; }

			public float SessionTime { get; private set; }

			public float Time { get; private set; }

            public override string ToString()
            {
                return string.Format(
                    "[SessionId {0}, Level {1}, ExperienceDelta {2}, SessionTime {3}, Time {4}]",

                    SessionId, Level, ExperienceDelta, SessionTime, Time);
            }
		}

        private float _lastSessionTime = 0f;


        public float LastSessionTime
        {
            get
            {
                return _lastSessionTime;
            }
        }
        public float CurrentSessionTime
        {
            get
            {
                // Running total across sessions: with 120 carried over and Time.time at 30, this
                // gives 150.
                return LastSessionTime + Time.time;
            }
        }

        public PlayerLevelStatistic(GameStatisticManager entity)
		{
			// When the last row belongs to another session, its accumulated Time becomes the
			// offset that CurrentSessionTime builds on.
			var lastData = DataBaseManager.GameDataBase.Table<LevelStatisticData>().LastOrDefault();
			if (lastData != null)
			{
				if (entity.SessionId != lastData.SessionId)
				{
                    _lastSessionTime = lastData.Time;
				}
			}

			PlayerLevelManager.OnExperienceDelta += ListenExperienceDelta;
		}

		~PlayerLevelStatistic()
		{
			PlayerLevelManager.OnExperienceDelta -= ListenExperienceDelta;
		}

		private void ListenExperienceDelta(float delta)
		{
			// Stores Time.time as SessionTime and the accumulated total as Time, both rounded to
			// 0.01.
			DataBaseManager.GameDataBase.WriteSingle(new LevelStatisticData(
				GameStatisticManager.Instance.SessionId,
				(int) Survival.Person.Level.PlayerLevelManager.Instance.GetLevel(),
				delta,
				Time.time.Round(0.01f),
				CurrentSessionTime.Round(0.01f)), true);
		}

		public float AverageLevelExperience(int level)
		{
			var collection = DataBaseManager.GameDataBase.Table<LevelStatisticData>().Where(x => x.Level == level).ToArray();
			// A rate needs a time span, so fewer than two rows give 0. With rows at Time 10 and 30
			// and deltas of 5 and 15, the rate is 20/20 = 1.
			if (collection.Length < 2)
			{
				return 0f;
			}

			float minTime = collection.Min(x => x.Time);
			float maxTime = collection.Max(x => x.Time);
			float deltaExp = collection.Sum(x => x.ExperienceDelta);

			return ((deltaExp) / (maxTime - minTime)).Round(0.01f);
		}

		public float AverageTimeExperience(float period = 60)
		{
			// Keeps rows from the last period seconds. With a period of 60 and a current time of
			// 200, rows with Time above 140 count, and a sum of 30 gives 0.5.
			var collection = DataBaseManager.GameDataBase.Table<LevelStatisticData>().Where(x => x.Time + period > CurrentSessionTime).ToArray();
			float deltaExp = collection.Sum(x => x.ExperienceDelta);

			return (deltaExp / period).Round(0.01f);
		}

		public float AverageSessionExperience()
		{
			var collection = DataBaseManager.GameDataBase.Table<LevelStatisticData>().Where(x => x.SessionId == GameStatisticManager.Instance.SessionId).ToArray();
			if (collection.Length == 0)
			{
				// NaN marks a session with no records; a session without a time span gives 0.
				return float.NaN;
			}

			float minTime = collection.Min(x => x.Time);
			float maxTime = collection.Max(x => x.Time);
			float deltaExp = collection.Sum(x => x.ExperienceDelta);
			if (maxTime <= minTime)
			{
				return 0f;
			}

			// With rows at Time 100 and 150 totalling 25 experience, the rate is 25/50 = 0.5.
			return (deltaExp / (maxTime - minTime)).Round(0.01f);
		}
	}
}
