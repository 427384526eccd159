using System;
using UnityEngine;

namespace GALMEZA.Portable.Extensions
{
    /// <summary>
    /// An object with a direction set in the inspector, e.g. a joint part and the way it faces.
    /// </summary>
    [Serializable]
    public class GameObjectVector3Pair
    {
        public GameObject first;
        public Vector3 second;
    }
}
