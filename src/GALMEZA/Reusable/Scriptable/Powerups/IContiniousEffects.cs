namespace GALMEZA.Reusable.Scriptable.Powerups
{
    /// <summary>
    /// An effect that runs every frame until it completes.
    /// </summary>
    public interface IContiniousEffects
    {
    }
}
