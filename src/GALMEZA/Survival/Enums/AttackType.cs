namespace GALMEZA.Survival.Enums
{
    /// <summary>
    /// How a weapon attacks. The value also drives the animator, where 0 is empty hands, so the
    /// types start at 1.
    /// </summary>
    public enum AttackType
    {
        Melee = 1,
        Spear = 2,
        Bow = 3,
        Crossbow = 4,
        ShootOneHand = 5,
        Bucket = 6,
        Fishing = 7
    }
}
