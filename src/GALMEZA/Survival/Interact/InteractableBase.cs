/*
 * Base interactable component. It supplies defaults for activity, icon, menu name and interact
 * time that subclasses override. It also drives the outline highlight that InteractionTrigger
 * toggles on the closest interactable. The outline component is looked up lazily and cached, and
 * the icon sits above the object by a serialized offset.
 */
using System;
using GALMEZA.Survival.Environment;
using UnityEngine;

namespace GALMEZA.Survival.Interact
{
    public partial class InteractableBase : MonoBehaviour, IInteractable, IComparable
    {
        [HeaderAttribute("Interaction")]
        [SerializeField] private Vector3               Offset = Vector3.up;
        [UnityEngine.SerializeField] private OutlineEffector _outlineEffector;

        /// <summary>
        /// The base is never active: the getter returns false and the setter discards the value, so
        /// only an override can make an interactable selectable.
        /// </summary>
        public virtual bool IsActive
        {
            get { return false; }
            set { }
        }

        public virtual OutlineEffector    OutlineEffector
        {
            get
            {
                // Falls back to a GetComponent lookup on the same GameObject and caches it; when
                // none exists the field stays null and the lookup repeats on the next read.
                if (_outlineEffector == null)
                {
                    _outlineEffector = GetComponent<OutlineEffector>();
                }

                return _outlineEffector;
            }

            set => _outlineEffector = value;
        }


        public virtual void Initialize()
        {
        }


        public virtual void OnStateEnter()
        {
        }


        public virtual IconPath IconName
        {
            get { return IconPath.TakeIcon; }
        }

        public virtual string MenuName
        {
            get { return "NOT INITIALIZED"; }
        }


        public virtual float InteractTime
        {
            get
            {
                return 0;
            }
        }

        public Vector3 IconPosition
        {
            get { return transform.position + Offset; }
        }

        public virtual void HightLight()
        {
            // Without an outline component the highlight is skipped with a warning instead of
            // throwing.
            if (OutlineEffector == null)
            {
                Debug.LogWarning("No OutlineEffector " + gameObject.name);
                return;
            }

            OutlineEffector.SetOutline(true);
        }

        public virtual void UnHightlight()
        {
            if (OutlineEffector == null)
            {
                Debug.LogWarning("No OutlineEffector " + gameObject.name);
                return;
            }

            OutlineEffector.SetOutline(false);
        }

        public bool Equals(InteractableBase other)
        {
            return this == other;
        }
    }
}
