/*
 * Holds an array of SerialObject records as one serializable object, keeping the given array
 * reference.
 */
using UnityEngine;

namespace GALMEZA.Game.SaveLoadModule
{
    [System.Serializable]
    public class SerialArray
    {
        public SerialObject[] SerialObjects;

        public SerialArray(SerialObject[] objects) {
            SerialObjects = objects;
        }
    }
}
