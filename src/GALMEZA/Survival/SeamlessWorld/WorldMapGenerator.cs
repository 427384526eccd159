/*
 * Holds edit-mode settings for generating world map scenes: two generation toggles, a scale, a
 * ground height, segment and object lists, and path constants for the scene folder and the XML map
 * config. It defines no methods, so these fields have no effect on their own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GALMEZA.Patterns;


namespace GALMEZA.Survival.SeamlessWorld {
    [ExecuteInEditMode]
    public class WorldMapGenerator : MonoBehaviour {
        [Tooltip("ISLAND PARTS TO SCENE"), SerializeField]
        private bool generateScenes = false;
        [Tooltip("FULL ISLAND TO SCENE"), SerializeField]
        private bool CreateScenes = false;
        [Header("Not Works")]
        public int segmentScale = 100;
        public float groundZero = -9.99f;
        private List<SeamlessWorld> worldSegments = new List<SeamlessWorld>();
        [SerializeField] private List<GameObject> woldGameObjects = new List<GameObject>();
        public const string path = "Assets/_Scenes/WorldMap/";
        /// <summary>
        /// StreamingAssets is copied into builds unchanged.
        /// </summary>
        public const string CONFIG_SAVE_PATH = "Assets/StreamingAssets/globalMap.xml";
    }
}
