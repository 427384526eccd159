/*
 * Distinguishes the active and completed quest tabs; Active is 0.
 */
namespace GALMEZA.Survival.UI.Quest
{
    public enum TabType
    {
        Active, Completed
    }
}
