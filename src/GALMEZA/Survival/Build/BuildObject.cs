/*
 * Gives a placed building piece its runtime life cycle. An editor-prepared piece starts with its
 * colliders and interaction behaviours switched off, and Place turns them on, adds a walkable
 * nav-mesh piece for floor-like types and records the piece for saving. A MatrixId of 0 marks a
 * free-standing piece, and only such pieces are written to or removed from
 * BuildController.BuildSaveModule here. When the sibling EnvironmentObject reports destruction,
 * the piece is taken out of its grid through MatrixManager and, if free-standing, out of the save
 * table. SetActiveCombines hides the connector mesh that faces a neighbouring piece.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Survival.Interact;
using GALMEZA.Patterns;
using GALMEZA.Plugins.Splunk;
using GALMEZA.Portable.Extensions;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses.Build;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.SaveLoadModule;
using SQLite4Unity3d;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GALMEZA.Survival.Build {
    /// <summary>
    /// Matrix stores this type through IMatrixPart.MatrixId and reads Size to decide how many
    /// stacked cells a piece fills.
    /// </summary>
    [Serializable]
    public class BuildObject : MonoBehaviour, IMatrixPart {
        public BuildData Parent;
        [SerializeField] public BuildType BuildType;
        
        /// <summary>
        /// Zero means the piece belongs to no grid; AddToSave and ListenOnDestroy test for exactly
        /// this value, and Matrix sets a real id when it loads a piece into a grid.
        /// </summary>
        [Tooltip("Leave it ZERO!")]
        [SerializeField]private int _matrixId;
        public int MatrixId { get=>_matrixId; set=> _matrixId=value; }
        public string[] Tags;

        /// <summary>
        /// Size.y is the number of vertical grid cells the piece takes, so the default Vector3.up
        /// fills one; Matrix.SetElement loops while i &lt; Size.y.
        /// </summary>
        [Header("Important: Set Size! ")]
        [Tooltip("Bug: Wrong Matrix Incert! ")]
        [SerializeField]public Vector3 Size = Vector3.up;
        
        private void Reset() {
        }

        /// <summary>
        /// The quaternion (0,1,0,0) is a half turn about Y: rotating a vector by it negates x and z
        /// and keeps y, e.g. (1,0,2) becomes (-1,0,-2).
        /// </summary>
        private Quaternion quaternion180Y = new Quaternion(0,1,0,0);

        private EnvironmentObject _environmentObject;
        public EnvironmentObject EnvironmentObject => _environmentObject??
                                                      (_environmentObject = GetComponent<EnvironmentObject>());

        

        /// <summary>
        /// Subscribes to the destruction event; OnDisable removes the same handler, so one
        /// enable-disable cycle leaves no extra subscription.
        /// </summary>
        public virtual void OnEnable() {
            if (EnvironmentObject)
                EnvironmentObject.OnDestroyHandler += ListenOnDestroy;
        }

        public virtual void OnDisable() {
            if (EnvironmentObject)
                EnvironmentObject.OnDestroyHandler -= ListenOnDestroy;
        }

        /// <summary>
        /// Grid removal runs first, then the save row goes. Only free-standing pieces (MatrixId 0)
        /// were written by AddToSave, so only they are removed here, keyed by the game-object name
        /// and InstanceSave.HandlerId.
        /// </summary>
        public void ListenOnDestroy(EnvironmentObject environmentObject) {
            Debug.Log("OnEnvironmentDestroy");
            SingletonMono<MatrixManager>.Instance.DeleteElementWithDependencies(this, null);
            if (MatrixId == 0) {
                BuildController.BuildSaveModule.Remove(gameObject, InstanceSave.HandlerId );
            }
        }
        
        

        #region Collider

        private BoxCollider _buildCollider;

        /// <summary>
        /// Looks for a BoxCollider on this object, then on its children, and logs an error when
        /// neither has one; a null result is not kept, so the next read searches again.
        /// </summary>
        public BoxCollider BuildCollider {
            get {
                if(_buildCollider !=null)
                    return _buildCollider;
                _buildCollider = GetComponent<BoxCollider>();
                if (_buildCollider == null) {
                    _buildCollider = GetComponentInChildren<BoxCollider>();
                }

                if (_buildCollider == null) {
                    Debug.LogError("[BuildObject] get_BuildCollider : Not Found " + this.gameObject.name);
                }
                return _buildCollider;
            } set => _buildCollider = value;
        }

        [Header("Important: Use \"InitColliders\"!")]
        [SerializeField]protected List<Collider> _colliders;

        /// <summary>
        /// SETS Colliders , called After build was created. In the editor.
        /// </summary>
        [ContextMenu("Init Colliders") ]
        protected void InitColliders() {
            // Editor step run from the context menu: gathers every collider on the piece and its
            // children into the serialized list and switches them off, so the piece does not
            // collide until ActivateColliders, which needs this list to have been filled.
            _colliders = new List<Collider>();
            _colliders.AddRange(GetComponentsInChildren<Collider>());
            foreach (var col in _colliders) {
                col.enabled = false;
            }
        }

        /// <summary>
        /// Tun ON Colliders(collider) = Adding a blocks on building.
        /// </summary>
        public void ActivateColliders() {
            // Entries can be null if a child collider was removed after the list was made, so they
            // are skipped.
            foreach (var col in _colliders) {
                if(col!=null)
                    col.enabled = true;
            }
        }

        #region COMBINES
        
        public GALMEZA.Portable.Extensions.GameObjectVector3Pair[] combineDeactivate;
        
        /// <summary>
        /// The given world direction is flipped by quaternion180Y and then compared with each
        /// pair's local offset, doubled and turned into world space by TransformVector (rotation
        /// and scale). Both sides go through Round(0.1f) before the exact comparison. The first
        /// matching pair has its GameObject deactivated, and with no match nothing changes. A zero
        /// direction returns early with a warning.
        /// </summary>
        public void SetActiveCombines(Vector3 worldSpaceCombines, bool state = false ) {
            worldSpaceCombines = quaternion180Y * worldSpaceCombines;
            if (worldSpaceCombines == Vector3.zero) {
                Debug.LogWarning("[BuildObject] Found My Self");
                return;
            }
            GameObjectVector3Pair combine = null;
            foreach (var pair in combineDeactivate) {
                var globalExitPointDirection = transform.TransformVector(pair.second*2);
                var isExitPointInThisDirection = globalExitPointDirection.Round(0.1f) == (worldSpaceCombines.Round(0.1f) );
                if (isExitPointInThisDirection) {
                    combine = pair;
                    break;
                }
            }
            if(combine != null       &&  combine.first != null) { 
                combine.first.SetActive(false);
            }
        }

        #endregion
        #endregion


        #region AfterPlaceBehaviours

        /// <summary>
        /// Editor step: prefers a single InteractableStateMachine; when the object has none, it
        /// takes every InteractableBase on it other than this one, and switches all chosen
        /// behaviours off until ActivateBehaviours.
        /// </summary>
        [ContextMenu("Find Interactables")]
        private void Find() {
            _activateBehaviours = new MonoBehaviour[] {GetComponent<InteractableStateMachine>()};
            if (_activateBehaviours[0] == null) {
                _activateBehaviours = GetComponents<InteractableBase>().Where(x => x != this).ToArray();
            }
            foreach (var behaviour in _activateBehaviours) {
                behaviour.enabled = false;
            }
        }

        [Tooltip("Behaviours That activates after place")]
        [SerializeField]private MonoBehaviour[] _activateBehaviours;

        private GameObject _dynamicNavMesh;

        /// <summary>
        /// Loaders pass add false because the row they read from already exists; a freshly built
        /// piece passes true so AddToSave records it. Behaviours, colliders and nav mesh are
        /// enabled before the save step.
        /// </summary>
        public void Place(IInstanceSave saveObject, bool add = true) {
            ActivateBehaviours();
            ActivateColliders();
            AddNavMesh();
            InstanceSave.InitializeHandler(null);
            if(add)
                AddToSave(saveObject);
        }

        public void AddNavMesh() {
            // Only Foundation, Floor and Stairs get a nav-mesh piece, loaded by the enum name,
            // e.g. BuildType.Floor loads "BuildPrimitives/DynamicNavMesh/Floor". It is spawned as
            // a child at the piece's pose and cached, so a second Place spawns no duplicate.
            if (BuildType == BuildType.Foundation || BuildType == BuildType.Floor || BuildType == BuildType.Stairs) {
                if (!_dynamicNavMesh) {
                    _dynamicNavMesh = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(
                        Resources.Load<GameObject>("BuildPrimitives/DynamicNavMesh/" + BuildType),
                        transform.position, transform.rotation, transform, Vector3.one);
                }
            }
        }

        /// <summary>
        /// Uses the given save object, or else one on this game object. A save object with
        /// HandlerId 0 is initialized first, and its HandlerId becomes the row's instance id, which
        /// stays 0 when there is no save object.
        /// </summary>
        public void AddToSave(IInstanceSave saveObject) {
            if (saveObject == null) {
                saveObject = GetComponent<IInstanceSave>();
            }
            int parentId = 0;
            if (saveObject != null) {
                if (saveObject.HandlerId == 0) {
                    saveObject.InitializeHandler(null);
                }
                parentId = saveObject.HandlerId;
            }
         
            if (MatrixId == 0) {
                BuildController.BuildSaveModule.Add(gameObject, parentId);
            }
        }

        public void ActivateBehaviours() {
            for (int i = 0; i < _activateBehaviours.Length; i++) {
                if(_activateBehaviours[i]!=null)
                    _activateBehaviours[i].enabled = true;
            }
        }

        #endregion

        #region Save

        [Header("SaveGameFiles Instance")]
        [SerializeField]private InstanceSave _instanceSave;

        /// <summary>
        /// Resolves the serialized reference, then a component on the object, and adds a new
        /// InstanceSave when both are missing, so LoadLocation and Matrix set HandlerId on it
        /// directly.
        /// </summary>
        public InstanceSave InstanceSave {
            get {
                if (_instanceSave == null) {
                    _instanceSave = GetComponent<InstanceSave>();
                }
                if (_instanceSave == null) {
                    _instanceSave = gameObject.AddComponent<InstanceSave>();
                }

                return _instanceSave;
            }
        }

        [ContextMenu("Debug Matrix Position")]
        protected void DebugMatrixPosition()
        {
            // Editor check: finds the grid with this piece's MatrixId and logs the index FindIndex
            // returns for this piece.
            var matrix = SingletonMono<MatrixManager>.Instance.FindMatrixById(MatrixId);
            Vector3 pos = matrix.Elements.FindIndex(this);
            Debug.Log($"{MatrixId} {pos}");
        }

     
        #endregion
    }
}
