/*
 * Tracks the player's experience as one float and turns it into a fractional level through a fixed
 * quadratic curve. Experience from environment objects goes through AddExperience. Its Experience
 * setter raises the delta and, when the whole level changes, the level-up event; AddExperience
 * then raises the added amount and the new fractional level. The value is written under one key on
 * save and restored on load without events, after which the load-finished callback pushes the
 * level to listeners.
 */
using System;
using GALMEZA.Reusable.Scriptable;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.Craft;


using UnityEngine;
using GALMEZA.Portable.Singletons;

namespace GALMEZA.Survival.Person.Level
{
    public class LevelDot
    {
        public LevelDot()
        {

        }

        public LevelDot(float level, float value)
        {
            Level = level;
            Value = value;
        }

        public float Level { get; set; }
        public float Value { get; set; }

        /// <summary>
        /// Converts to a Keyframe with Level as time and Value as value, so dots can serve directly
        /// as curve keys.
        /// </summary>
        public static implicit operator Keyframe(LevelDot dot)
        {
            return new Keyframe(dot.Level, dot.Value);
        }
    }

    public class PlayerLevelManager : SingletonMonoBehaviour<PlayerLevelManager>
    {
        private float _experience;
        public float Experience
        {
            get { return _experience; }
            set
            {

                // Whole levels are compared by truncating the fractional level, so OnLevelUp fires
                // once per boundary crossed, in either direction, carrying the new whole level.
                int pre = (int)GetLevel(_experience);

                if (OnExperienceDelta != null)
                    OnExperienceDelta(value - _experience);

                _experience = value;

                int post = (int)GetLevel(_experience);
 
                if (post != pre)
                {
                    if (post == 0)
                    {
                        Debug.LogError(("post == 0"));
                        
                    }
                    if (OnLevelUp != null)
                        OnLevelUp(post);
                }

            }
        }

        public float ExperienceRate
        {
            get { return 1; }
        }

        #region CONST
        public const string EXPERIENCE_KEY = "EXPERIENCE";
        #endregion


        #region Events
        /// <summary>
        /// Each event starts with a no-op handler, so it is non-null even with no subscribers.
        /// </summary>
        public static event Action<float> OnLevelUp = (a) => { };
        public static event Action<float> OnLevelUpdate = (a) => { };
        public static event Action<float> OnLevelChanged = (a) => { };
        public static event Action<float> OnExperienceAdd = (a) => { };
        public static event Action<float> OnExperienceDelta = (a) => { };
        #endregion 

        public void AddExperience(float value)
        {
            Experience += value * ExperienceRate;

            if (OnExperienceAdd != null)
                OnExperienceAdd(value * ExperienceRate);

            if (OnLevelUpdate != null)
                OnLevelUpdate(GetLevel(_experience));


        }

        public void OnEnable()
        {
            SaveController.OnSave += Serialize;
            SaveController.OnLoad += Deserialize;
            SaveController.OnLoadFinished += UpdateUI;
            CraftManager.OnItemTaked += (x) => { };
            Environment.EnvironmentObject.OnAddExperience += ListenEnvironmentExperience;
        }

     

        private void OnDisable()
        {
            SaveController.OnSave -= Serialize;
            SaveController.OnLoad -= Deserialize;
            SaveController.OnLoadFinished -= UpdateUI;
            Environment.EnvironmentObject.OnAddExperience -= ListenEnvironmentExperience;
        }


        void ListenEnvironmentExperience(float value)
        {
            Debug.Log($"[PlayerLevel] ListenEnvironmentExperience {value}");
            AddExperience(value);
        }

        private void Serialize(int id)
        {
            DataBasePrefs.WriteKey(EXPERIENCE_KEY, Experience);
        }

        private void Deserialize(int id)
        {
            // A SafePlayerPrefs key with the slot id appended is read and then deleted, so it is
            // consumed only once. The largest of it, the current value and the DataBasePrefs value
            // is kept. _experience is assigned directly, bypassing the setter's events.
            if (SafePlayerPrefs.HasKey(EXPERIENCE_KEY + id))
            {
                _experience = SafePlayerPrefs.GetFloat(EXPERIENCE_KEY + id, 0);
                SafePlayerPrefs.DeleteKey(EXPERIENCE_KEY + id);
            }
           

            float savedExperience = DataBasePrefs.GetKey<float>(EXPERIENCE_KEY);
            _experience = savedExperience > _experience ? savedExperience : _experience;
        }

        public void UpdateUI()
        {
            float value = GetLevel(Experience);
            if (OnLevelUpdate != null)
                OnLevelUpdate(value);

        }


        #region Calculatuions

        public float GetExpToNextLevel(int experience)
        {
            // The level here comes from the stored experience, not the argument; the result is the
            // argument's fraction of the way from that level's threshold to the next.
            float l = (int)GetLevel(_experience);
            return (experience - ExpToLevel(l)) / (ExpToLevel(l + 1) - ExpToLevel(l));
        }

        /// <summary>
        /// Experience needed to reach a level: 0 up to level 1, then 30·(0.3·(L−1)² + L) − 30, so
        /// level 2 needs 39 and level 3 needs 96.
        /// </summary>
        public float ExpToLevel(float level)
        {
            return
                level <= 1 ?
                0 :
                30 * (0.3f * Mathf.Pow(level - 1, 2) + level) - 30;
        }

        public float GetLevel(float _experience = -1)
        {

            // -1 means "use the current Experience", so a literal -1 cannot be evaluated as an
            // amount.
            if (_experience == -1)
            {
                _experience = Experience;
            }

            float level = 0;
            // Counts the whole levels whose threshold is reached, then adds the fraction towards
            // the next. With 50 experience the loop stops at 2 and adds (50−39)/(96−39), giving
            // about 2.19; zero experience gives level 1.
            while (_experience >= ExpToLevel(level + 1))
            {
                level++;
            }

            level += (_experience - ExpToLevel(level)) / (ExpToLevel(level + 1) - ExpToLevel(level));

            return level;
        }

        #endregion

    }
}
