/// <summary>
/// Item category, read from the millions of an item id: type = id / 1,000,000 - 10, so ids
/// 10xxxxxx are None (raw resources), 12xxxxxx are Armour and 18xxxxxx are Crystals.
/// </summary>
public enum ItemTypes
{
    None = 0,
    Destroy = 1,
    Armour = 2,
    Weapon = 3,
    Consumable = 4,
    Constructions = 5,
    Supply = 6,
    Chest = 7,
    Crystals = 8
}
