namespace GALMEZA.Reusable.Scriptable.Powerups
{
    /// <summary>
    /// An effect whose state is saved under its handler id.
    /// </summary>
    public interface ISaveableEffects
    {
    }
}
