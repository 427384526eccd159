/*
 * A game event whose condition holds until it is demoted; the demoted flag is kept in PlayerPrefs
 * as the presence of one key, so it survives restarts.
 */
using UnityEngine;

namespace GALMEZA.Survival.Events
{
    public class GlobalMapGameEvent : SimpleGameEvent
    {
        public const string GLOBAL_MAP_KEY = "GLOBAL_MAP_KEY";

        public GameObject[] prefabs;
        public Transform[] locations;

        public bool IsDemoted
        {
            get => PlayerPrefs.HasKey(GLOBAL_MAP_KEY);
            set
            {
                // Only the key's presence is read, so the stored value does not matter.
                if (value)
                    PlayerPrefs.SetString(GLOBAL_MAP_KEY, string.Empty);
                else
                    PlayerPrefs.DeleteKey(GLOBAL_MAP_KEY);
            }
        }

        public override bool InCondition()
        {
            return !IsDemoted;
        }
    }
}
