/*
 * Holds the attachment points (dots) of a build element's frame and picks where a new piece of a
 * given BuildType can snap. GetNearestAvalibleDot keeps only dots of that type and turns each
 * dot's local offset into a world position. It returns the closest dot whose matrix cell is empty
 * and that MatrixManager reports as stable; the cell is the root's index plus the dot's
 * MatrixLocalDelta. RotationSteps stores a rotation increment per BuildType, and the context menu
 * rebuilds it with one entry per enum name.
 */
using System;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Portable;
using UnityEngine;

namespace GALMEZA.Survival.Build
{
    public class CarcassData : ScriptableObject
    {
        public CarcassDot[] Dots;
           
        public CarcassRotationStep[]  RotationSteps = 
        {
            new CarcassRotationStep{BuildType = BuildType.Foundation},
            new CarcassRotationStep{BuildType = BuildType.Foundation},
            new CarcassRotationStep{BuildType = BuildType.Foundation},
            new CarcassRotationStep{BuildType = BuildType.Foundation},
            new CarcassRotationStep{BuildType = BuildType.Foundation},

        };
        
        [ContextMenu("Init Rotation Steps")]
        void InitRotationSteps()
        {
            
            // Entry i gets value i and the i-th name; these line up only while BuildType's values
            // run consecutively from zero in declaration order.
            var names = System.Enum.GetNames(typeof(BuildType));
            RotationSteps = new CarcassRotationStep[names.Length];
            for (int i = 0 ; i < names.Length ;i++)
            {
                RotationSteps[i] = new CarcassRotationStep()
                {
                    BuildType = (BuildType) (byte) i,
                    Name =  names[i]
                };
            }
        }

        public CarcassDot GetNearestAvalibleDot(BuildData rootBuildObject, Vector3 position, BuildType type)
        {
            var pointsOrBalkas = Dots.Where(x => x.BuildType == type).ToArray();
            
            // -1 means no candidate has been accepted yet, and it becomes a null return.
            int nearestIndex = -1;
            float nearestDistanceSqr = float.PositiveInfinity;
            
            var matrix = MatrixManager.Instance.FindMatrixById(rootBuildObject.MatrixId);

            for (int i = 0; i < pointsOrBalkas.Length; i++)
            {
               
                // TransformVector applies the root's rotation and scale to the offset, but the
                // result is added to CarcassTransform's position, not the root transform's.
                var worldPos = rootBuildObject.CarcassTransform.position + rootBuildObject.transform.TransformVector( pointsOrBalkas[i].WorldLocalDelta);          
                // The distance test comes first, so the cell and stability lookups run only for
                // dots that would beat the current best.
                if ((position - worldPos).sqrMagnitude < nearestDistanceSqr)
                {
                    var index = matrix.Elements.FindIndex(rootBuildObject);
                    if (matrix.Elements.GetElement(index + pointsOrBalkas[i].MatrixLocalDelta) == null)
                    {
                        if (MatrixManager.Instance.IsStable(matrix,type,(index + pointsOrBalkas[i].MatrixLocalDelta)))
                        {
                            nearestIndex = i;   
                            nearestDistanceSqr = (position - worldPos).sqrMagnitude;    
                        }
                      
                    }
                 
                  
                }
            } 

            // The result is null when Dots has no entry of this type or none of them has a free,
            // stable cell.
            return nearestIndex < 0 ? null : pointsOrBalkas[nearestIndex];
        } 
    }

    [System.Serializable]
    public class CarcassDot
    {
        public string Name;
        //Local position delta
        public Vector3 WorldLocalDelta;
        
        public Quaternion WorldLocalRotation;
        
        
        /// <summary>
        /// Offset in matrix cells, added to the root's element index to find the cell this dot
        /// would fill.
        /// </summary>
        public Vector3 MatrixLocalDelta;
        
        public BuildType BuildType;
    }

    [System.Serializable]
    public class CarcassRotationStep      
    {
        [HideInInspector]
        public string Name;
        public BuildType BuildType;
        /// <summary>
        /// Euler angles in degrees, set in the inspector; RotationStep converts them to a
        /// quaternion on every read.
        /// </summary>
        [SerializeField]private Vector3 _rotationStep;
        public Quaternion RotationStep => Quaternion.Euler(_rotationStep);
    }
}
