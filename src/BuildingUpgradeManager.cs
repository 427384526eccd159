/*
 * Runs the building upgrade flow. When an upgrade interactable reports itself, its upgrade record
 * and recipe ingredients are looked up in the balance database and shown through the UI
 * controller. The confirm button's answer comes back through a static event. On a yes answer,
 * resources are checked again and spent, and the source building is swapped for the target
 * building. The chosen interactable is kept in a static field, because the confirmation arrives as
 * a separate call.
 */
using System.Linq;
using GALMEZA.Portable.Pool;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Build;
using GALMEZA.Survival.Craft;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingUpgradeManager : MonoBehaviour
{
    public BuildingUpgradeUIController _uiController;
    public static BuildingUpgradeInteractable _activeUpgrade;
    /// <summary>
    /// The panel starts hidden, and the handlers are attached here and detached in OnDisable so a
    /// disabled manager doesn't react to the static events.
    /// </summary>
    private void OnEnable()
    {
        _uiController.SetActive(false);
        BuildingUpgradeInteractable.OnSetActive += ListenUpgrade;
        BuildingUpgradeUIController.OnUpgradeConfirm += ListenConfirmation;
    }
    private void OnDisable()
    {
        BuildingUpgradeInteractable.OnSetActive -= ListenUpgrade;
        BuildingUpgradeUIController.OnUpgradeConfirm -= ListenConfirmation;
    }
    public void ListenUpgrade(BuildingUpgradeInteractable sender)
    {
        // Kept so that ListenConfirmation and DoUpgrade, which only get a bool or a record, know
        // which building to replace.
        _activeUpgrade = sender;
        AskForConrfimation(_activeUpgrade);
    }

    public void ListenConfirmation(bool state)
    {
        // The panel closes for both answers; a false answer does nothing else.
        _uiController.SetActive(false);

        if (state)
        {
            var upgradeRecord = DataBaseManager.BalanceDataBase.Table<UpgradeBalance>().FirstOrDefault(x => x.SourceObjectId == _activeUpgrade.SourceObjectId);
            var records = DataBaseManager.BalanceDataBase.Table<GALMEZA.Survival.DataBase.GameClasses.CraftRecord>().Where(rec => rec.RecepieId == upgradeRecord.RecepieId).ToArray();
            Debug.Log("[UpgradeManager]" + string.Format("RecepieId {0}; Records Count {1} ",upgradeRecord.RecepieId, records.Length));
            // Resources are checked again here because the inventory may have changed while the
            // panel was open. Nothing is spent and nothing is replaced when they fall short.
            if (CraftManager.HasEnoughResources(records, 1))
            {
                CraftManager.DiscardResources(records, 1);
                // Resources are discarded before the swap, so they are already gone if DoUpgrade
                // then stops on one of its null checks.
                DoUpgrade(upgradeRecord);
            }
        }
    }
    public void AskForConrfimation(BuildingUpgradeInteractable upgrade)
    {
        _uiController.SetActive(true);
        var upgradeRecord = DataBaseManager.BalanceDataBase.Table<UpgradeBalance>().FirstOrDefault(x => x.SourceObjectId == upgrade.SourceObjectId);
        var records = DataBaseManager.BalanceDataBase.GetRecords<GALMEZA.Survival.DataBase.GameClasses.CraftRecord, GALMEZA.Survival.DataBase.GameClasses.CraftRecord>(rec => rec.RecepieId == upgradeRecord.RecepieId);
        Debug.Log("[UpgradeManager]" + string.Format("RecepieId {0}; Records Count {1} ",upgradeRecord.RecepieId, records.Length));
        _uiController.SpawnRecepies(records);
        // The upgrade button is shown only when one full set of ingredients (multiplier 1) is in
        // the inventory.
        _uiController.SetCanUpgrade(CraftManager.HasEnoughResources(records, 1));
    }
    public void DoUpgrade(UpgradeBalance upgradeRecord)
    {
        if(_activeUpgrade == null)
        {
            Debug.LogError("[UpgradeManager] Acrive Upgrade not found.");
            return;
        }

        if(upgradeRecord == null)
        {
            Debug.LogError("Upgrade Record not found.");
            return;
        }

        var sourceBuildObject = _activeUpgrade.GetComponent<BuildObject>();
        if (sourceBuildObject == null)
        {
            Debug.LogError("Build Object for replace not found.");
            return;
        }

       string path = BuildController.GetPath(upgradeRecord.TargetObjectId);
       // The target prefab is loaded through the path BuildController gives for the target id. It
       // is spawned from the pool at the source's position and rotation, so the new building takes
       // the old one's exact place.
       var obj = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(Resources.Load(path) as GameObject, sourceBuildObject.transform.position, sourceBuildObject.transform.rotation);
       var buildObj = obj.GetComponent<BuildObject>();
       
       // The grid entry is replaced while the source object is still live; it is despawned last.
       SingletonMono<MatrixManager>.Instance.ReplaceElementWith(sourceBuildObject, buildObj);
       // The saved entry of the old building is removed by its HandlerId before that object
       // returns to the pool.
       BuildController.BuildSaveModule.Remove(_activeUpgrade.gameObject, sourceBuildObject.InstanceSave.HandlerId);
       buildObj.Place(null);
       AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(sourceBuildObject.gameObject);
    }
    
}
