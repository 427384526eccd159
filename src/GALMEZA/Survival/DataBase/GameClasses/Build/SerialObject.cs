/*
 * Stores a placed object as an SQLite row keyed by InstanceId, holding its object id plus position
 * and Euler rotation as text rounded to three decimals. EulerRotation and ParsedPosition parse
 * that text back into vectors on first read and cache the result.
 */
using GALMEZA.Patterns;
using UnityEngine;
using SQLite4Unity3d;

namespace GALMEZA.Survival.DataBase.GameClasses.Build
{
    public class SerialObject
    {
        private Vector3 _eulerRotation;
        private Vector3 _parsedPosition;

        /// <summary>
        /// The parameterless constructor lets the SQLite mapper create instances when reading rows.
        /// </summary>
        public SerialObject() { }
        public SerialObject(int instanceId, string objectId, GameObject gameObject)
        {
            InstanceId = instanceId;
            ObjectId = objectId;
            // F3 keeps three decimals, so a position of (1.23456, 0, 2) is stored as (1.235,
            // 0.000, 2.000).
            Rotation = gameObject.transform.rotation.eulerAngles.ToString("F3");
            Position = gameObject.transform.position.ToString("F3");
        }

        public SerialObject(int instanceId, string objectId, Vector3 position, Vector3 eulerAngles)
        {
            InstanceId = instanceId;
            ObjectId = objectId;
            Rotation = eulerAngles.ToString("F3");
            Position = position.ToString("F3");
        }

        public SerialObject(int instanceId, string objectId, Vector3 position, Quaternion rotation)
        {
            InstanceId = instanceId;
            ObjectId = objectId;
            // The quaternion is stored as the Euler angles, in degrees, that Unity's eulerAngles
            // returns.
            Rotation = rotation.eulerAngles.ToString("F3");
            Position = position.ToString("F3");
        }

        [PrimaryKey] public int InstanceId { get; set; }
        public string ObjectId { get; set; }
        public string Rotation { get; protected set; }
        public Vector3 EulerRotation
        {
            get
            {
                // A zero vector marks the cache as empty, so a real zero value is parsed again on
                // every read, though the result stays correct; once a non-zero value is cached it
                // is kept.
                if (_eulerRotation == Vector3.zero)
                    _eulerRotation = Rotation.ToVector();
                return _eulerRotation;
            }
        }

        public string Position { get; protected set; }
        public Vector3 ParsedPosition
        {
            get
            {
                if (_parsedPosition == Vector3.zero)
                    _parsedPosition = Position.ToVector();
                return _parsedPosition;
            }
        }
    }
}
