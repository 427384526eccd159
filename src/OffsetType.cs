/// <summary>
/// Lists three offset kinds, Global, Local and TargetLocal, numbered 0 to 2.
/// </summary>
public enum OffsetType
{
    Global,
    Local,
    TargetLocal
}
