/*
 * Explicit values fix each answer's number; None, 0, is the default.
 */
namespace GALMEZA.Survival.UI.RateUs
{
    public enum RateUsState
    {
        None = 0,
        No = 1,       
        Later = 2,     
        Yes = 3
    }
}
