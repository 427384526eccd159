/*
 * Holds the working state for placing one build object: the controller, the ray origin, the object
 * being placed, and its source, which is either an item record or a craft pivot. UpdateConnectings
 * searches placed objects for the closest free attachment dot and stores it, with its owner, as
 * the snap target. The BuildState setter recolours the controller's effector to show the current
 * state.
 */
using GALMEZA.Survival.DataBase.GameClasses;
using UnityEngine;

namespace GALMEZA.Survival.Build
{
    public class PlacingData
    {
        public BuildController Entity;
        public Transform RaycastRoot;
        public BuildObject BuildObject;
        public BuildData ConnectionRoot;
        public CarcassDot ConnectionDot;

        protected BuildState _buildState;
        public Quaternion AdditiveRotation = Quaternion.identity;

        public PlacingData(BuildController entity, Transform raycastRoot, BuildObject buildsObject, ItemRecord itemRecord)
        {
            Entity = entity;
            RaycastRoot = raycastRoot;
            BuildObject = buildsObject;
            ItemRecord = itemRecord;
        }
        public PlacingData(BuildController entity, Transform raycastRoot, BuildObject buildsObject, CraftPivot craftPivot)
        {
            Entity = entity;
            RaycastRoot = raycastRoot;
            BuildObject = buildsObject;
            CraftPivot = craftPivot;
        }

        public ItemRecord ItemRecord { get; protected set; }
        public CraftPivot CraftPivot { get; protected set; }

        /// <summary>
        /// Each constructor sets one of ItemRecord or CraftPivot, which meets the source check; a
        /// null object or ray root still makes this false.
        /// </summary>
        public bool IsActive => BuildObject != null && RaycastRoot != null && (ItemRecord != null || CraftPivot != null);
        /// <summary>
        /// UpdateConnectings resets ConnectionRoot but not ConnectionDot, so checking both stops a
        /// stale dot from counting when no target was found.
        /// </summary>
        public bool IsConnected => ConnectionRoot != null && ConnectionDot != null;
        public bool CanBeRoot => BuildObject is BuildData;

        public BuildState BuildState
        {
            get
            {
                return _buildState;
            }

            set
            {
                // Assigning the same state returns early, so the effector is not recoloured and
                // nothing is logged.
                if (_buildState == value)
                    return;

                Debug.Log("[BuildController] -> BuildState Old:" + _buildState + " New : " + value);
                _buildState = value;

                switch (_buildState)
                {
                    case BuildState.Default:
                        // Colour arithmetic is not clamped: green (0,1,0,1) + gray (0.5,0.5,0.5,1)
                        // − black×1.7 (0,0,0,1.7) gives (0.5,1.5,0.5,0.3), bright green at 30%
                        // alpha; the Error case gives (1.5,0.5,0.5,0.3).
                        Entity.BuildEffector.SetColor(Color.green + Color.gray - Color.black * 1.7f);
                        break;
                    case BuildState.Active:
                        Entity.BuildEffector.SetColor(Color.green + Color.gray - Color.black * 1.7f);
                        break;
                    case BuildState.Error:
                        Entity.BuildEffector.SetColor(Color.red + Color.gray - Color.black * 1.7f);
                        break;
                    default:
                        // Any other state hides the effector instead of recolouring it.
                        Entity.BuildEffector.SetActive(false);
                        break;
                }
            }
        }

        public void UpdateConnectings(BuildObject[] buildObjects, Vector3 nearVector)
        {
            Debug.DrawRay(nearVector, Vector3.up * 2, Color.black);
            // Starting at infinity means the first valid candidate always wins the comparison.
            var minDelta = float.PositiveInfinity;
            ConnectionRoot = null;
            foreach (var element in buildObjects)
            {
                if (element.MatrixId == 0)
                    continue;

                Debug.DrawRay(element.transform.position, Vector3.up * 2, Color.cyan);
                // A BuildData is its own root and any other object is tested through its Parent;
                // objects with no root or no carcass asset are skipped.
                var data = element as BuildData ?? element.Parent;
                if (data == null) continue;
                if (data.CarcassAsset == null) continue;
                var dot = data.CarcassAsset.GetNearestAvalibleDot(data, nearVector, BuildObject.BuildType);
                if (dot == null)
                    continue;
                
                // Distance from nearVector to the dot: the carcass origin plus the dot offset,
                // scaled and rotated by the root's transform; a dot 1 unit away beats one 3 units
                // away.
                var len = (data.CarcassTransform.position + data.transform.TransformVector(dot.WorldLocalDelta) - nearVector).magnitude;
                Debug.DrawRay(data.transform.position + data.CarcassTransform.TransformVector(dot.WorldLocalDelta), Vector3.up * len * 0.1f, Color.magenta);
                // Strict less-than keeps the earlier candidate when two distances tie.
                if (len < minDelta)
                {
                    minDelta = len;
                    ConnectionDot = dot;
                    ConnectionRoot = data;
                }
            }
        }
    }
}
