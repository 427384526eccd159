using GALMEZA.Reusable;

namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// Something whose movement speed effects can change.
    /// </summary>
    public interface ISpeed
    {
        RangedFloatValue Speed { get; }
    }
}
