/*
 * Pairs a sign-off with its sign-off type; the constructor is the only place that sets the two
 * references, and either may be null.
 */
namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class EngagementSignOffAndType
    {
        public EngagementSignOff SignOff { get; private set; }
        public EngagementSignOffType SignOffType { get; private set; }

        public EngagementSignOffAndType(EngagementSignOff engagementSignOff, EngagementSignOffType signOffType)
        {
            SignOff = engagementSignOff;
            SignOffType = signOffType;
        }
    }
}
