/*
 * Saves and restores the build matrices through the game database. On a save event, each matrix
 * becomes one MatrixPivot row, plus one MatrixData row for each distinct placed object. On a load
 * event, those rows are grouped by MatrixId and turned back into Matrix objects. MatrixManager
 * listens to SaveController only while it is enabled, and hands the rows to MatrixSaveModule,
 * which writes both tables. MatrixPivot keeps size and rotation as strings and parses them into
 * vectors on first read.
 */
using GALMEZA.Patterns;
using GALMEZA.Portable;
using System.Collections.Generic;
using UnityEngine;

using GALMEZA.Survival.Build;
using GALMEZA.Survival.Build.Matrix;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using GALMEZA.Survival.DataBase;
using SQLite4Unity3d;
using System;
using GALMEZA.Survival.SaveLoadModule;


public partial class MatrixManager
{
    /// <summary>
    /// Subscribed here and removed in OnDisable, so the static SaveController events stop calling
    /// into a disabled or destroyed manager.
    /// </summary>
    private void OnEnable()
    {
        SaveController.OnSave += Save;
        SaveController.OnLoad += Loading;
    }

    private void OnDisable()
    {
        SaveController.OnSave -= Save;
        SaveController.OnLoad -= Loading;
    }

    /// <summary>
    /// When either table is null or empty, it returns before clearing, so the matrices already in
    /// memory are kept. Otherwise MatrixList is emptied and rebuilt with one Matrix per pivot.
    /// </summary>
    public void Loading(int id)
    {
        List<MatrixPivot> pivots = DataBaseManager.GameDataBase.Table<MatrixPivot>();
        if (pivots == null || pivots.Count == 0)
        {
            Debug.Log("[MatrixManager] -> SAVED Pivot NOT FOUND");
            return;
        }

        List<MatrixData> data = DataBaseManager.GameDataBase.Table<MatrixData>();
        if (data == null || data.Count == 0)
        {
            Debug.LogError("[MatrixManager] -> SAVED DATA NOT FOUND");
            return;
        }

        MatrixList.Clear();

        foreach (var pivot in pivots)
        {
            // Rows are matched to pivots by MatrixId. A pivot with no rows is logged and left out
            // rather than loaded as an empty matrix.
            MatrixData[] matrixData = data.Where(x => x.MatrixId == pivot.MatrixId).ToArray();
            if (matrixData.Length == 0)
            {
                Debug.LogError("[Matrix] No data loaded for " + pivot.MatrixId);
                continue;
            }

            Matrix<BuildObject> loaded = new Matrix<BuildObject>(pivot, matrixData, pivot.MatrixId);
            MatrixList.Add(loaded);
        }
    }

    [ContextMenu("Load")]
    public void Load()
    {
        Loading(SaveController.GlobalSaveId);
    }

    /// <summary>
    /// With an empty MatrixList nothing is written, so the database keeps whatever this method
    /// saved before.
    /// </summary>
    public void Save(int id)
    {
        if (MatrixList.Count == 0)
        {
            return;
        }

        PrintMatrix(MatrixList.FirstOrDefault());
        Debug.Log("[MatrixManager] -> SaveGameFiles.");
        Debug.Log("[MatrixManager] -> Matrix Count: " + MatrixList.Count);

        List<MatrixData> data = new List<MatrixData>();
        MatrixPivot[] matrixPivots = new MatrixPivot[MatrixList.Count];

        for (int mIndex = 0; mIndex < MatrixList.Count; mIndex++)
        {
            var matrix = MatrixList[mIndex];

            // Rotation is passed as Euler angles and the size as the string form of matrix.Size,
            // and MatrixPivot parses both back into vectors.
            matrixPivots[mIndex] = new MatrixPivot(matrix.Id, matrix.MatrixRotation.eulerAngles, matrix.Size.ToString());

            // Cells are walked as Elements[y][z][x]. An object filling several cells is met once
            // per cell, which is why the handler-id check below is needed.
            for (int y = 0; y < matrix.Elements.Length; y++)
            {
                for (int z = 0; z < matrix.Elements[y].Length; z++)
                {
                    for (int x = 0; x < matrix.Elements[y][z].Length; x++)
                    {
                        var bo = matrix.Elements[y][z][x];

                        if (bo == null)
                        {
                            continue;
                        }

                        // The handler id deduplicates rows. Objects with no InstanceSave all get
                        // 0, so after the first one, any further object with id 0 is skipped too.
                        int hid = bo.InstanceSave ? bo.InstanceSave.HandlerId : 0;
                        if (data.Any(d => d.InstanceId == hid))
                        {
                            continue;
                        }

                        int boparenthid = 0;
                        if (bo.Parent)
                        {
                            if (bo.Parent.InstanceSave)
                            {
                                boparenthid = bo.Parent.InstanceSave.HandlerId;
                            }
                        }
                        // The name is cut at the first '(', so "Wall(Clone)" is stored as "Wall".
                        // The cell string is written as (y,x,z), so the object at
                        // Elements[1][2][0] is recorded as "(1,0,2)".
                        data.Add(new MatrixData(matrix.Id, bo.gameObject.name.Split('(')[0], bo.transform.position, bo.transform.rotation.eulerAngles, $"({y},{x},{z})", hid, boparenthid));
                    }
                }
            }
        }

        Debug.Log("[MatrixManager] -> Elements Count: " + data.Count);

        MatrixSaveModule.Save(data, matrixPivots);

        Debug.Log("[MatrixManager] -> SAVED");
    }
}

namespace GALMEZA.Survival.Build
{
    namespace Matrix
    {

        public class MatrixPivot
        {
            private Vector3 _cachedSize;

            [PrimaryKey]
            public int MatrixId { get; set; }
            public string Size { get; set; }
            /// <summary>
            /// [Ignore] keeps this parsed vector out of the SQLite table, so only the Size string
            /// is stored.
            /// </summary>
            [Ignore]
            public Vector3 MatrixSize

            {
                get
                {
                    // The cache is filled from Size on first read. A size of exactly zero looks
                    // uncached, so it is parsed again on each read. A value given to the setter is
                    // returned without reading Size.
                    if (_cachedSize == Vector3.zero)
                    {
                        _cachedSize = Size.ToVector(default);
                    }

                    return _cachedSize;
                }
                set
                {
                    _cachedSize = value;
                }
            }
            
            public string Rotation { get; private set; }
            private Vector3 _eulerRotation;
            public Vector3 EulerRotation
            {
                get
                {
                    // Parsed from Rotation on first read. A zero rotation is re-parsed on each
                    // read, as with MatrixSize.
                    if (_eulerRotation == Vector3.zero)
                    {
                        _eulerRotation = Rotation.ToVector(default);
                    }
                    return _eulerRotation;
                }
            }

            public MatrixPivot()
            {
                this.MatrixId = 0;
                this.Rotation = string.Empty;
                this.Size = string.Empty;
            }

            public MatrixPivot(int MatrixId, Vector3 EulerRotation, string Size)
            {
                this.MatrixId = MatrixId;
                // Three decimals, e.g. "(0.000, 90.000, 0.000)", the form EulerRotation parses
                // back.
                this.Rotation = EulerRotation.ToString("F3");
                this.Size = Size;
            }

            
        }



        public static class MatrixSaveModule
        {
            private static readonly string filename = "matrix.txt";

            private static string fullPath
            {
                get
                {
                    return "Assets/StreamingAssets/" + filename;
                }
            }
           



            public static void Save(List<SerializableMatrix> serialMatrix)
            {

            }

            public static void Save(List<MatrixData> data, MatrixPivot[] pivots)
            {
                // Begin is skipped when CanBegin is false, so the rewrites below run without
                // opening a new transaction.
                if (DataBaseManager.GameDataBase.CanBegin)
                {
                    DataBaseManager.GameDataBase.Begin();
                }
                // FormatTable runs on MatrixData before any rows are written whenever the
                // RootInstanceId column is missing.
                if (!DataBaseManager.GameDataBase.IsColumnExist<MatrixData>("RootInstanceId"))
                {
                    Debug.LogError("MatrixData !IsColumnExist RootInstanceId");
                    DataBaseManager.GameDataBase.FormatTable<MatrixData>();
                }

                // Each table is rewritten only when it has rows. An empty list or array logs an
                // error and leaves that table untouched by this call.
                if (data.Count > 0)
                {
                    DataBaseManager.GameDataBase.Rewrite<MatrixData>(data);
                }
                else
                {
                    Debug.LogError("[SaveLoadMatrix] Try To save Empty MatrixData");
                }

                
                if (pivots.Length > 0)
                {
                    DataBaseManager.GameDataBase.Rewrite<MatrixPivot>(pivots);
                }
                else
                {
                    Debug.LogError("[SaveLoadMatrix] Try to save NULL");
                }
            }


            /// <summary>
            /// Serializes one object to XML, appending when append is true. The writer is closed in
            /// finally even if serialization throws.
            /// </summary>
            static void WriteToXmlFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
            {
                TextWriter writer = null;
                try
                {
                    var serializer = new XmlSerializer(typeof(T));
                    writer = new StreamWriter(filePath, append);
                    serializer.Serialize(writer, objectToWrite);
                }
                finally
                {
                    if (writer != null)
                        writer.Close();
                }
            }
            /// <summary>
            /// Any failure, such as a missing file or bad XML, is logged and returns a new T(),
            /// which is why T needs a parameterless constructor.
            /// </summary>
            static T ReadFromXmlFile<T>(string filePath) where T : new()
            {
                TextReader reader = null;
                try
                {
                    var serializer = new XmlSerializer(typeof(T));
                    reader = new StreamReader(filePath);
                    return (T)serializer.Deserialize(reader);
                }
                catch(Exception ex)
                {
                    Debug.LogError(ex);
                    return new T();
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
        }
    }
}
