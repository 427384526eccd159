/*
 * Describes one saved grid piece: a SerialObject row extended with its grid id, its root piece's
 * instance id and its cell index, with vectors kept as text.
 */
using GALMEZA.Patterns;
using GALMEZA.Survival.DataBase.GameClasses.Build;
using SQLite4Unity3d;
using UnityEngine;

namespace GALMEZA.Survival.Build.Matrix {
    public class MatrixData : SerialObject {

        public MatrixData() {
            ObjectId = string.Empty;
            MatrixId = 0;
            Rotation = string.Empty;
            Position = string.Empty;
            MatrixPosition = string.Empty;
        }
        
        public MatrixData(int matrixId, string objectId, Vector3 position, Vector3 eulerRotation, string matrixPosition, int instanceId, int rootInstanceId ) {
            ObjectId = objectId;
            MatrixId = matrixId;
            InstanceId = instanceId;
            RootInstanceId = rootInstanceId;
            // Vectors are stored with three decimals, e.g. (1, 2, 3) becomes "(1.000, 2.000,
            // 3.000)".
            Rotation = eulerRotation.ToString("F3");
            Position = position.ToString("F3");
            MatrixPosition = matrixPosition;
        }

        public int RootInstanceId { get; set; }

        public int MatrixId { get; set; }
        public string MatrixPosition { get; private set; }

        private Vector3 _matrixPosition;

        /// <summary>
        /// Ignore keeps this out of the table's columns. The string is parsed on first read and
        /// cached, but Vector3.zero doubles as "not parsed", so the cell (0,0,0) is parsed again on
        /// every read. The setter changes only the cache, not MatrixPosition.
        /// </summary>
        [Ignore]
        public Vector3 ParsedMatrixPosition {
            get {
                if (_matrixPosition==Vector3.zero) {
                    _matrixPosition = MatrixPosition.ToVector(Vector3.zero);
                }
                return _matrixPosition;
            }
            set { _matrixPosition = value; }
        }
        
        public override string ToString()
        {
            return $"[MatrixData] InstanceId {InstanceId}, ObjectId {ObjectId}, MatrixId {MatrixId}";
        }
        
    }
}
