namespace GALMEZA.Survival.Events
{
    /// <summary>
    /// Names of the world events set on SimpleGameEvent in the inspector.
    /// </summary>
    public enum GameEvents
    {
        GlobalMap
    }
}
