/*
 * Casts a fishing float and hands control to the fishing system when the float lands in water.
 * OnPeak starts the CorkFlying coroutine, which throws a pooled float and waits until ProcessThrow
 * reports what it touched. Water carrying a DropBase starts fishing; anything else despawns the
 * float. While the float flies or fishing is active, PauseCondition holds the attack animation.
 * OnEnd runs at the end of the attack and whenever the fishing system breaks; it removes the float
 * and costs one durability step.
 */
using System.Collections;
using GALMEZA.Patterns;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.CrossHair;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Fishing;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Person.Attack;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.Tips;
using UnityEngine;

namespace GALMEZA.Survival.Person.Attack
{
    public class FishingAttack : AttackWeapon
    {
        public override AttackType Type
        {
            get { return AttackType.Fishing; }
        }

        private ArrowScript _cork;

        [Header("Префаб поплавка:")]
        [SerializeField] private GameObject _corkPrefab;

        [SerializeField] private Transform _fishingRodSpawnDot;
        private Transform _bendTransform;
        

        [Header("Сегменты удочки (гнущиеся):")]
        [SerializeField] private int _bendBones = 4;


        public IEnumerator _corkFlying;

        public DropBase WaterFound;

        public override bool CanStart(Animator Animator)
        {
            var hasSupply = EquipController.Instance.GetEquipedSupply(PlayerAttack.EquipedWeapon) != null;
            if (!hasSupply)
            {
                TipsManager.Instance.AddTip("Wrong Supply Equiped.", 3, TipsManager.TipType.Notification);
            }

            return hasSupply;
        }

        public override bool PauseCondition()
        {
            // The coroutine field stays non-null from OnPeak until CorkFlying finishes, so the
            // pause covers the whole flight.
            return _corkFlying != null || SingletonMono<FishingSystem>.Instance.IsActive;
        }

        public override void OnPeak(Ray ray)
        {
            Debug.Log("Fishing OnPeak");
            _corkFlying = CorkFlying();
            StartCoroutine(_corkFlying);
        }

        public override void OnEnd()
        {
            Debug.Log("Fishing OnEnd");
            DespawnCork();
            // Both references are checked because this method also runs from
            // FishingSystem.OnFishingBreak, outside the attack sequence.
            if (EquipController.Instance && PlayerAttack)
            {
                EquipController.Instance.Disdurable(PlayerAttack.EquipedWeaponDurability,
                                             PlayerAttack.EquipedWeapon);
            }
        }

        #region CorkFlying

        public bool Processed;

        public IEnumerator CorkFlying()
        {
            // Processed must be reset before the throw, because ProcessThrow sets it and the loop
            // below waits for it.
            Processed = false;
            // An existing float is reused; a new one comes from the pool only after DespawnCork
            // has cleared the reference.
            if (_cork == null)
            {
                _cork = CorkCreating();
            }

            // Bends the rod for the throw and straightens it as soon as StartThrow returns.
            BendFunc(1);
            _cork.Initialize(5.0f, .15f);
            _cork.StartThrow(PlayerAttack.transform.forward, layer: -2147483632, catchHandler: ProcessThrow);

            BendFunc(0);
            while (!Processed)
            {
                yield return null;
            }

            if (WaterFound != null)
            {
                SingletonMono<FishingSystem>.Instance.StartFishing();
            }
            else
            {
                DespawnCork();
            }

            // Clearing the field lifts the pause that PauseCondition reports.
            _corkFlying = null;
        }

        #endregion

        private void OnEnable()
        {
            FishingSystem.OnFishingBreak += OnEnd;
        }

        private void OnDisable()
        {
            FishingSystem.OnFishingBreak -= OnEnd;
        }

        private void Update()
        {
            if (_cork)
            {
                // Redraws the line from the float to the rod tip every frame while a float exists.
                _cork.LineSetActive(_cork.transform.position, _fishingRodSpawnDot.position);
            }
        }

        public void ProcessThrow(Transform catchedTransform)
        {
            // Set before the checks so the waiting coroutine resumes on a miss too. A null
            // transform, or one not tagged Water, leaves WaterFound null; a Water transform
            // without a DropBase does the same, so the float is despawned.
            Processed = true;
            if (catchedTransform == null || !catchedTransform.CompareTag("Water"))
            {
                WaterFound = null;
                return;
            }

            Debug.Log("ProcessThrow" + catchedTransform.gameObject.name);

            WaterFound = catchedTransform.GetComponent<DropBase>();
        }

        #region Cork

        private ArrowScript CorkCreating()
        {
            if (!_corkPrefab)
            {
                return null;
            }

            var cork = SmartPool.Instance.Spawn(_corkPrefab).GetComponent<ArrowScript>();
            cork.transform.position = _fishingRodSpawnDot.position;
            cork.transform.parent = null;
            return cork;
        }

        private void DespawnCork()
        {
            if (!_cork)
            {
                return;
            }

            SmartPool.Instance.Despawn(_cork.gameObject);
            _cork = null;
        }

        #endregion

        #region Bend

        private void BendFunc(float bendForce)
        {
            if (!_bendTransform)
            {
                return;
            }

            for (int i = 0; i < _bendBones; i++)
            {
                _bendTransform.localEulerAngles = Vector3.forward * bendForce;
                _bendTransform = _bendTransform.parent;
            }
        }

        #endregion
    }
}
