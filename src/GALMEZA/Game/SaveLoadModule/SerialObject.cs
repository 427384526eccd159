/*
 * Captures a GameObject's world position and rotation, a prefab name and an optional extra string
 * in serializable fields. Nested classes store Unity vectors, quaternions and colors as separate
 * floats and rebuild the Unity values on read. The public properties hand those rebuilt values
 * back.
 */
using UnityEngine;

namespace GALMEZA.Game.SaveLoadModule
{
    [System.Serializable]
    public class SerialObject
    {
        [SerializeField] private string _path;

        [SerializeField] private string extendedInfo;
        [SerializeField] private SerialVector position;
        [SerializeField] private SerialQuaternion rotation;
        public string objectType;


        public SerialObject(GameObject obj, string prefabName, string extendedString = null) {

            // Null when no extended string is given; getExtendedInfo returns it as stored.
            extendedInfo = extendedString;
            position = new SerialVector(obj.transform.position);
            rotation = new SerialQuaternion(obj.transform.rotation);
            // The prefab name is stored in _path and read back through ObjectName.
            _path = prefabName;
        }


        public string getExtendedInfo() {
            return extendedInfo;
        }

        public string ObjectName => _path;

        /// <summary>
        /// A new Vector3 is built from the stored floats on each read.
        /// </summary>
        public Vector3 Position => position.GetPosition();

        public Quaternion Rotation => rotation.GetRotation();

        [System.Serializable]
        public class SerialColor
        {
            [SerializeField] private readonly float R;
            [SerializeField] private readonly float G;
            [SerializeField] private readonly float B;
            [SerializeField] private readonly float A;

            public SerialColor(Color color) {
                R = color.r;
                G = color.g;
                B = color.b;
                A = color.a;
            }


            public Color GetColor() {
                return new Color(R, G, B, A);
            }
        }

        [System.Serializable]
        public class SerialVector
        {
            [SerializeField] float X;
            [SerializeField] float Y;
            [SerializeField] float Z;


            public SerialVector(Vector3 pos) {
                X = pos.x;
                Y = pos.y;
                Z = pos.z;
            }


            public Vector3 GetPosition() {
                return new Vector3(X, Y, Z);
            }
        }

        [System.Serializable]
        public class SerialQuaternion
        {
            [SerializeField] float W;
            [SerializeField] float X;
            [SerializeField] float Y;
            [SerializeField] float Z;


            public SerialQuaternion(Quaternion qua) 
            {
                W = qua.w;
                X = qua.x;
                Y = qua.y;
                Z = qua.z;
            }


            public Quaternion GetRotation() 
            {
                // Quaternion's constructor takes x, y, z, w in that order, so W goes last here
                // although it is stored first.
                return new Quaternion(X, Y, Z, W);
            }
        }
    }
}
