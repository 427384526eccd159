using GALMEZA.Portable.Singletons;

namespace GALMEZA.Survival.Person
{
    /// <summary>
    /// Marks the scene's spawn point; the player respawns here until a sleeping place sets another.
    /// </summary>
    public class PlayerSpawn : SingletonMonoBehaviour<PlayerSpawn>
    {
    }
}
