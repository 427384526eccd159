using GALMEZA.Reusable;

namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// Something with health that heal effects can raise.
    /// </summary>
    public interface IHealth
    {
        RangedFloatValue Health { get; }
    }
}
