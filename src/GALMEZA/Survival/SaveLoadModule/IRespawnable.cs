namespace GALMEZA.Survival.SaveLoadModule
{
    /// <summary>
    /// Something that comes back a set time after it is gone.
    /// </summary>
    public interface IRespawnable
    {
    }
}
