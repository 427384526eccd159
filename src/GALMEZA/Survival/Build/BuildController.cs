/*
 * Lets the player place structures with a pooled preview object. Build or BuildResources starts a
 * preview, and TurnOn starts a coroutine that keeps moving it along the camera's view ray.
 * AcceptPlaceItem commits the preview, then TryContinue may start the next one. The active
 * PlacingData is the shared state. Every assignment to it raises OnPlacingData, including
 * assignments of null, so listeners can show or hide connection markers. Cancel and TurnOff end a
 * preview without placing it, and only Cancel hands crafted materials back.
 */
using Object = UnityEngine.Object;

namespace GALMEZA.Survival.Build
{
    using System;
    using System.Collections;
    using System.Linq;
    using DataBase;
    using DataBase.GameClasses;
    using Patterns;
    using Person;
    using Plugins.Splunk;
    using Portable;
    using Portable.Pool;
    using Portable.Singletons;
    using Services.Analytics;
    using Tips;
    using GALMEZA.Survival.Environment;
    using Reusable.Scriptable;
    using UnityEngine;
    using Zenject;

    public class BuildController : SingletonMono<BuildController>
    {
        /// <summary>
        /// Length of the view ray in world units. It is also the distance ahead where the preview
        /// is parked when the ray hits nothing.
        /// </summary>
        private const float MaxLegth = 15f;

        [SerializeField]
        public CarcassData CarcassData;
        [SerializeField]
        public SimpleAudioEvent AudioEvent;
        public MaterialSwapEffector BuildEffector;

        [SerializeField]
        private PlacingData _placingData;
        /// <summary>
        /// A single instance is reused by every pass of the Placing loop, so the preview is
        /// repositioned about every 0.03 s.
        /// </summary>
        private WaitForSeconds _placingRate = new WaitForSeconds(0.03f);

        /// <summary>
        /// Created lazily by the static property and shared by all instances of the controller.
        /// </summary>
        private static BuildSaveModule _buildSaveModule;
        public const string BUILD_PATH = "BuildPrimitives/";

        public PlacingData PlacingData
        {
            get => _placingData;
            // The setter is the only place that raises OnPlacingData. Assign through it rather
            // than through the field, or listeners miss the change.
            private set
            {
	            _placingData = value;
	            OnPlacingData?.Invoke(value);
            }
        }

        public static BuildSaveModule BuildSaveModule
        {
            get
            {
                if (_buildSaveModule != null) return _buildSaveModule;
                _buildSaveModule = new BuildSaveModule();
                return _buildSaveModule;
            }
        }

        private IEnumerator _placing;
        [Inject] private PlayerSignal _playerSignal;

        public static event Action<PlacingData> OnPlacingData;
        /// <summary>
        /// Invoked from AcceptPlaceItem after the position check succeeds and before the object is
        /// registered or placed.
        /// </summary>
        public static Action<BuildObject> OnStructurePlaced;

        public override void Awake()
        {
            base.Awake();

            BuildSaveModule.Initialize();
        }

        private void OnEnable()
        {
            ContextMenuUIController.OnBuild += Build;
        }

        private void OnDisable()
        {
            ContextMenuUIController.OnBuild -= Build;
        }

        /// <summary>
        /// Materials are taken first with the last flag false. If the prefab cannot be spawned, the
        /// same call is repeated with the flag true, which is also what Cancel uses to hand them
        /// back.
        /// </summary>
        public void BuildResources(CraftPivot pivot)
        {
            Cancel();

            CraftRecord[] records = DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(rec => rec.RecepieId == pivot.RecepieId);
            Debug.Log("Discard Resources " + records.Length);
            Craft.CraftManager.DiscardResources(records, 1, false);

            var go =  AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(GetPath(GameConveter.ToName(pivot.ResultId)));
            
            if (go == null)
            {
	            SingletonMonoBehaviour<SplunkController>.Instance.SendException("[BuildController] All Ref", $"BuildController \n BuildResources(CraftPivot pivot) {pivot.ResultId}");
	            Craft.CraftManager.DiscardResources(records, 1, true);
	            return;
            }
            
            // If the spawn failed, the materials are given back and no preview is started.
            TurnOn(new PlacingData(this, Camera.main.transform, go.GetComponent<BuildObject>(),  pivot));
        }

        /// <summary>
        /// Inventory previews are started here. Unlike BuildResources, nothing is taken from the
        /// player until a placement succeeds.
        /// </summary>
        public void Build(ItemRecord record)
        {
            // Cancel despawns the current preview and refunds a recipe's materials; inventory items
            // are only discarded in TryContinue after a placement.
            Cancel();
            var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(GetPath(record.Name));
            if (go == null)
            {
	            SingletonMonoBehaviour<SplunkController>.Instance.SendException("[BuildController] All Ref", $"BuildController \n Build(InventoryRecord record) {record.Name}");
	            return;
            }
            
            TurnOn(new PlacingData(this, UnityEngine.Camera.main.transform, go.GetComponent<BuildObject>(),  record));
        }

        public static string GetPath(int id)
        {
            return GetPath(GameConveter.ToName(id));
        }
        /// <summary>
        /// Prefixes the resources path with BUILD_PATH, so each result starts with
        /// "BuildPrimitives/".
        /// </summary>
        public static string GetPath(string name)
        {
            return BUILD_PATH + GameConveter.GetResourcesPath(name);
        }

        /// <summary>
        /// Maps each hit collider to the nearest BuildObject up its hierarchy and drops the preview
        /// itself. The result can hold the same object more than once when several of its colliders
        /// were hit. Null input returns null.
        /// </summary>
        public static T[] Cast<T>(Collider[] colliders, T buildObject) where T : Component
        {
            if (colliders == null)
            {
                return null;
            }
            return colliders.Where(x => x != null).Select(x => x.GetComponentInParent<T>()).Where(x => x != null && x != buildObject).ToArray();
        }

        /// <summary>
        /// When the preview can snap, it takes the root's carcass position plus the dot offset,
        /// transformed by the root's scale and rotation. Its rotation becomes carcass rotation ×
        /// dot rotation × AdditiveRotation, so Rotate only has an effect while the preview is
        /// snapped.
        /// </summary>
        public static bool ConnectCheck(PlacingData processData, BuildObject[] buildObjects, Vector3 nearVector)
        {
            if (buildObjects == null)
            {
                Debug.LogWarning("(buildObjects == null)");
                return false;
            }

            processData.UpdateConnectings(buildObjects, nearVector);
            if (processData.IsConnected)
            {
                processData.BuildObject.transform.position = processData.ConnectionRoot.CarcassTransform.position + processData.ConnectionRoot.transform.TransformVector(processData.ConnectionDot.WorldLocalDelta);
                processData.BuildObject.transform.rotation = processData.ConnectionRoot.CarcassTransform.rotation * processData.ConnectionDot.WorldLocalRotation * processData.AdditiveRotation;
            }

            return processData.IsConnected;
        }

        /// <summary>
        /// Searches a sphere, not a box. Its radius is the diagonal of the collider size, so a size
        /// of (2,2,2) gives a radius of about 3.46. Triggers on every layer are included.
        /// </summary>
        public static Collider[] CheckBox(BuildObject buildObject, Vector3 hitPoint, Quaternion needRotation, BoxCollider buildCollider)
        {
            float offsetMagnitude = buildCollider.size.magnitude;
            Collider[] colliders = Physics.OverlapSphere(hitPoint, offsetMagnitude, Physics.AllLayers, QueryTriggerInteraction.Collide);
            return colliders;
        }
        
        /// <summary>
        /// Positions the preview for one frame and sets BuildState. It returns whether a placement
        /// there is allowed. Both Placing and AcceptPlaceItem call it, and the result of that call
        /// is what decides whether a placement commits.
        /// </summary>
        private static bool FindRoot(PlacingData data)
        {
            // Only the yaw is kept. A camera pitched 30° down with yaw 90° gives (0,90,0), so a
            // free-standing preview stays upright.
            var checkRotation = Quaternion.Euler(0, data.RaycastRoot.rotation.eulerAngles.y, 0);
            var hits = Physics.RaycastAll(data.RaycastRoot.position, data.RaycastRoot.forward, MaxLegth);
            // Hits on the preview itself are removed. Otherwise the ray would land on the object
            // it is moving.
            hits = hits.Where(z => z.transform.parent != data.BuildObject.transform && z.collider != data.BuildObject.BuildCollider).ToArray();

            if (hits.Length == 0)
            {
                data.BuildObject.transform.position = data.RaycastRoot.position + data.RaycastRoot.forward * MaxLegth;
                data.BuildState = BuildState.Error;
                return false;
            }

            var nearHit = hits.Nearest(data.RaycastRoot.position);
            Debug.DrawRay(data.RaycastRoot.position, data.RaycastRoot.forward * MaxLegth, Color.black);
            Debug.DrawLine(data.RaycastRoot.position, nearHit.point, Color.green);

            Collider[] colliders = CheckBox(data.BuildObject, nearHit.point, checkRotation, data.BuildObject.BuildCollider);
            var buildObjects = Cast(colliders, data.BuildObject);

            // Snapping to an existing structure takes priority over tag-based ground placement.
            if (ConnectCheck(data, buildObjects, nearHit.point))
            {
                data.BuildState = BuildState.Active;
                return true;
            }

            // Without a snap, the nearest surface must carry a tag that the preview lists in Tags.
            hits = hits.Where(x => data.BuildObject.Tags.Contains(x.collider.tag)).ToArray();
            if (!hits.Contains(nearHit))
            {
                data.BuildState = BuildState.Error;
                
                data.BuildObject.transform.position = nearHit.point;
                data.BuildObject.transform.rotation = checkRotation;
                


                return false;
            }


            // Reaching this point means nearHit survived the tag filter, so the filtered array is
            // not empty.
            if (hits.Length > 0)
            {
                data.BuildObject.transform.position = nearHit.point;
                data.BuildObject.transform.rotation = checkRotation;

                if (buildObjects == null)
                {
                    data.BuildState = BuildState.Active;
                    return true;
                }
                else
                {
                    data.BuildState = BuildState.Active;
                    // This check reads the tag of the hit's transform, while the filter above used
                    // the collider's tag.
                    return data.BuildObject.Tags.Contains(nearHit.transform.tag);
                }
            }
            
            data.BuildObject.transform.position = nearHit.point;
            data.BuildObject.transform.rotation = checkRotation;
            data.BuildState = BuildState.Error;
            return false;
        }

       

        /// <summary>
        /// Runs until stopped by AcceptPlaceItem, TurnOff or Cancel. It ignores FindRoot's result,
        /// and the outcome is read from BuildState instead.
        /// </summary>
        private IEnumerator Placing()
        {
            while (true)
            {
                FindRoot(PlacingData);
                yield return _placingRate;
            }
        }

        /// <summary>
        /// Only one preview can be active at a time. Build and BuildResources call Cancel first so
        /// that this guard passes.
        /// </summary>
        public void TurnOn( PlacingData prossData)
        {
            if (PlacingData != null)
            {
                Debug.LogError("[BuildController] -> TurnOn : Already active. Use TurnOff first! ");
                return;
            }

            PlacingData = prossData;
            
            BuildEffector.GameInitialize(prossData.BuildObject.gameObject);
            if (_placing != null) StopCoroutine(_placing);
            _placing = Placing();
            StartCoroutine(_placing);
        }

        /// <summary>
        /// FindRoot is run again here, so the commit uses the position at the moment of the click
        /// rather than the last coroutine pass. On failure the preview stays active.
        /// </summary>
        public void AcceptPlaceItem(PlacingData placingData)
        {
            if(placingData == null) return;

            if (!FindRoot(placingData))
            {
	            AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip("Cant place here.", 3f, 0);
	            Debug.LogError("CANT PLACE HERE! NOTHING TO HIT");
	            return;
            }
            
            OnStructurePlaced?.Invoke(placingData.BuildObject);
            
            AnalyticsService.SendEvent("Builded", placingData.BuildObject.gameObject.name, string.Empty);

            // Only snapped objects or objects that can start a structure are registered with
            // MatrixManager, together with the root and dot they attached to.
            if (placingData.IsConnected || placingData.CanBeRoot)
            {
                SingletonMono<MatrixManager>.Instance.NewElement(placingData.ConnectionRoot, placingData.BuildObject, placingData.ConnectionDot);
                placingData.BuildObject.Place(null, false);
            }
            else
            {
                placingData.BuildObject.Place(null, true);
            }
            placingData.BuildState = BuildState.Builded;
            // The event argument is the crafted result id when a recipe is in use, and otherwise
            // the inventory item id.
            _playerSignal?.Fire(EventConstants.Player.PLACE_ITEM, (placingData.CraftPivot != null ? placingData.CraftPivot.ResultId : placingData.ItemRecord.Id).ToString());
            
            SingletonMono<BuildController>.Instance.AudioEvent.Play(PlayerStats.Instance.AudioSource);
            
            StopCoroutine(_placing);
            _placing = null;

            // PlacingData must be null before TryContinue. Otherwise its Build or BuildResources
            // would call Cancel, which would despawn the object just placed and refund its
            // materials, and TurnOn would reject the new preview.
            PlacingData = null;
            
            TryContinue(placingData);
        }

        /// <summary>
        /// Starts the next preview of the same kind while the player can still afford one, so
        /// several pieces can be placed in a row.
        /// </summary>
        private void TryContinue(PlacingData placingData)
        {
            if (placingData.CraftPivot != null)
            {
                var record = DataBaseManager.BalanceDataBase.Table<CraftRecord>().Where(rec => rec.RecepieId == placingData.CraftPivot.RecepieId).ToArray();
                var pivot = placingData.CraftPivot;
                // BuildResources takes the materials again, so this check ensures one more unit
                // can be paid for.
                if (Craft.CraftManager.HasEnoughResources(record, 1))
                {
                    BuildResources(pivot);
                }
            }
            
            if (placingData.ItemRecord != null)
            {
                Inventory.ItemStorageManager.Discard(placingData.ItemRecord, 1);
                var record = placingData.ItemRecord;
                // Count is read after the Discard above. A new preview opens only while the record
                // still reports items left.
                if (placingData.ItemRecord.Count > 0)
                {
                    Build(record);
                }
            }
        }

        /// <summary>
        /// Despawns the preview without returning crafted materials. Use Cancel when they must be
        /// given back.
        /// </summary>
        public void TurnOff()
        {
            if (PlacingData == null) return;
            StopCoroutine(_placing);
            _placing = null;
            AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(PlacingData.BuildObject.gameObject);
            PlacingData = null;
        }

        public void Cancel()
        {
            if (PlacingData == null) return;
            
            StopCoroutine(_placing);
            _placing = null;
            AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(PlacingData.BuildObject.gameObject);
            
            // CraftPivot is read before PlacingData is cleared below, because afterwards the pivot
            // would be lost.
            if (PlacingData.CraftPivot != null)
            {
                CraftRecord[] records = DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(rec => rec.RecepieId == PlacingData.CraftPivot.RecepieId);
                Craft.CraftManager.DiscardResources(records, 1, true);
            }
            
            PlacingData = null;
        }

        /// <summary>
        /// Each call multiplies in one step for the preview's BuildType, so a 90° step brings the
        /// preview back to its start after four calls. A type with no step entry cannot be rotated.
        /// </summary>
        public void Rotate()
        {
            if (PlacingData != null)
            {
                var step = CarcassData.RotationSteps.FirstOrDefault(x => x.BuildType == PlacingData.BuildObject.BuildType);
                if (step == null)
                {
                    Debug.Log("Cant Rotate This. No Data! ");
                    return;
                }
                
                PlacingData.AdditiveRotation *= step.RotationStep;
            }
        }
    }
}
