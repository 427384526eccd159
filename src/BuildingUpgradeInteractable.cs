/*
 * Marks a scene object as upgradable by finding its id in the balance database and checking
 * whether any UpgradeBalance row starts from that id. Using the object only raises the static
 * OnSetActive event, so a subscriber does the actual upgrade work. Initialize derives
 * SourceObjectId from SourceName, and HasUpgrade must not be read before that, because it caches
 * its first answer.
 */
using System;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.UI;
using UnityEngine;

public class BuildingUpgradeInteractable : InteractableBase
{
    public static event Action<BuildingUpgradeInteractable> OnSetActive;
    [Tooltip("Source")] public string _sourceName;
    public int SourceObjectId;

    public override IconPath IconName => IconPath.MenuIcon;

    /// <summary>
    /// -1 means not yet checked, 0 means no upgrade row, 1 means a row was found; nothing resets
    /// it, so changing SourceObjectId later does not change HasUpgrade.
    /// </summary>
    private int _hasUpgrade = -1;

    public override bool IsActive => HasUpgrade;

    public override float InteractTime => .25f;

    public override string MenuName => "Upgrade";


    public bool HasUpgrade
    {
        get
        {
            if (_hasUpgrade == -1)
            {
                var upgradeBalance = DataBaseManager.BalanceDataBase.Table<UpgradeBalance>()
                    .FirstOrDefault(x => x.SourceObjectId == SourceObjectId);

                _hasUpgrade = upgradeBalance == null ? 0 : 1;
            }

            return _hasUpgrade == 1;
        }
    }

    public override void Use()
    {
        if (OnSetActive != null)
            OnSetActive(this);
    }

    public string SourceName
    {
        get
        {
            if (!string.IsNullOrEmpty(_sourceName))
            {
                // A stored name containing a space or parenthesis is discarded and rebuilt from
                // the object name, e.g. "Tree (1)" splits to "Tree".
                if (_sourceName.Contains(' ') || _sourceName.Contains('('))
                {
                    _sourceName = null;
                }
            }

            if (string.IsNullOrEmpty(_sourceName))
            {
                _sourceName = gameObject.name.Split(' ', '(')[0];
            }

            return _sourceName;
        }
    }

    [ContextMenu("Initialize")]
    public override void Initialize()
    {
        // Takes the Id of the first Name row whose Value equals SourceName.
        SourceObjectId = DataBaseManager.BalanceDataBase.Table<UltimateData>()
            .Where(x => x.PropertyName == "Name")
            .FirstOrDefault(x => x.Value == SourceName).Id;
    }


    private void OnEnable()
    {
        // Sets this object and all its children to layer 29 on every enable.
        gameObject.SetLayerRecursive(29);
    }
}
