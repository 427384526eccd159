/*
 * Adds taming, hunger and a status canvas to a SmartAI. Giving the animal an item whose name is in
 * PossibleNames calls Tame, which attaches a pooled canvas, fills or restores health and hunger,
 * raises OnTameThis and moves the animal to layer 29. Update does nothing until that canvas
 * exists; after that it drains hunger, drains health once hunger is empty, and passes both values
 * to the canvas. An animal counts as tamed while its group's leader is the player's transform.
 */
using GALMEZA.Patterns;
using GALMEZA.Portable;
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable;
using GALMEZA.Survival.Farm.UI;
using GALMEZA.Portable.Pool;
using GALMEZA.Survival.Person.Attack;
using GALMEZA.Survival.Tips;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GALMEZA.Survival.AI.Tame {
    [RequireComponent(typeof(SmartAI))]
    public class SmartAITame : MonoBehaviour, IGameItemReciver {
        public const string HUNGER_WARNING = "Your animal {0} is hungry";

        [Header("Tame")]
        public SmartAI _entity;
        public GameObject _TameCanvasGameObject;
        public SmartAITameUIController _tameUIController;

        public static event Action<SmartAITame> OnTameThis;
        public RangedFloatValue TameValue = new RangedFloatValue(0, 100, 100);
        public RangedFloatValue Hunger = new RangedFloatValue(0, 100, 100);

        public string[] PossibleNames = {"AnimalFeed"};

        public SmartAI Entity
        {
            get
            {
                if (_entity == null)
                {
                    _entity = GetComponent<SmartAI>();
                }
                return _entity;
            }
            set
            {
                _entity = value;
            }
        }
        public  RangedFloatValue Health => Entity.DamageReciever.Health;

        public void Tame(TamedAnimalSaveData snapshot = null) {
            if (_tameUIController == null) {
                _TameCanvasGameObject = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn("TameCanvas");
                // MoveGameObjectToScene only accepts root objects, so the canvas changes scene
                // before it is parented under the animal.
                SceneManager.MoveGameObjectToScene (_TameCanvasGameObject, gameObject.scene);
                _TameCanvasGameObject.transform.SetParent(transform);
                _TameCanvasGameObject.transform.localPosition = Vector3.zero;
                _TameCanvasGameObject.transform.localRotation = Quaternion.identity;
                _TameCanvasGameObject.transform.localScale = Vector3.one;
                _tameUIController = _TameCanvasGameObject.GetComponent<SmartAITameUIController>();
            }

            // A fresh tame starts at full health and hunger; a save row restores the stored
            // health, hunger and transform instead.
            if (snapshot == null) {
                Health.CurrentValue = Health.MaxValue;
                Hunger.CurrentValue = Hunger.MaxValue;
            }
            else
                snapshot.SetSnapshot(this);

            OnTameThis?.Invoke(this);
            gameObject.SetLayerRecursive(29);
        }

        private void Reset() {
            Init();
        }

        public bool IsTamed {
            get {
                // Whether the animal is tamed is read from the group leader on each call rather
                // than stored.
                return Entity.Group && Entity.Group.Leader == SingletonMonoBehaviour<PlayerAttack>.Instance.transform;
            }
        }

        public bool IsDead
        {
            get { return Health.Percents <= 0; }
        }

        public void UpdateHunger()
        {
            if (IsTamed && !IsDead) {
                // Drains one point per second while the animal is tamed and alive: a hunger range
                // of 0 to 100 empties in 100 seconds.
                Hunger.CurrentValue -= Time.deltaTime;
            }
            if (IsHungerCritical && !IsDead) {
                // The tip is queued every frame while hunger Percents is under 0.15 and the animal
                // is alive.
                AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip(string.Format(HUNGER_WARNING, Entity.Balance.DisplayName), 3f, 0);
            }

            // At empty hunger, health falls by half a point per second whether or not the animal
            // is tamed, so 20 health lasts 40 seconds.
            if (Hunger.Percents <= 0)
                Health.CurrentValue -= Time.deltaTime / 2;
        }
        public bool IsHungerCritical {
            get {
                return Hunger.Percents < 0.15;
            }
        }

        private void Update() {
            if (!_tameUIController)
                return;
            UpdateHunger();
            _tameUIController.SetHealth(Health.Percents);
            _tameUIController.SetHunger(Hunger.Percents);
        }

        [ContextMenu("Initialize")]
        public void Init() {
            // The tame range is sized from Balance.MaxHealth and the hunger range from
            // Data.Hunger.
            Init(GetComponent<SmartAI>(), Entity.Balance.MaxHealth, Entity.Data.Hunger);
        }

        [ContextMenu("Initialize Tame States")]
        public void InitStates() {
            // Each of the four interactables is reused when present and added otherwise, so
            // running this again adds no duplicates.
            var tameState = GetComponent<TameState>();
            if (tameState == null)
            {
                tameState = gameObject.AddComponent<TameState>();
            }

            tameState.Entity = this;

            var feedTameState = GetComponent<FeedTameState>();
            if (feedTameState == null)
            {
                feedTameState = gameObject.AddComponent<FeedTameState>();
            }

            feedTameState.Entity = this;

            var orderStayTameState = GetComponent<OrderStayTameState>();
            if (orderStayTameState == null)
                orderStayTameState = gameObject.AddComponent<OrderStayTameState>();

            orderStayTameState.Entity = this;


            var orderDefaultTameState = GetComponent<OrderDefaultTameState>();
            if (orderDefaultTameState == null)
                orderDefaultTameState = gameObject.AddComponent<OrderDefaultTameState>();

            orderDefaultTameState.Entity = this;
        }

        public void Init(SmartAI Entity, float MaxTame = 100, float MaxHunger = 100) {
            this.Entity = Entity;

            // Both values are replaced with new RangedFloatValue objects rather than changed in
            // place.
            TameValue = new RangedFloatValue(0, MaxTame, MaxTame);
            Hunger = new RangedFloatValue(0, MaxHunger, MaxHunger);
        }

        public string DefautIconName()
        {
            // Returns null when PossibleNames is empty.
            return PossibleNames.FirstOrDefault();
        }

        public bool CheckName(string itemName)
        {
            return PossibleNames.Contains(itemName);
        }

        public void ItemMoved() { 
            // An accepted item tames the animal without a snapshot, so it starts at full health
            // and hunger.
            Tame();
        }

        public bool IsReciverActive()
        {
            // Only untamed animals accept items.
            return !IsTamed;
        }
    }
}
