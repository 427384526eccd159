/// <summary>
/// Balance row linking a source object id to its target object id and RecepieId.
/// </summary>
public class UpgradeBalance
{
    public int SourceObjectId { get; set; }

    public int TargetObjectId { get; set; }

    public int RecepieId { get; set; }
}
