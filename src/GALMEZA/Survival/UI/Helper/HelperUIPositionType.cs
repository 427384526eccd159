/*
 * Lists the three positions a helper UI element can take.
 */
namespace GALMEZA.Survival.UI.Helper
{
    public enum HelperUIPositionType
    {
        TopCenter,
        BottomLeft,
        TopLeft
    }
}
