/*
 * Lists the tutorial and goal hints: the opening phases, then inventory, crafting, stats warnings,
 * buildings, equipment and fishing.
 */
namespace GALMEZA.Survival.HelperSystem
{
    /// <summary>
    /// Id of a tutorial hint; shown hints are saved by name.
    /// </summary>
    public enum HelperMessageType
    {
        /// <summary>
        /// The numeric values follow declaration order from 0, so TutorialPhase1 is 0 and
        /// FishingSwipe is 39. Inserting a member shifts every value after it.
        /// </summary>
        TutorialPhase1,
        TutorialPhase2,
        TutorialPhase3,
        TutorialPhase4,
        TutorialOpenCraft,
        TutorailEquipItem,
        TutorialAttack,
        TutorialInteraction,
        GoalOpenInventory,
        GoalOpenMap,
        OpenHud,
        InventoryOpened,
        InventoryOpenEat,
        InventoryOpenWeapons,
        InventoryOpenConstructions,
        HasItemToEquip,
        CraftSelectItem,
        CraftStartCraft,
        CraftTakeCrafted,
        StoreOpened,
        RunButton,
        CrouchButton,
        PlayerLevelUp,
        PlayerUnderwater,
        StatsLowFood,
        StatsLowWater,
        StatsLowWarm,
        WorkbenchWoodPlaced,
        WorkbenchStonePlaced,
        WorkbenchSmithyPlaced,
        WorkbenchEatPlaced,
        BedPicked,
        WallPicked,
        RoofPicked,
        DetectResource,
        EquipBow,
        EquipFishingRod,
        EquipBucket,
        FishingTap,
        FishingSwipe
    }
}
