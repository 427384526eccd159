namespace GALMEZA.Survival.HelperSystem
{
    /// <summary>
    /// A tutorial piece (condition, action or message data) bound to one hint.
    /// </summary>
    public interface IHelperUnit
    {
        HelperMessageType HelperMessageId { get; }
    }
}
