/*
 * Keeps connected building pieces in a three-dimensional jagged grid indexed Elements[x][z][y],
 * while the Vector3 positions passed around are ordered (x, y, z). A grid starts empty or with one
 * seed piece, or it is rebuilt from a SerializableMatrix, or from saved MatrixData rows plus a
 * MatrixPivot. New pieces are placed relative to a root piece already in the grid.
 * ExpandMatrixWithElement grows the grid through ExpandMatrix when the target cell falls outside
 * it, then SetElement writes the piece into as many stacked y cells as its Size.y. Removal clears
 * every cell that holds the piece.
 */
using GALMEZA.Patterns;
using System;
using System.Linq;
using GALMEZA.Plugins.Splunk;
using GALMEZA.Portable.Extensions;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Build.Matrix;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using Object = System.Object;

namespace GALMEZA.Survival.Build {
    /// <summary>
    /// Lets the grid stamp its id onto a piece; 0 is the value BuildObject treats as belonging to
    /// no grid.
    /// </summary>
    public interface IMatrixPart {
        int MatrixId { get; set; }
    }
    
    [Serializable]
    public class Matrix<T> where T : UnityEngine.Component ,IMatrixPart {

        public int Id;
        /// <summary>
        /// Indexed [x][z][y]: blades run along x, rows along z and columns along y.
        /// </summary>
        public T [][][] Elements;
        public Quaternion MatrixRotation;

        public Matrix() {
            Elements = CreateMatrix(1,1,1);
        }

        public Matrix(int id, T item, Quaternion matrixRotation) {
            Id = id;
			
            Elements = CreateMatrix(1, 1, 1);
			 
            Elements = FillMatrixWithElement(item, Elements);
            MatrixRotation = matrixRotation;
        }

        public Matrix(SerializableMatrix sm) {
            Debug.Log("[Matrix] -> Creating new. matrixID: " + sm.matrixID);
            // A matrixID of 0 stops here with Elements left null, which Size reports as zero.
            if (sm.matrixID == 0) return;
            Id = sm.matrixID;
		
            // Dimensions come from the first blade and row, so the saved arrays are taken to be
            // rectangular; cells whose itemID is null or empty stay null.
            Elements = CreateMatrix(sm.PlaceItemsMatrix.Length, sm.PlaceItemsMatrix[0].Length, sm.PlaceItemsMatrix[0][0].Length);
            for (int bladeIndex = 0; bladeIndex < sm.PlaceItemsMatrix.Length; bladeIndex++) {
                for (int rowIndex = 0; rowIndex < sm.PlaceItemsMatrix[bladeIndex].Length; rowIndex++) {
                    for (int columnIndex = 0; columnIndex < sm.PlaceItemsMatrix[bladeIndex][rowIndex].Length; columnIndex++) {
                        if(string.IsNullOrEmpty(sm.itemID[bladeIndex][rowIndex][columnIndex]))
                            continue;
                        var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn("BuildPrimitives/" + GameConveter.GetResourcesPath(sm.itemID[bladeIndex][rowIndex][columnIndex]));
                        go.transform.position = sm.PlaceItemsMatrix[bladeIndex][rowIndex][columnIndex];
                        go.transform.rotation = sm.rotation[bladeIndex][rowIndex][columnIndex];
                        var part =  go.GetComponent<IMatrixPart>();
                        Elements[bladeIndex][rowIndex][columnIndex] = part as T;
                        part.MatrixId = sm.matrixID;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds a saved grid: each saved piece is spawned where it stood, keeps its handler id,
        /// goes back into its cell and is linked again to its root piece.
        /// </summary>
        public Matrix(MatrixPivot pivot, MatrixData[] data, int id) {
            Debug.Log("[Matrix] -> Loading. matrixID: " + id);
            Id = id;
            MatrixRotation = Quaternion.Euler(pivot.EulerRotation);
            var size = pivot.MatrixSize;
            // MatrixSize is ordered (x, y, z) but CreateMatrix takes (x, z, y): a size of (2, 3,
            // 4) gives 2 blades of 4 rows of 3 columns.
            Elements = CreateMatrix(Mathf.RoundToInt(size.x), Mathf.RoundToInt(size.z), Mathf.RoundToInt(size.y));
            // Maps each saved InstanceId to its spawned piece; a repeated InstanceId keeps the
            // later piece.
            var parts = new System.Collections.Generic.Dictionary<int, BuildObject>();
            foreach (var element in data) {
                var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn("BuildPrimitives/" + GameConveter.GetResourcesPath(element.ObjectId));
                go.transform.position = element.ParsedPosition;
                go.transform.rotation = Quaternion.Euler(element.EulerRotation);
                var build = go.GetComponent<BuildObject>();
                if (build == null) {
                    Debug.LogError("[Matrix] No BuildObject on " + element.ObjectId);
                    continue;
                }
                // MatrixId is set before Place and add is false, so loading writes no save row.
                build.MatrixId = id;
                build.InstanceSave.HandlerId = element.InstanceId;
                build.Place(null, false);
                SetElement(element.ParsedMatrixPosition, build);
                parts[element.InstanceId] = build;
            }
            // Runs as a second pass, so a root row listed after its child is already spawned when
            // the link is made; rows whose piece or root was skipped get no link.
            foreach (var element in data) {
                if (parts.TryGetValue(element.InstanceId, out var build) && parts.TryGetValue(element.RootInstanceId, out var root)) {
                    build.Parent = root as BuildData;
                }
            }
        }

        public Vector3 Size {
            get {
                // Reported as (x, y, z) = (blade count, column count, row count), which undoes the
                // [x][z][y] storage order.
                var size = Elements == null ? Vector3.zero : new Vector3(Elements.Length, Elements[0][0].Length, Elements[0].Length);
                return size;
            }
        }
        
        /// <summary>
        /// Parameters follow the storage order x, z, y; all cells start null.
        /// </summary>
        public T [][][] CreateMatrix(int newX, int newZ, int newY) {
            T[][][] tempMatrix = new T[newX][][];
            for (int bladeIndex = 0; bladeIndex < tempMatrix.Length; bladeIndex++) {
                tempMatrix[bladeIndex] = new T[newZ][];
                for (int rowIndex = 0; rowIndex < tempMatrix[bladeIndex].Length; rowIndex++) {
                    tempMatrix[bladeIndex][rowIndex] = new T[newY];
                }
            }
            return tempMatrix;
        }

        public static T[][][] FillMatrixWithElement(T element, T[][][] matrix) {
            for (var bladeIndex = 0; bladeIndex < matrix.Length; bladeIndex++) {
                for (var rowIndex = 0; rowIndex < matrix[bladeIndex].Length; rowIndex++) {
                    for (var columnIndex = 0; columnIndex < matrix[bladeIndex][rowIndex].Length; columnIndex++) {
                        matrix[bladeIndex][rowIndex][columnIndex] = element;
                    }
                }
            }
            return matrix;
        }

        /// <summary>
        /// Grows the grid so that the cell at rootItem plus the delta exists; if it already exists,
        /// nothing changes. Each axis grows by the absolute delta, and on an axis with a negative
        /// delta the old cells move up by that amount so the new space is at index 0. Example: 2
        /// cells along x, root at x 0, xDelta -1: the target -1 is outside, the new length is 3,
        /// old cells shift to 1 and 2, and the target becomes 0.
        /// </summary>
        public void ExpandMatrix(int xDelta, int yDelta, int zDelta, T rootItem) {
            var indexes = Elements.FindIndexes(rootItem);
            if (indexes.Count == 0) {
                Debug.Log("Element not Found " + rootItem);
                return;
            }
            var index = indexes[0];

            int InIndexX = (int) index.x + xDelta;
            int InIndexZ = (int) index.z + zDelta;
            int InIndexY = (int) index.y + yDelta;

            if (Elements.CheckOutOfRange(InIndexX, InIndexY, InIndexZ)) {
                var xSize = Elements.Length+ Mathf.Abs(xDelta);
                var zSize = Elements[0].Length+ Mathf.Abs(zDelta);
                var ySize = Elements[0][0].Length+ Mathf.Abs(yDelta);
                T[][][] tempMatrix = CreateMatrix(xSize, zSize, ySize);
                
                int deltaX = 0;
                if (xDelta<0) {
                    // A negative delta times its sign is its absolute value, e.g. -2 * -1 = 2.
                    deltaX = xDelta*Math.Sign(xDelta);
                }
                int deltaZ = 0;
                if (zDelta<0) {
                    deltaZ = zDelta*Math.Sign(zDelta);
                }
                int deltaY = 0;
                if (yDelta<0) {
                    deltaY = yDelta*Math.Sign(yDelta);
                }
                
                for (var bladeIndex = 0; bladeIndex < Elements.Length; bladeIndex++) {
                    for (var rowIndex = 0; rowIndex < Elements[bladeIndex].Length; rowIndex++) {
                        for (var columnIndex = 0; columnIndex < Elements[bladeIndex][rowIndex].Length; columnIndex++) {
                            tempMatrix[bladeIndex + deltaX][rowIndex + deltaZ][columnIndex + deltaY] =
                                Elements[bladeIndex][rowIndex][columnIndex];
                        }
                    }
                }
                Elements = tempMatrix;
            }
        }

        /// <summary>
        /// Axis order follows storage: x is checked against mas.Length, z against mas[0].Length and
        /// y against mas[0][0].Length, so a non-empty rectangular grid is assumed.
        /// </summary>
        public static bool CheckOutOfRange(int x, int y, int z, T[][][] mas) {
            if (x < 0 || z < 0 || y < 0) {
                return true;
            }

            if (mas.Length - 1 < x) {
                return true;
            }

            if (mas[0].Length - 1 < z) {
                return true;
            }

            if (mas[0][0].Length - 1 < y) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A piece taller than one cell needs Size.y - 1 extra cells of growth toward yDelta, and
        /// the root is looked up again afterwards because downward growth moves it. Example: root
        /// at y 0 in a grid one cell tall, yDelta -1, Size.y 3: growY is -3, the grid becomes 4
        /// tall with the root at y 3, finalY is 0 and SetElement fills 0 to 2. With yDelta 1, growY
        /// is 3 and finalY is 1, filling 1 to 3.
        /// </summary>
        public void ExpandMatrixWithElement(int xDelta, int yDelta, int zDelta, T newItem, T rootItem) {
            if (zDelta == 0 && xDelta == 0 && yDelta == 0) {
                // A zero offset would point at the root's own cell.
                throw new Exception("No delta");
            }
            Debug.Log("[MatrixManager] Expand Delta: " + xDelta  + "," + yDelta + "," +zDelta);
            Vector3 size = Vector3.zero;
            var build = newItem as BuildObject;
            if (build) {
                size = build.Size;
            }
            // The clamp keeps extraY at 0 for a Size.y of 1 or less, and the int cast drops any
            // fraction.
            int extraY = (int) Mathf.Clamp( size.y -1, 0,size.y-1);
            int growY = yDelta < 0 ? yDelta - extraY : yDelta + extraY;
            ExpandMatrix(xDelta, growY, zDelta, rootItem);
            var indexes = Elements.FindIndexes(rootItem);
            // A missing root is only logged; FirstOrDefault then yields Vector3.zero as the index.
            if (indexes.Count == 0) {
                SingletonMonoBehaviour<SplunkController>.Instance.LogException("[Matrix] Cant Find Root","New Object: "+newItem + " Root Object: " + rootItem.gameObject.name);
            }
            var index = indexes.FirstOrDefault();

            int finalX = (int) index.x + xDelta;
            int finalY = (int) index.y + (yDelta < 0 ? growY : yDelta);
            int finalZ = (int) index.z + zDelta;
            
            Debug.Log("finalX _ " + finalX + "; finalY _ "+ finalY + "; finalZ _ " +finalZ);
            // Only the base cell is tested; if it is taken, placement stops after the grid and the
            // position are logged.
            if (Elements[Mathf.Abs(finalX)][Mathf.Abs(finalZ)][Mathf.Abs(finalY)] != null) {
                SingletonMono<MatrixManager>.Instance.PrintMatrix(this);
                Debug.Log("Final Pos [" + Mathf.Abs(finalX) + " "+Mathf.Abs(finalY)+" " + Mathf.Abs(finalZ) + "]" );
                SingletonMonoBehaviour<SplunkController>.Instance.LogException("[Matrix] Try to change existing" ,"Final Pos [" + Mathf.Abs(finalX) + " "+Mathf.Abs(finalY)+" " + Mathf.Abs(finalZ) + "]");
                return;
            }
            SetElement(new Vector3(finalX, finalY, finalZ), build);
        }

        /// <summary>
        /// Writes build into Size.y cells upward from matrixPosition; a Size.y of 2.5 writes three
        /// cells (i = 0, 1, 2). Cells outside the grid are logged and skipped, and the rest are
        /// still written.
        /// </summary>
        public void SetElement(Vector3 matrixPosition, BuildObject build) {
            Debug.Log("[Matrix] SetElement " +matrixPosition);
            for (int i = 0; i < build.Size.y; i++)
            {
                if (!Elements.CheckOutOfRange((int)matrixPosition.x, (int)matrixPosition.y + i, (int)matrixPosition.z)) {
                    Elements[(int) matrixPosition.x][(int) matrixPosition.z][(int) matrixPosition.y + i] = build as T;
                }
                else {
                    Debug.LogError("[Matrix] Out Of Range! | Matrix Size:" + Size + " | Incert Position:" + matrixPosition + i);
                    SingletonMonoBehaviour<SplunkController>.Instance.LogException(string.Format("[Out Of Range] Insert ({0},{1},{2}), i: {3}; )",matrixPosition.x,matrixPosition.z,matrixPosition.y, i) ,string.Empty);
                }
            }
        }
		
        public void RemoveElement(T element) {
            ReplaceElement(element, null);
        }
		
        /// <summary>
        /// Every cell holding element is replaced, so a piece spanning several y cells is cleared
        /// in all of them.
        /// </summary>
        public void ReplaceElement(T element, T replace) {
            var indexes = Elements.FindIndexes(element);
            for (int i = 0; i < indexes.Count; i++) {
                Elements[(int) indexes[i].x][(int) indexes[i].z][(int) indexes[i].y] = replace;
            }
        }

        /// <summary>
        /// Logs one line per blade: its index followed by each cell's world position or NULL, with
        /// the rows run together in order.
        /// </summary>
        public void OutPut(T [][][] matrix) {
            for (int bladeIndex = 0; bladeIndex < matrix.Length; bladeIndex++) {
                string tempData = bladeIndex.ToString();
                for (int rowIndex = 0; rowIndex < matrix[bladeIndex].Length; rowIndex++) {
                    for (var columnIndex = 0; columnIndex < matrix[bladeIndex][rowIndex].Length; columnIndex++) {
                        tempData += "\t\t" + (matrix.GetElement(bladeIndex, rowIndex, columnIndex) != null
                            ? matrix[bladeIndex][rowIndex][columnIndex].transform.position.ToString() : "NULL");
                    }
                }
                Debug.Log(tempData);
            }
        }

        public override string ToString() {
            // Elements.Length counts only the x blades, not the cells.
            return string.Format("Id: {0} , Elements.Count: {1} ", Id, Elements.Length);
        }
        
    }

}
