/*
 * Implements a chest whose storage is keyed by its InstanceSave handler id and sized by capacity.
 * Using it only raises the static OnChestOpen with this chest, so any opening UI belongs to
 * subscribers. Interaction stays off until PlaceChest or ChestInitialize sets _canInteract.
 */
using System;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.Tips;
using GALMEZA.Survival.UI;
using UnityEngine;

namespace GALMEZA.Survival.Chests
{
    [RequireComponent(typeof(InstanceSave))]
    public class ChestBase : InteractableBase
    {

        /// <summary>
        /// Static, so a single subscriber hears every chest and tells them apart by the argument.
        /// </summary>
        public static event Action<ChestBase> OnChestOpen;
        public ItemStorage _storage;
        [Header("Chest")]
        public int capacity = 4;
        private bool _isOpen;
        [SerializeField] private InstanceSave _instanceSave;
        [SerializeField] private bool _canInteract;

        public ItemStorage Storage
        {
            get
            {
                // A new ItemStorage is built when the id or capacity no longer match; for example,
                // raising capacity from 4 to 6 gives ItemStorage(id, 6) on the next access, and
                // the old instance is dropped.
                if (_storage == null || _storage.HandlerId != InstanceSave.HandlerId || _storage.Limit != capacity)
                {
                    _storage = new ItemStorage(InstanceSave.HandlerId, capacity);
                }
                return _storage;
            }
        }

        public override void Use()
        {
            OnChestOpen?.Invoke(this);
        }

        public override bool IsActive => _canInteract;

        public override float InteractTime => 0.25f;

        public override IconPath IconName => IconPath.TakeIcon;

        [SerializeField]
        public InstanceSave InstanceSave
        {
            get
            {
                if (!_instanceSave)
                {
                    _instanceSave = GetComponent<InstanceSave>();
                }
                if (!_instanceSave)
                {
                    _instanceSave = gameObject.AddComponent<InstanceSave>();
                }
                return _instanceSave;
            }
        }

        public void PlaceChest(string chestInfo = null)
        {
            if (chestInfo != null)
            {
                // Null leaves the handler id unchanged; text that does not parse sets it to 0, as
                // int.TryParse does on failure.
                int.TryParse(chestInfo, out InstanceSave._handlerId);
            }
            this._canInteract = true;
        }

        [ContextMenu("Initialize Chest")]
        public void ChestInitialize()
        {
            var chestName = gameObject.name;
            var chestId = chestName.ToId();
            // The balance record is found by an id derived from the object's name, and its
            // Capasity replaces the inspector value.
            capacity = DataBaseManager.BalanceDataBase.GetUltimateRecord<Chest, UltimateData>(chestId, x => x.Id == chestId).Capasity;
            _canInteract = true;
            gameObject.SetLayer(29);
        }

        private static bool CheckChestIdExist(int chestId)
        {
            // True when any ChestRecord in the game database has this handler id.
            var exist = DataBaseManager.GameDataBase.Table<ChestRecord>().FirstOrDefault(x => x.HandlerId == chestId) != null;
            return exist;
        }
    }
}
