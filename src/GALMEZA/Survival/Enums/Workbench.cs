namespace GALMEZA.Survival.Enums
{
    /// <summary>
    /// Workbench kind stored as a byte in the craft tables; Null means a recipe needs none.
    /// </summary>
    public enum Workbench : byte
    {
        Null = 0,
        Wood = 1,
        Stone = 2,
        Smithy = 3,
        Eat = 4
    }
}
