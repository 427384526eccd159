/*
 * Flattens a three-level jagged grid of BuildObjects into parallel jagged arrays of the same
 * shape, holding positions, base names or rotations. Empty cells get default values. Other helpers
 * scan a box of cells around a position in a Matrix<BuildObject>, counting or collecting the
 * elements they find there.
 */
namespace GALMEZA.Survival.Build.Extensions
{
	using System.Collections.Generic;
	using Portable;
	using UnityEngine;

	public static class BuildExtensions
	{
		public static Vector3[][][] ToVector3(this BuildObject[][][] placeItems)
		{
			var vector3Elements = new Vector3[placeItems.Length][][];
			for (int layer = 0; layer < placeItems.Length; layer++)
			{
				vector3Elements[layer] = new Vector3[placeItems[layer].Length][];
				for (int i = 0; i < placeItems[layer].Length; i++)
				{
					vector3Elements[layer][i] = new Vector3[placeItems[layer][i].Length];
					for (int j = 0; j < placeItems[layer][i].Length; j++)
					{
						if (placeItems[layer][i][j] != null)
						{
							vector3Elements[layer][i][j] = placeItems[layer][i][j].transform.position;
						}
						else
						{
							// An empty cell gives the same value as an object standing at the
							// origin. Use ToObjectId, which gives empty strings, to tell the two
							// apart.
							vector3Elements[layer][i][j] = Vector3.zero;
						}
					}
				}
			}

			return vector3Elements;
		}

		public static string[][][] ToObjectId(this BuildObject[][][] elements){
			var idElements = new string[elements.Length][][];
			for (int layer = 0; layer < elements.Length; layer++)
			{
				idElements[layer] = new string[elements[layer].Length][];
				for (int i = 0; i < elements[layer].Length; i++)
				{
					idElements[layer][i] = new string[elements[layer][i].Length];
					for (int j = 0; j < elements[layer][i].Length; j++)
					{
						if (elements[layer][i][j] != null)
						{
							// Keeps the text before the first '(', so "Wall(Clone)" becomes "Wall"
							// and "Wall (1)" becomes "Wall " with a trailing space.
							idElements[layer][i][j] = elements[layer][i][j].gameObject.name.Split('(')[0];
						}
						else
						{
							idElements[layer][i][j] = string.Empty;
						}
					}
				}
			}

			return idElements;
		}

		public static Quaternion[][][] ToRotation(this BuildObject[][][] elements)
		{
			var rotationElements = new Quaternion[elements.Length][][];
			for (int layer = 0; layer < elements.Length; layer++)
			{
				rotationElements[layer] = new Quaternion[elements[layer].Length][];
				for (int i = 0; i < elements[layer].Length; i++)
				{
					rotationElements[layer][i] = new Quaternion[elements[layer][i].Length];
					for (int j = 0; j < elements[layer][i].Length; j++)
					{
						if (elements[layer][i][j] != null)
						{
							rotationElements[layer][i][j] = elements[layer][i][j].transform.rotation;
						}
						else
						{
							// default(Quaternion) is (0,0,0,0), not the identity rotation.
							rotationElements[layer][i][j] = default(Quaternion);
						}
					}
				}
			}

			return rotationElements;
		}
		/// <summary>
		/// Both ends of each range are included, after truncation toward zero. Position (5,0,5)
		/// with size (1,0,1) scans x 4..6, z 4..6 and y 0, which is 9 cells. GetElement receives
		/// its arguments in x, z, y order.
		/// </summary>
		public static int NotNullCount(this Matrix<BuildObject> matrix, Vector3 position, Vector3 size)
		{
			int result = 0;
			for (int i = (int)(position.x - size.x); i < (int)(position.x + size.x) + 1; i++)
			{
				for (int j = (int)(position.z - size.z); j < (int)(position.z + size.z) + 1; j++)
				{
					for (int k = (int)(position.y - size.y); k < (int)(position.y + size.y) + 1; k++)
					{
						if (matrix.Elements.GetElement(i, j, k) != null)
						{
							result++;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// The is-T test skips empty cells and elements of other types alike.
		/// </summary>
		public static List<T> NotNullElements<T>(this Matrix<BuildObject> matrix, Vector3 position, Vector3 size) where T : class
		{
			List<T> result = new List<T>();
			for (int i = (int)(position.x - size.x); i < (int)(position.x + size.x) + 1; i++)
			{
				for (int j = (int)(position.z - size.z); j < (int)(position.z + size.z) + 1; j++)
				{
					for (int k = (int)(position.y - size.y); k < (int)(position.y + size.y) + 1; k++)
					{
						var element = matrix.Elements.GetElement(i, j, k);
						if (element is  T)
						{
							result.Add(element as T);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Each element is paired with its cell index. Vector3(i,k,j) puts the loop's x, z, y
		/// indices back into x, y, z order.
		/// </summary>
		public static List<Pair<T, Vector3>> NotNullElementsPositions<T>(this Matrix<BuildObject> matrix, Vector3 position, Vector3 size) where T : class
		{
			var result = new List<Pair<T, Vector3>>();
			for (int i = (int) (position.x - size.x); i < (int) (position.x + size.x) + 1; i++)
			{
				for (int j = (int) (position.z - size.z); j < (int) (position.z + size.z) + 1; j++)
				{
					for (int k = (int) (position.y - size.y); k < (int) (position.y + size.y) + 1; k++)
					{
						var element = matrix.Elements.GetElement(i, j, k);
						if (element is T)
						{
							result.Add(new Pair<T, Vector3>
							{
								key = element as T,
								value = new Vector3(i,k,j),
							});
						}
					}
				}
			}

			return result;
		}
	}
}
