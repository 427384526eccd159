/*
 * Gives a component a numeric handler id and its scene name, which save code combines into keys.
 * The id comes from GetInstanceID and is assigned lazily by the HandlerId getter. An object
 * outside a named scene, such as a prefab asset, gets no id, and its getter keeps returning 0.
 */
using System;
using UnityEngine;

namespace GALMEZA.Survival.SaveLoadModule
{
    [DisallowMultipleComponent]
    public class InstanceSave : MonoBehaviour, IInstanceSave
    {
        #region Fields & Properties

        [SerializeField] public int _handlerId;
        public int HandlerId
        {
            get
            {
                if ( _handlerId == 0 )
                {
                    InitializeHandler();
                }
                return _handlerId;
            }
            set => _handlerId = value;
        }

        [SerializeField] string _scene;
        public string Scene { get => _scene; set => _scene = value; }

        #endregion

        #region Methods

        [ContextMenu("Initialize In Editor")]
        public virtual void InitializeEditor()
        {
            if ( string.IsNullOrEmpty(gameObject.scene.name) )
            {
                return;
            }

            // Unlike InitializeHandler, this always overwrites an existing id.
            _handlerId = gameObject.GetInstanceID();
            _scene = gameObject.scene.name;
        }
        public virtual void InitializeHandler(Predicate<int> extraPredicate = null)
        {
            if ( string.IsNullOrEmpty(gameObject.scene.name) ) return;

            if ( _handlerId == 0 )
            {
                _handlerId = gameObject.GetInstanceID();
            }

            _scene    = gameObject.scene.name;

            // When the caller's predicate reports the id as taken, the id is bumped by one; the
            // new value is not tested again.
            if ( extraPredicate != null && extraPredicate(_handlerId) )
            {
                _handlerId++;
            }
        }
        
        [ContextMenu("Drop Handler")]
        public virtual void DropHandler()
        {
            // Ids are dropped only for an object outside any scene, such as a prefab asset.
            if ( string.IsNullOrEmpty(gameObject.scene.name) )
            {
                HandlerId = 0;
                Scene = string.Empty;
            }
        }
        
        #endregion
    }
}
