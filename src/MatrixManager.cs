/*
 * A singleton that owns the build matrices. It creates a matrix for a new root piece, finds
 * matrices by id, and can draw any cell grid as primitives for debugging. The placement and save
 * code in the other MatrixManager parts work through MatrixList and FindMatrixById.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using GALMEZA.Patterns;

using GALMEZA.Portable;
using GALMEZA.Survival.Build;

using GALMEZA.Survival.Build.Matrix;
using GALMEZA.Survival.SaveLoadModule;

using UnityEngine;

public partial class MatrixManager : SingletonMono<MatrixManager>
{
    public const int MATRIX_SIZE_Y = 3;
    public const int WORLD_SIZE_Y = 4;

    /// <summary>
    /// Every live matrix. The save code walks this list, and the load code clears and refills it.
    /// </summary>
    public List<Matrix<BuildObject>> MatrixList = new List<Matrix<BuildObject>>();

    /// <summary>
    /// Uses the root piece's Unity instance id as the matrix id and writes it back to the piece, so
    /// later placements can reach this matrix through the piece's MatrixId.
    /// </summary>
    public Matrix<BuildObject> NewMatrix(BuildData placeItem)
    {
        Matrix<BuildObject> newM = new Matrix<BuildObject>(placeItem.GetInstanceID(), placeItem, placeItem.transform.rotation);
        Debug.LogWarning("[MatrixManager] Creating New Matrix: " + placeItem.GetInstanceID());
        
        placeItem.MatrixId = placeItem.GetInstanceID();
        
        MatrixList.Add(newM);

        return newM;
    }

    /// <summary>
    /// A linear search that returns the first matrix with the id, or null when none matches.
    /// </summary>
    public Matrix<BuildObject> FindMatrixById(int id)
    {
        for (int i = 0; i < MatrixList.Count; i++)
        {
            if (MatrixList[i].Id == id)
            {
                return MatrixList[i];
            }
        }

        return null;
    }


    //List Debug Prims
    static List<GameObject> debugPrimitives = new List<GameObject>(10);
    /// <summary>
    /// Destroys the primitives from the previous call, then spawns one primitive per non-null cell,
    /// with its shape chosen by BuildType. The static list keeps them between calls, so each redraw
    /// replaces the last one.
    /// </summary>
    public static void Build<T>(T[][][] matrix) where T : BuildObject
    {
        foreach (GameObject prim in debugPrimitives)
        {
            Destroy(prim);
        }
        debugPrimitives.Clear();


        for (int z = 0; z < matrix.Length; z++)
        {
            for (int y = 0; y < matrix[z].Length; y++)
            {
                for (int x = 0; x < matrix[z][y].Length; x++)
                {
                    GameObject debugPrim = null;
                    if (matrix[z][y][x] != null)
                    {
                        switch (matrix[z][y][x].BuildType)
                        {
                            case BuildType.Null:
                                debugPrim = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                break;
                            case BuildType.Foundation:
                                debugPrim = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                break;
                            case BuildType.Floor:
                                debugPrim = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                break;
                            case BuildType.Wall:
                                debugPrim = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                                break;
                            case BuildType.Stairs:
                                debugPrim = GameObject.CreatePrimitive(PrimitiveType.Quad);
                                break;
                            case BuildType.Pole:
                                debugPrim = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                                break;
                            case BuildType.Roof:
                                debugPrim = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                break;
                            default:
                                debugPrim = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                Debug.Log("Type not found. " + matrix[z][y][x].BuildType);
                                break;
                        }

                        debugPrimitives.Add(debugPrim);
                        // Indexes are read as matrix[z][y][x] but placed at (y, x, z), so the cell
                        // at [2][1][0] appears at (1, 0, 2).
                        debugPrim.transform.position = new Vector3(y, x, z);
                    }
                }
            }
        }
    }
    public void PrintMatrix<T>(Matrix<T> matrix) where T : Component, IMatrixPart
    {
    }
}
