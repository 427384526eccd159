// Stand-in for UnityEngine's Vector4: four serialized floats.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
