namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// Something that gets thirsty.
    /// </summary>
    public interface IWater
    {
    }
}
