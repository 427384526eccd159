/*
 * Adds connection data to a placed structure: the carcass dots where other pieces can attach. The
 * BuildController listens to nothing here; instead each instance subscribes to OnPlacingData while
 * enabled. When a preview starts, the instance shows a pooled marker at every dot that matches the
 * preview's BuildType, and it removes the markers when placement ends. SaveDots runs from the
 * editor context menu and writes the scene dots into a new CarcassData asset. GetRoots looks up
 * neighbouring elements in this object's matrix.
 */
namespace GALMEZA.Survival.Build
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Patterns;
    using Portable.Pool;
    using Portable.Singletons;
    using Portable;
    using UnityEngine;
    using UnityEngine.Serialization;

    [Serializable]
    public class BuildData : BuildObject
    {
        public List<GameObject> VisualDots = new List<GameObject>();
        
        [FormerlySerializedAs("ConnectionDots")] [SerializeField]
        public CarcassData CarcassAsset;

        public ConnectionDot[] DotsData;

        [SerializeField]
        private Transform _carcassTransform;

        /// <summary>
        /// Falls back to this object's own transform when no carcass transform is assigned.
        /// </summary>
        [SerializeField]
        public Transform CarcassTransform => _carcassTransform == null ? transform : _carcassTransform;

        public GameObject VisualDotPrefab;

        public CarcassDot[] GetPoint(BuildType type)
        {
            return CarcassAsset.Dots.Where(x => x.BuildType == type).ToArray();
        }

        /// <summary>
        /// Collects the elements around the first index of this object within a range of (2,0,2) in
        /// its matrix. Elements that are not BuildData become null entries in the result.
        /// </summary>
        public BuildData[] GetRoots(Vector3 size)
        {
            var matrix = SingletonMono<MatrixManager>.Instance.FindMatrixById(MatrixId);
	        var buildObjects = matrix.Elements;
	        var index = buildObjects.FindIndexes(this)[0];
	        var relationship = buildObjects.GetElements(index, new Vector3(2,0,2));
	        return relationship.Select(x => x as BuildData).ToArray();
        }

        /// <summary>
        /// Each dot's local position and rotation are stored relative to its own parent, together
        /// with its matrix delta, name and type.
        /// </summary>
        [ContextMenu("SaveDots")]
        public void SaveDots()
        {
            CarcassData dotdata = ScriptableObject.CreateInstance<CarcassData>();
            CarcassDot[] dataArray = new CarcassDot[DotsData.Length];

            for (int i = 0; i < dataArray.Length; i++)
            {
                dataArray[i] = new CarcassDot();
                dataArray[i].WorldLocalDelta = DotsData[i].BuildTransform.localPosition;
                dataArray[i].WorldLocalRotation = DotsData[i].BuildTransform.localRotation;
                dataArray[i].MatrixLocalDelta = DotsData[i].Delta;
                dataArray[i].Name = DotsData[i].BuildTransform.gameObject.name;
                dataArray[i].BuildType = DotsData[i]._buildType;
            }

            dotdata.Dots = dataArray;
            ScriptableObjectUtility.SaveAsset(dotdata);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            BuildController.OnPlacingData += SetActiveConnectionDots;
            
        }

        /// <summary>
        /// Markers are cleared before unsubscribing, so a disabled structure does not leave pooled
        /// markers behind.
        /// </summary>
        public override void OnDisable()
        {
            base.OnDisable();
            SetActiveConnectionDots(null);
            BuildController.OnPlacingData -= SetActiveConnectionDots;
        }

        /// <summary>
        /// A null argument, or a preview that is this very object, removes every marker. Any other
        /// preview spawns one marker per carcass dot of the preview's type, placed with the same
        /// offset formula that ConnectCheck uses for snapping.
        /// </summary>
        public void SetActiveConnectionDots(PlacingData data)
        {
            if (data == null || data.BuildObject == this)
            {
                for (int i = 0; i < VisualDots.Count; i++)
                {
                    // The pool instance is checked for each marker, so clearing does nothing when
                    // the pool is not available.
                    if (AutoSingletonMonoBehaviour<Portable.Pool.SmartPool>.Instance)
                    {
                        AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(VisualDots[i]);
                    }
                }

                VisualDots.Clear();
            }
            else
            {
                if (CarcassAsset != null)
                {
                    foreach (var dataPoint in CarcassAsset.Dots.Where(x => x.BuildType == data.BuildObject.BuildType))
                    {
                        GameObject mo = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(VisualDotPrefab);
                        var buildObject = mo.GetComponent<BuildObject>();
                        if (buildObject)
                        {
                            // The marker is tied to this structure and its matrix, so it resolves
                            // to this object when it is hit.
                            buildObject.Parent = this;
                            buildObject.MatrixId = MatrixId;
                        }
                        VisualDots.Add(mo);
                        mo.transform.position = CarcassTransform.position + transform.TransformVector(dataPoint.WorldLocalDelta);
                    }    
                }
                else
                {
                    Debug.Log("Carcass Asset NotFound");
                }

                
            }
        }
    }
}
