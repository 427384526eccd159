/*
 * Shows the equipped weapon in the character's right hand and sets the animator parameters to
 * match. EquipWeapon first returns any current model to the pool, so at most one is held. A null
 * weapon resets AttackState, AttackType and EquipedHand to zero. Otherwise it selects the IK pair,
 * derives a pool key from the balance name and spawns the model. It then parents the model to
 * RightHand with a zeroed local transform and sets the animator to the weapon's attack type.
 */
using UnityEngine;
using GALMEZA.Patterns;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.Pool;
namespace GALMEZA.Survival.Person.Equip
{
    public class EquipVisualController : MonoBehaviour
    {
        public Transform RightHand;
        public Transform LeftHand;
        public Animator Animator;
        public HandsIKManager _IkManager;

        [Tooltip("Экипированное оружие")]
        [SerializeField] 
        public GameObject _weaponEquiped;

        [ContextMenu("Init")]
        public void Reset()
        {
            Animator = gameObject.GetComponent<Animator>();
            // Looks for the IK manager under the parent, so this object needs a parent.
            _IkManager = transform.parent.GetComponentInChildren<HandsIKManager>();
        }

        /// <summary>
        /// Равные балансу названия префаба
        /// </summary>
        public string[] tirs = new string[]
        {
            "Makeshift",
            "Skilful"
        };
        public void EquipWeapon(Weapon weapon)
        {
            if (_weaponEquiped)
            {
                AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(_weaponEquiped);
                _weaponEquiped = null;
            }

            if (weapon == null)
            {
                Animator.SetFloat("AttackState", 0);
                Animator.SetInteger("AttackType", 0);
                Animator.SetInteger("EquipedHand", 0);
                return;
            }

           

            _IkManager.SetActivePair(weapon);

            string name = string.Empty;

            // The first tier whose text appears in the name has that many leading characters cut:
            // "MakeshiftAxe" becomes "Axe", then "Items/Axe".
            foreach(var tir in tirs)
            {
                if (weapon.Name.Contains(tir))
                {
                    name = weapon.Name.Substring(tir.Length);
                    break;
                }
            }
            
            // A name equal to a tier, or one with no tier, keeps the full balance name.
            if(string.IsNullOrEmpty(name))
                name = weapon.Name;
            
            name = "Items/" + name;
            _weaponEquiped = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(name);
            if (!_weaponEquiped)
            {
                Debug.LogError($"There is No Weapon Model. Parsed Name: {name}. Balance Name:{weapon.Name}");
                return;
            }

            _weaponEquiped.transform.SetParent(RightHand);
            _weaponEquiped.transform.localPosition = Vector3.zero;
            _weaponEquiped.transform.localScale = Vector3.one;
            _weaponEquiped.transform.localRotation = Quaternion.identity;

            // Puts the model and all its children on layer 30.
            Base.SetLayerRecursive(_weaponEquiped, 30);

            Animator.SetFloat("AttackState", (float)weapon.AttackType);
            Animator.SetInteger("AttackType", (int)weapon.AttackType);
            Animator.SetInteger("EquipedHand", 1);
        }

    }
}
