namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// Something that can be hit.
    /// </summary>
    public interface IDamageReciever
    {
    }
}
