namespace GALMEZA.Survival.Build
{
    /// <summary>
    /// Kind of building piece; decides where it may stand and what it must rest on.
    /// </summary>
    public enum BuildType : byte
    {
        Null,
        Foundation,
        Floor,
        Wall,
        Stairs,
        Pole,
        Roof,
        FarmFence
    }
}
