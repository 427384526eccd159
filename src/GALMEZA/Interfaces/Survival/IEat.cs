namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// Something that gets hungry.
    /// </summary>
    public interface IEat
    {
    }
}
