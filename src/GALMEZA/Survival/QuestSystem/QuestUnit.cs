/*
 * Runtime copy of a quest configuration that adds a state and change notifications. SetState
 * raises both update events on every call, even when the state is unchanged. Progress, title,
 * phrase and reward text are read from the copied data. Equality and hashing use only the ID, so
 * two units built from the same config compare equal.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Survival.QuestSystem.Configuration;
using System.Text;

namespace GALMEZA.Survival.QuestSystem
{
	public class QuestUnit : QuestConfig, IEquatable<QuestUnit>
	{
		public event Action OnValuesUpdate;
		public event Action<QuestUnit> OnValuesUpdateUnit;

		public QuestState State { get; private set; }

		/// <summary>
		/// The condition list and both dictionaries are copied into new containers, but the
		/// conditions themselves and the Rewards list are shared with the config. The initial
		/// SetState runs before anyone can subscribe, so it notifies nobody.
		/// </summary>
		public QuestUnit(QuestConfig config)
		{
			ID = config.ID;
			Conditions = new List<QuestCondition>(config.Conditions);
			IsRepeatable = config.IsRepeatable;
			Rewards = config.Rewards;
            AdditionalData = new Dictionary<string, string>(config.AdditionalData);
            LocalizationKeys = new Dictionary<string, string>(config.LocalizationKeys);
            SetState(QuestState.New);
        }

        /// <summary>
        /// Averages over all conditions, counting those without "progress_percent" as zero. For
        /// example, values "50" and "100" on two of three conditions give 150 / 3 = 50. With no
        /// conditions the float division 0/0 yields NaN.
        /// </summary>
        public float GetProgress()
        {
            float result = 0f;

            foreach (QuestCondition condition in Conditions)
            {
                if (condition.AdditionalData.ContainsKey("progress_percent"))
                {
                    result += float.Parse(condition.AdditionalData["progress_percent"]);
                }
            }

            result = result / Conditions.Count;

            return result;
        }

		public string GetTitle()
		{
			return GetLocalizationText("Title");
		}

		public string GetPhrase()
		{
			return GetLocalizationText("Phrase");
		}

		/// <summary>
		/// Falls back to the key itself, such as "Title", when no localization entry exists.
		/// </summary>
		private string GetLocalizationText(string key)
		{
			string result = string.Empty;

			if (!LocalizationKeys.TryGetValue(key, out result))
			{
				result = key;
			}

			return result;
		}

		/// <summary>
		/// Only the presence of the "c_complete" entry counts; its value is ignored.
		/// </summary>
		public bool IsComplete(QuestCondition condition)
		{
			return condition.AdditionalData.ContainsKey("c_complete");
		}

		public string GetInfo()
		{
			return string.Empty;
		}

		/// <summary>
		/// Joins each reward's info with newlines and adds none after the last. An empty reward
		/// list gives an empty string.
		/// </summary>
		public string GetRewardInfo()
		{
			StringBuilder builder = new StringBuilder();

			for (int i = 0; i != Rewards.Count; ++i)
			{
				builder.Append(Rewards[i].GetInfo());
				if (i < Rewards.Count - 1)
				{
					builder.Append("\n");
				}
			}

			return builder.ToString();
		}

		public void UpdateProgress()
		{
			SetState(QuestState.InProgress);
		}

		public void SetState(QuestState state)
		{
			State = state;
			RaiseOnValuesUpdate();
			RaiseOnValuesUnitUpdate();
		}

		private void RaiseOnValuesUpdate()
		{
			if (OnValuesUpdate != null)
			{
				OnValuesUpdate();
			}
		}

		private void RaiseOnValuesUnitUpdate()
		{
			if (OnValuesUpdateUnit != null)
			{
				OnValuesUpdateUnit(this);
			}
		}

		/// <summary>
		/// The casts to object avoid calling this operator recursively during the null checks.
		/// </summary>
		public static bool operator == (QuestUnit first, QuestUnit second)
		{
			if (System.Object.ReferenceEquals(first, second)) { return true; }
			if ((object)first == null || (object)second == null) { return false; }
			return first.ID == second.ID;
		}

		public static bool operator !=(QuestUnit first, QuestUnit second)
		{
			return !(first == second);
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			QuestUnit unit = obj as QuestUnit;
			if ((System.Object)unit == null) return false;
			return ID == unit.ID;
		}

		public bool Equals(QuestUnit obj)
		{
			if ((object)obj == null) return false;
			return ID == obj.ID;
		}

		public override int GetHashCode()
		{
			return ID.GetHashCode();
		}
	}
}
