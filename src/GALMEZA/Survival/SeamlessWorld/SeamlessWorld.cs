/*
 * Describes one world segment scene: its name, root position and size. Assigning Root or Size
 * parses the string into IslandRoot or IslandSize through Base.ToVector, falling back to
 * default(Vector3). Assigning the vectors directly leaves the strings unchanged.
 * LocationManager_v2 uses x for segment offset and range.
 */
using System;
using UnityEngine;

namespace GALMEZA.Survival.SeamlessWorld
{
    [Serializable]
    public class SeamlessWorld
    {
        public string _sceneName;

        private string _root;

        public Vector3 IslandRoot;

        private string _size;

        public Vector3 IslandSize;

        public string SceneName
        {
            get { return _sceneName; }
            set { _sceneName = value; }
        }

        public string BundleName
        {
            // A null SceneName makes this throw NullReferenceException.
            get { return SceneName.ToLower(); }
        }

        public string Root
        {
            get { return _root; }
            set
            {
                IslandRoot = GALMEZA.Patterns.Base.ToVector(value, default(Vector3));
                _root = value;
            }
        }

        public string Size
        {
            get { return _size; }
            set
            {
                IslandSize = GALMEZA.Patterns.Base.ToVector(value, default(Vector3));
                _size = value;
            }
        }

        public int x
        {
            // The cast truncates, so a size of 50.9 gives 50.
            get { return (int)IslandSize.x; }
        }

        public int z
        {
            get { return (int)IslandSize.z; }
        }

        public bool IsBundle { get; set; }
    }
}
