/*
 * An interactable workbench in the scene. On Awake it loads every balance row whose Name equals
 * its source name, taken from the GameObject name, and sets layer 29 recursively. Using it raises
 * the static OnSetActive event, which CraftManager handles by making it the active workbench. Its
 * InstanceSave handler id is the key under which that job is saved.
 */
using System;
using static GALMEZA.Patterns.Base;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Interact;
using GALMEZA.Portable.Pool;
using UnityEngine;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine.Serialization;
using System.Linq;
using GALMEZA.Survival.DataBase;

namespace GALMEZA.Survival.Craft
{
    public class GameWorkbench : InteractableBase
    {
        /// <summary>
        /// Static, so one subscriber hears every workbench; the sender is passed as the argument.
        /// </summary>
        public static event System.Action<GameWorkbench> OnSetActive;

        [UnityEngine.SerializeField]
        private CraftWorkbenchBalance[] _wbBalances;

        /// <summary>
        /// A name entered here in the inspector is kept, since SourceName derives one only when
        /// this is empty.
        /// </summary>
        public string _sourceName;

        public CraftingData WorkbenchData;
        public InstanceSave _instanceSave;

        /// <summary>
        /// CraftManager compares only the first entry's type but fires a signal for every entry; no
        /// matching row gives an empty array.
        /// </summary>
        public CraftWorkbenchBalance[] WbBalances
        {
            get { return _wbBalances; }
        }

        #region WorkbenchUI

        public override float InteractTime
        {
            get
            {
                return 0.1f;
            }
        }

        public override bool IsActive
        {
            get
            {
                return true;
            }
        }

        public override IconPath IconName
        {
            get
            {
                return IconPath.WorkbenchIcon;
            }
        }

        public override string MenuName
        {
            get
            {
                return "Use";
            }
        }

        public string SourceName
        {
            get
            {
                if (string.IsNullOrEmpty(_sourceName))
                {
                    // The name up to its first space, then up to its first '(': "Forge (1)" and
                    // "Forge(Clone)" both give "Forge".
                    _sourceName = gameObject.name.Split(' ')[0];
                    _sourceName = _sourceName.Split('(')[0];
                }
                return _sourceName;
            }
        }

        #endregion

        /// <summary>
        /// The context menu lets the balances be loaded in the editor as well as in Awake.
        /// </summary>
        [ContextMenu("Initialize")]
        void Init()
        {
            _wbBalances = DataBaseManager.BalanceDataBase.Table<CraftWorkbenchBalance>().Where(x => x.Name == SourceName).ToArray();
        }

        private void Awake()
        {
            Init();
            if (IsActive)
                gameObject.SetLayerRecursive(29);
        }


        public override void Use()
        {
            if (OnSetActive != null) OnSetActive(this);
        }

        #region Save Load


        public InstanceSave InstanceSave
        {
            get
            {
                // Finds or adds the InstanceSave component once, then returns the cached one.
                if (_instanceSave == null) _instanceSave = GetComponent<InstanceSave>();
                if (_instanceSave == null) _instanceSave = gameObject.AddComponent<InstanceSave>();

                return _instanceSave;
            }
        }
        #endregion
    }

}
