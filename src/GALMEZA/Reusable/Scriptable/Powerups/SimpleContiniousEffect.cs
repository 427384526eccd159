/*
 * Base class for effects that stay active over time. ApplyTo first reverts any earlier application
 * and then registers the asset with GameEffectsManager. The manager calls Execute every frame and
 * calls Exit once IsComplete is true; the base IsComplete is always false. HandlerId is the key
 * that EffectsSavesManager writes and matches on load.
 */
using UnityEngine;
using GALMEZA.Portable.Singletons;

namespace GALMEZA.Reusable.Scriptable.Powerups
{
    public abstract class SimpleContiniousEffect : PowerupEffect, IContiniousEffects, ISaveableEffects
    {
        public virtual bool IsComplete
        {
            get { return false; }
        }

        [SerializeField]
        private string _handlerId;

        public override void ApplyTo(GameObject go)
        {
            Debug.Log(this + " Effect Apply " + go.name);
            Revert();
            GameEffectsManager.Instance.AddEffect(this);
        }

        public virtual void Execute()
        {

        }

        public override void Revert()
        {

        }

        public virtual void Exit()
        {

        }

        public string HandlerId
        {
            get { return _handlerId; }
            private set { _handlerId = value; }
        }

        [ContextMenu("InitializeHandler")]
        private void InitializeHandler()
        {
            // Run from the editor context menu; it fills the serialized id from the asset's
            // instance id.
            HandlerId = GetInstanceID().ToString();
        }

        public virtual void Save()
        {

        }

        public virtual void Load()
        {

        }

        public virtual void Delete()
        {

        }
    }
}
