/*
 * Turns a three-dimensional grid of build objects into serializable parallel jagged arrays of item
 * ids, rotations and positions, tagged with a matrix id. Cast converts such a record back into a
 * Matrix<BuildObject>. A grid holding no BuildData produces an empty record with null arrays and
 * id 0. ListSerializableMatrix wraps a list and an array of these records under an XML root
 * element.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using GALMEZA.Survival.Build.Extensions;

namespace GALMEZA.Survival.Build
{
    [Serializable]
    public struct SerializableMatrix
    {
        public string[][][] itemID;
        public int matrixID;
        public Quaternion[][][] rotation;
        public Vector3[][][] PlaceItemsMatrix;

        public SerializableMatrix(int matrixID, string[][][] itemID, Quaternion[][][] rotation, Vector3[][][] PlaceItemsMatrix)
        {
            this.itemID = itemID;
            this.matrixID = matrixID;
            this.rotation = rotation;
            this.PlaceItemsMatrix = PlaceItemsMatrix;
        }

        public SerializableMatrix(BuildObject[][][] elements, int matrixId)
        {
            // Only grids with at least one BuildData are stored; otherwise every field is cleared
            // and the matrixId argument is ignored.
            var element = Find(elements);
            if (element == null)
            {
                Debug.LogWarning("All Element");
                itemID = null;
                matrixID = 0;
                rotation = null;
                PlaceItemsMatrix = null;
            }
            else
            {
                itemID = elements.ToObjectId();
                matrixID = matrixId;
                rotation = elements.ToRotation();
                PlaceItemsMatrix = elements.ToVector3();
            }
        }
        
        public static Matrix<BuildObject> Cast(SerializableMatrix source)
        {
            return new Matrix<BuildObject>(source);
        }

        /// <summary>
        /// Scans in x, then y, then z order and returns the first BuildData; plain BuildObjects are
        /// passed over, and an empty or all-null grid returns null.
        /// </summary>
        public static BuildObject Find(BuildObject[][][] elements)
        {
            foreach (var xElements in elements)
            {
                foreach (var yElements in xElements)
                {
                    foreach (var zElement in yElements)
                    {
                        if (zElement != null && zElement is BuildData)
                            return zElement;
                    }
                }
            }

            return null;
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2}", typeof(SerializableMatrix).Name, matrixID, itemID);
        }
    }

    [Serializable]
    [XmlRoot("ListSerializableMatrix")]
    public class ListSerializableMatrix
    {
        public List<SerializableMatrix> SerializableMatrix;
        public SerializableMatrix[] SerializableMatrix2;
    }
}
