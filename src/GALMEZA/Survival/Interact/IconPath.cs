/*
 * Names the interaction icon kinds; Plant is 8, then numbering jumps.
 */
namespace GALMEZA.Survival.Interact
{
    public enum IconPath
    {
        TakeIcon,
        BoatIcon,
        FireIcon,
        SleepIcon,
        CollarIcon,
        WorkbenchIcon,
        FeedIcon,
        Dialogue,
        Plant,
        /// <summary>
        /// Set to 10, so 9 is unassigned and MenuIcon is 11.
        /// </summary>
        XMass = 10,
        MenuIcon
    }
}
