/*
 * Random picking from lists, arrays and sequences, plus helpers for a jagged grid stored as
 * [x][z][y] and addressed by (x, y, z) positions. Every position-based method turns the Vector3
 * into ints and swaps the last two axes before indexing. All of them use CheckOutOfRange, so reads
 * outside the grid return default and writes outside it are skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class ArraysExtensions
{
    public static T PeekRandom<T>(this List<T> list)
    {
        // Null or empty gives default(T); otherwise the int overload of Random.Range excludes its
        // upper bound, so the index is always 0..Count-1.
        if (list.IsNullOrEmpty()) return default(T);
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T PeekRandom<T>(this T[] list)
    {
        if (list == null || list.Length == 0) return default(T);
        return list[UnityEngine.Random.Range(0, list.Length)];
    }

    public static T PopRandomItem<T>(this List<T> list)
    {
        // On an empty list nothing is picked and Remove finds nothing to drop. With duplicates,
        // Remove drops the first equal item, which holds the same value as the one picked.
        var result = list.PeekRandom<T>();
        list.Remove(result);
        return result;
    }

    public static bool IsNullOrEmpty<T>(this List<T> list)
    {
        return list == null || list.Count == 0;
    }

    public static T PeekRandom<T>(this IEnumerable<T> collection)
    {
       // Enumerates the sequence twice, once to count and once to index. An empty sequence gives
       // Range(0, 0), which is 0, and ElementAtOrDefault(0) then returns default.
       return collection.ElementAtOrDefault(UnityEngine.Random.Range(0, collection.Count()));
    }

    /// <summary>
    /// Every cell of an [x][z][y] grid holding the element, as (x, y, z) positions in storage
    /// order; a piece taller than one cell gives several.
    /// </summary>
    public static List<Vector3> FindIndexes<T>(this T[][][] grid, T element)
    {
        var result = new List<Vector3>();
        // A null element returns an empty list, so searching for empty cells never matches.
        if (element == null)
        {
            return result;
        }
        for (int x = 0; x < grid.Length; x++)
        {
            for (int z = 0; z < grid[x].Length; z++)
            {
                for (int y = 0; y < grid[x][z].Length; y++)
                {
                    if (Equals(grid[x][z][y], element))
                    {
                        // Swaps the storage order back to (x, y, z): an element at grid[2][1][0]
                        // is reported as (2, 0, 1).
                        result.Add(new Vector3(x, y, z));
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The first cell holding the element, or Vector3.zero when it is not in the grid.
    /// </summary>
    public static Vector3 FindIndex<T>(this T[][][] grid, T element)
    {
        // A match at (0, 0, 0) also gives Vector3.zero, so call FindIndexes when that cell
        // matters.
        return grid.FindIndexes(element).FirstOrDefault();
    }

    /// <summary>
    /// Same layout as the grid: x is the first index, z the second and y the third.
    /// </summary>
    public static bool CheckOutOfRange<T>(this T[][][] grid, int x, int y, int z)
    {
        // Reads the z and y sizes from grid[0] and grid[0][0], so every row is taken to be as long
        // as the first. For a 4x3x2 grid, (3, 1, 2) is inside and (3, 2, 1) is out because y must
        // stay below 2.
        return x < 0 || y < 0 || z < 0 || x >= grid.Length || z >= grid[0].Length || y >= grid[0][0].Length;
    }

    /// <summary>
    /// The cell at raw indexes [first][second][third]; default outside the grid.
    /// </summary>
    public static T GetElement<T>(this T[][][] grid, int first, int second, int third)
    {
        // The raw indexes are passed as (x = first, y = third, z = second), so the bounds check
        // matches grid[first][second][third].
        return grid.CheckOutOfRange(first, third, second) ? default(T) : grid[first][second][third];
    }

    /// <summary>
    /// The cell at an (x, y, z) position, stored at [x][z][y]; default outside the grid.
    /// </summary>
    public static T GetElement<T>(this T[][][] grid, Vector3 position)
    {
        return grid.GetElement((int)position.x, (int)position.z, (int)position.y);
    }

    /// <summary>
    /// Writes the cell at an (x, y, z) position; a position outside the grid is logged and skipped.
    /// </summary>
    public static void SetElement<T>(this T[][][] grid, T element, Vector3 position)
    {
        int x = (int)position.x, y = (int)position.y, z = (int)position.z;
        if (grid.CheckOutOfRange(x, y, z))
        {
            Debug.LogWarning("[ArraysExtensions] SetElement out of range " + position);
            return;
        }
        grid[x][z][y] = element;
    }

    /// <summary>
    /// The filled cells in the box from position - size to position + size on each axis, both ends
    /// included.
    /// </summary>
    public static List<T> GetElements<T>(this T[][][] grid, Vector3 position, Vector3 size)
    {
        var result = new List<T>();
        // Bounds are cast to int, which truncates toward zero. Position (5,5,5) with size (1,0,2)
        // scans x 4..6, z 3..7 and y 5 only, which is up to 15 cells.
        for (int x = (int)(position.x - size.x); x <= (int)(position.x + size.x); x++)
        {
            for (int z = (int)(position.z - size.z); z <= (int)(position.z + size.z); z++)
            {
                for (int y = (int)(position.y - size.y); y <= (int)(position.y + size.y); y++)
                {
                    // Passed in storage order (x, z, y); cells outside the grid come back as
                    // default.
                    var element = grid.GetElement(x, z, y);
                    if (element != null)
                    {
                        result.Add(element);
                    }
                }
            }
        }
        return result;
    }
}
