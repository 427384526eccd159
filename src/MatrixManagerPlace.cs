/*
 * Edits a matrix as pieces are placed, replaced or removed, and keeps the remaining pieces
 * supported. A placement either starts a new matrix from a root BuildData or grows the root's
 * matrix at a carcass dot offset, after which the joints between the piece and its side neighbours
 * are hidden. Removal starts a cascade: FindDependencies gets the pieces resting on the removed
 * one, and IsStable checks each against the cells beneath it. DropDownElement then drops or
 * destroys each unsupported piece, and MoveDependencies repeats this for whatever rested on it.
 */
using GALMEZA.Portable;
using GALMEZA.Survival.Build;
using GALMEZA.Survival.Build.Extensions;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MatrixManager
{
    /// <summary>
    /// With no carcass dot or no root, the piece can only start its own matrix, and only a
    /// BuildData can do so. Anything else is logged and recorded in no matrix.
    /// </summary>
    public void NewElement(BuildData rootItem, BuildObject placeItem, CarcassDot dot)
    {
        if (dot == null)
        {
            Debug.LogWarning("[MatrixManager] CREATE NEW MATRIX! NO CarcassDot");
        }

        Matrix<BuildObject> matrix = null;

        if (dot == null || rootItem == null)
        {
            if (placeItem as BuildData)
                NewMatrix(placeItem as BuildData);
            else
                Debug.LogWarning("[MatrixManager] CANT CREATE NEW MATRIX! NO DATA");
            
            
            return;
        }

        
        


        matrix = FindMatrixById(rootItem.MatrixId);

        // The dot's MatrixLocalDelta components are truncated to ints before being passed as the
        // offset from the root.
        matrix.ExpandMatrixWithElement((int)dot.MatrixLocalDelta.x, (int)dot.MatrixLocalDelta.y, (int)dot.MatrixLocalDelta.z, placeItem, rootItem);

        // Runs after the piece is written into the grid, so FindIndexes finds its new cell and the
        // joints around it are hidden.
        InitialzeElement(matrix, placeItem, rootItem);
    }

    /// <summary>
    /// An element not found in the grid gets Vector3.zero from FirstOrDefault, so its joints are
    /// hidden as if it sat in the origin cell.
    /// </summary>
    public void InitialzeElement(Matrix<BuildObject> matrix, BuildObject element, BuildData root)
    {
        Vector3 position = matrix.Elements.FindIndexes(element).FirstOrDefault();

        DeactivateCombines(matrix, element, position);

        element.Parent = root;

        element.MatrixId = matrix.Id;
    }

    /// <summary>
    /// Removes the piece with no stability cascade. DeleteElementWithDependencies is the form that
    /// also drops unsupported pieces.
    /// </summary>
    public void DeleteElement(BuildObject placeItem)
    {
        FindMatrixById(placeItem.MatrixId).RemoveElement(placeItem);
    }

    //Replace
    public void ReplaceElementWith(BuildObject placedObject, BuildObject replaceWith)
    {
        var matrix = FindMatrixById(placedObject.MatrixId);
        if (matrix == null)
        {
            Debug.LogError("NO MATRIX WTF " + placedObject.MatrixId + " " + placedObject.gameObject.name);
            return;
        }
        matrix.ReplaceElement(placedObject, replaceWith);

        // The replacement inherits the old piece's parent, because placedObject.Parent is passed
        // as the root.
        InitialzeElement(matrix, replaceWith, placedObject.Parent);

        PrintMatrix(matrix);
    }


    //Delete
    public void DeleteElementWithDependencies(BuildObject buildObject, Matrix<BuildObject> matrix = null)
    {
        if(buildObject.MatrixId == 0)
        {
            //Data Is not Initialized
            return;
        }

        if (matrix == null)
            matrix = FindMatrixById(buildObject.MatrixId);

        if (matrix == null)
        {
            return;
        }

        //To Find Dependencies
        Vector3 buildDataElementPosition = matrix.Elements.FindIndexes(buildObject).FirstOrDefault();

        //Remove

        matrix.RemoveElement(buildObject);

        // Uses the position read before RemoveElement, while the piece was still in the grid, to
        // find what rested on it.
        MoveDependencies(buildObject, buildDataElementPosition, matrix);

        PrintMatrix(matrix);
    }

    /// <summary>
    /// Makes two passes over the root's carcass dots. The first removes and destroys each non-root
    /// piece at a dot cell that fails IsStable. The second runs the dependency cascade for each
    /// root BuildData at a dot cell that fails IsStable. A null matrix is looked up by the root's
    /// MatrixId.
    /// </summary>
    public void DeleteDependencies(BuildData buildData, Vector3 buildDataMatrixPosition, Matrix<BuildObject> matrix = null)
    {
        if (buildData == null)
        {
            Debug.LogError("[MatrixManager] Build Data Not Found");
            return;
        }
        if (matrix == null)
            matrix = FindMatrixById(buildData.MatrixId);

        foreach (var dot in buildData.CarcassAsset.Dots)
        {
            Vector3 position = buildDataMatrixPosition + dot.MatrixLocalDelta;
            BuildObject el = matrix.Elements.GetElement(position);

            if (el == null)
            {
                continue;
            }
            if (el as BuildData)
            {
                continue;
            }

            if (IsStable(matrix, el, buildDataMatrixPosition + dot.MatrixLocalDelta))
            {
                continue;
            }

            matrix.RemoveElement(el);
            Destroy(el.gameObject);
        }

        foreach (var dot in buildData.CarcassAsset.Dots)
        {
            //New Position
            Vector3 position = buildDataMatrixPosition + dot.MatrixLocalDelta;


            BuildObject el = matrix.Elements.GetElement(position);

            if (el == null)
                continue;

            var root = el as BuildData;

            if (root == null)//Фантом
            {
                continue;
            }

            if (IsStable(matrix, root, position))
            {
                continue;
            }

            MoveDependencies(root, position, matrix);
        }
    }

    //Dependencies
    public void DropDownElement(Matrix<BuildObject> matrix, BuildObject buildData, Vector3 buildDataMatrixPosition)
    {
        // The target cell is three cells down. If it is taken, the piece is removed and destroyed.
        // Otherwise it moves four world units down its own up axis and is written into the target
        // cell and the cells above it up to Size.y. For example, with Size.y 2 a piece at (2,5,1)
        // ends up in (2,2,1) and (2,3,1).
        var down = buildDataMatrixPosition - Vector3.up * 3f;
        var element = matrix.Elements.GetElement(down);
        if (element != null)
        {
            Debug.LogError("[MatrixManager] Position Isnt Free " + down);
            matrix.RemoveElement(buildData);
            Destroy(buildData.gameObject);
        }
        else
        {
            Debug.LogWarning($"[MatrixManager] Move {buildData.BuildType} To Free Position {down}");
            buildData.transform.position -= buildData.transform.up * 4f;
            matrix.RemoveElement(buildData);


            matrix.Elements.SetElement(buildData, down);
            for (int i = 0; i < buildData.Size.y; i++)
            {
                matrix.Elements.SetElement(buildData, down + Vector3.up * i);
            }
        }
    }
    /// <summary>
    /// Each dependant that IsStable rejects is dropped, and its own dependants are then checked
    /// from the cell it held before the drop. A null list, as for stairs and roofs, ends the
    /// cascade.
    /// </summary>
    public void MoveDependencies(BuildObject buildData, Vector3 buildDataMatrixPosition, Matrix<BuildObject> matrix)
    {
        var dependecies = FindDependencies(matrix, buildData, buildDataMatrixPosition);
        if (dependecies != null)
        {
            Debug.LogWarning("[MatrixManager] Build Object Dependencies " + dependecies.Count);
            foreach (var d in dependecies)
            {
                Vector3 dPosition = matrix.Elements.FindIndexes(d).FirstOrDefault();
                if (!IsStable(matrix, d.BuildType, dPosition))
                {
                    DropDownElement(matrix, d, dPosition);
                    MoveDependencies(d, dPosition, matrix);
                }

                continue;
            }
        }

        
    }
    /// <summary>
    /// Searches from matrixPosition + Size. Foundations and floors pass a region of Vector3.one,
    /// while walls and poles pass a flat (1,0,1). Stairs, roofs and Null return null, as does an
    /// unknown type after logging.
    /// </summary>
    public List<BuildObject> FindDependencies(Matrix<BuildObject> matrix, BuildObject buildObject, Vector3 matrixPosition)
    {
        switch (buildObject.BuildType)
        {
            case BuildType.Null:
                break;
            case BuildType.Foundation:
                var found1 = matrix.NotNullElements<BuildObject>(matrixPosition + buildObject.Size, Vector3.one);
                Debug.Log(buildObject.BuildType + " " + found1);
                return found1;


            case BuildType.Floor:
                var found2 = matrix.NotNullElements<BuildObject>(matrixPosition + buildObject.Size, Vector3.one);
                Debug.Log(buildObject.BuildType + " " + found2);
                return found2;


            case BuildType.Wall:
                var found3 = matrix.NotNullElements<BuildObject>(matrixPosition + buildObject.Size, Vector3.one - Vector3.up);
                Debug.Log(buildObject.BuildType + " " + found3);
                return found3;


            case BuildType.Stairs:
                return null;

            case BuildType.Pole:

                var found4 = matrix.NotNullElements<BuildObject>(matrixPosition + buildObject.Size, Vector3.one - Vector3.up);
                Debug.Log(buildObject.BuildType + " " + found4.Count + " " + (matrixPosition + buildObject.Size + Vector3.up));
                return found4;


            case BuildType.Roof:
                return null;
            default:
                Debug.LogError("[MatrixManager] Type Not Found");
                break;
        }
        Debug.Log("Object Stable " + buildObject.BuildType);
        return null;
    }

    [System.Obsolete]
    public bool IsStable(Matrix<BuildObject> matrix, BuildObject buildObject, Vector3 matrixPosition)
    {
        return IsStable(matrix, buildObject.BuildType, matrixPosition);
    }
    /// <summary>
    /// A foundation needs at least one occupied cell in the flat (2,0,2) region at its own level.
    /// Floors and roofs need at least three cells in the (1,0,1) region one layer down, and walls
    /// and poles need at least one there. Null, Stairs, FarmFence and any other type are always
    /// stable.
    /// </summary>
    public bool IsStable(Matrix<BuildObject> matrix, BuildType BuildType, Vector3 matrixPosition)
    {
        switch (BuildType)
        {
            case BuildType.Null:
                break;
            case BuildType.Foundation:
                var foundationCount = matrix.NotNullCount(matrixPosition, (Vector3.one - Vector3.up) * 2f);
                if (foundationCount == 0)
                {
                    return false;
                }
                break;


            case BuildType.Floor:
                // For example, a floor at (4,2,4) counts supports from (4,1,4): with two it is
                // unstable, with three it stays.
                var floorCount = matrix.NotNullCount(matrixPosition - Vector3.up, Vector3.right + Vector3.forward);

                if (floorCount < 3)
                {
                    return false;
                }

                break;


            case BuildType.Wall:
                var wallCount = matrix.NotNullCount(matrixPosition - Vector3.up, Vector3.one - Vector3.up);

                if (wallCount == 0)
                {
                    return false;
                }

                break;


            case BuildType.Stairs:
                break;
            case BuildType.Pole:

                var poleCount = matrix.NotNullCount(matrixPosition - Vector3.up, Vector3.one - Vector3.up);

                if (poleCount == 0)
                {
                    return false;
                }
                break;

            case BuildType.Roof:
                var roofCount = matrix.NotNullCount(matrixPosition - Vector3.up, Vector3.right + Vector3.forward);

                if (roofCount < 3)
                {
                    return false;
                }
                break;
            case BuildType.FarmFence:
                break;
            default:
                break;
        }


        return true;
    }

    /// <summary>
    /// Hides the joints, on both sides, between a piece and its occupied neighbours in the flat
    /// (2,0,2) region. Offsets whose x equals z are dropped, which removes the piece's own cell and
    /// diagonals such as (1,0,1) but keeps (1,0,0) or (0,0,-1).
    /// </summary>
    public static Vector3[] DeactivateCombines(Matrix<BuildObject> matrix, BuildObject buildObject, Vector3 matrixPosition)
    {
        Vector3 flatSize = (Vector3.right + Vector3.forward) * 2;

        var nearbyPositions = matrix.NotNullElementsPositions<BuildObject>(matrixPosition, flatSize).Where(x => (x.value - matrixPosition).x != (x.value - matrixPosition).z).ToList();
        Vector3[] deactivate = new Vector3[nearbyPositions.Count];

        for (int i = 0; i < nearbyPositions.Count; i++)
        {
            // For a piece at (2,0,2) and a neighbour at (3,0,2), the piece gets (-1,0,0) and the
            // neighbour below gets (1,0,0), each turned by MatrixRotation to follow the matrix's
            // orientation.
            buildObject.SetActiveCombines(matrix.MatrixRotation * (matrixPosition - nearbyPositions[i].value), false);
        }

        //deactive others
        for (int i = 0; i < nearbyPositions.Count; i++)
        {
            nearbyPositions[i].key.SetActiveCombines(matrix.MatrixRotation * (nearbyPositions[i].value - matrixPosition), false);
        }


        return deactivate;
    }
    /// <summary>
    /// Uses the same neighbour search as DeactivateCombines, but hides only the piece's own joints
    /// and leaves the neighbours as they are.
    /// </summary>
    public static void DeactivateCombinesNearby(Matrix<BuildObject> matrix, BuildObject buildObject, Vector3 matrixPosition)
    {
        Vector3 flatSize = (Vector3.right + Vector3.forward) * 2;

        var nearbyPositions = matrix.NotNullElementsPositions<BuildObject>(matrixPosition, flatSize).Where(x => (x.value - matrixPosition).x != (x.value - matrixPosition).z).ToList();

        for (int i = 0; i < nearbyPositions.Count; i++)
        {
            buildObject.SetActiveCombines(matrix.MatrixRotation * (matrixPosition - nearbyPositions[i].value), false);
        }
    }
}
