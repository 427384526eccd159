namespace GALMEZA.Survival.HelperSystem
{
    /// <summary>
    /// Gameplay and interface events that tutorial conditions wait for; UI reporters may send them
    /// by number or by name.
    /// </summary>
    public enum HelperEventType
    {
        TutorialPhase1,
        TutorialPhase2,
        TutorialPhase3,
        TutorialPhase4,
        InterfaceHudOpen,
        InterfaceInventoryOpen,
        InterfaceCraftOpen,
        InterfaceStoreOpen,
        OpenGameMenu,
        OpenMap,
        InventoryHasEquipableItem,
        CraftItemSelected,
        CraftFinished,
        EquipMeleeWeapon,
        WeaponBowEquiped,
        WeaponFishingRodEquiped,
        WeaponBucketEquiped,
        HasAttackTarget,
        InteractionHasTarget,
        AbleToInteract,
        Run,
        Crouch,
        PlayerLevelUp,
        LevelUp5,
        StatsLowHealth,
        StatsLowFood,
        StatsLowWater,
        StatsLowWarm,
        WorkbenchWoodPlaced,
        WorkbenchStonePlaced,
        WorkbenchSmithyPlaced,
        WorkbenchEatPlaced,
        FishingTap,
        FishingSwipe
    }
}
