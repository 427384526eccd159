namespace GALMEZA.Survival.QuestSystem
{
    /// <summary>
    /// Определяет тип события для анализа во время выполнения квеста, {Место, крафт, сбор предметов и тд.}
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Every value is explicit, so these numbers stay stable. Add new types after Timer and
        /// never renumber existing ones.
        /// </summary>
        Place = 0,
        Craft = 1,
        Sleep = 2,
        GetItem = 3,
        Attack = 4,
        Tame = 5,
        OpenMenu = 6,
        HasItem = 7,
        Equip = 8,
        Eat = 9,
        HasWorkbench = 10,
        Feed = 11,
        Level = 12,
        Unlock = 13,
        Harvest = 14,
        Parameter = 15,
        Use = 16,
        Timer = 17,
    }
}
