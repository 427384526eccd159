/*
 * Holds a connection point's build type, transform and offset, with name kept equal to the type's
 * text by both the setter and the constructor.
 */
using System;
using UnityEngine;

namespace GALMEZA.Survival.Build {
    
    [Serializable] public class ConnectionDot {
        private string name;
        public BuildType _buildType;
        public BuildType BuildType {
            get => _buildType;
            set {
                _buildType = value;
                name = _buildType.ToString();
            }
        }
        public Transform BuildTransform;
        public Vector3 Delta;

        public ConnectionDot() {
            name = _buildType.ToString();
        }
    }
    
    
}
