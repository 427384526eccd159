namespace GALMEZA.Survival.Build
{
    /// <summary>
    /// State of the piece being placed: Active can be placed, Error cannot, Builded is placed.
    /// </summary>
    public enum BuildState
    {
        Default,
        Active,
        Error,
        Builded
    }
}
