/*
 * Base for helper conditions: each carries the message type it gates, which only subclasses can
 * set, and decides through IsAvailable whether that message may show.
 */
namespace GALMEZA.Survival.HelperSystem
{
    public abstract class AbstractHelperCondition : IHelperUnit
    {
        protected HelperMessageType _messageType;

        public HelperMessageType HelperMessageId
        {
            get
            {
                return _messageType;
            }
            protected set
            {
                _messageType = value;
            }
        }

        public abstract bool IsAvailable();

    }
}
