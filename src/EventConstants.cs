/// <summary>
/// Holds the action names that signals carry, which the quest observers compare against and
/// EventAggregator uses as key prefixes. Player.EQUIP_ITEM and Inventory.EQUIP_ITEM hold the same
/// string.
/// </summary>
public static class EventConstants
{
	public class Craft
	{
		/// <summary>
		/// CraftQuestObserver compares against the literal "CompleteCraft" rather than this
		/// constant, so both must change together.
		/// </summary>
		public const string CRAFT_OBJECT = "CompleteCraft";
		public const string CANCEL_CRAFT = "CancelCraft";

		/// <summary>
		/// HasWorkbenchObserver builds its expected event name as this prefix followed by
		/// "type|level".
		/// </summary>
		public const string ADD_WORKBENCH = "AddWorkbench";
		public const string REMOVE_WORKBENCH = "RemoveWorkbench";
	}

	public class Player
	{
		public const string GET_LEVEL = "GetLevel";
		public const string INVENTORY_ADD = "InventoryAdd";
		public const string PLACE_ITEM = "PlaceItem";
		public const string EQUIP_ITEM = "EquipItem";
		public const string EAT = "Eat";
		public const string SLEEP = "Sleep";
		public const string TAME = "Tame";
		public const string MADNESS = "Madness";

        public const string FEED = "Feed";
    }

	public class Inventory
	{
		public const string GET_ITEM = "GetItem";
		public const string USE_ITEM = "UseItem";
        public const string EQUIP_ITEM = "EquipItem";
    }

	public class Attack
	{
		public const string ATTACK = "Attack";
	}

	public class UI
	{
		public const string OPEN_MENU = "OpenMenu";
	}
}
