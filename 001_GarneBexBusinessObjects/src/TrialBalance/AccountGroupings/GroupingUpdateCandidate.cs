/*
 * Pairs an original GroupingSchedule with a modified one in two settable properties.
 */
namespace GarneBex.BusinessObjects.TrialBalance.AccountGroupings
{
    public class GroupingUpdateCandidate
    {
        public GroupingSchedule OriginalGroupingSchedule { get; set; }
        public GroupingSchedule ModifiedGroupingSchedule { get; set; }
    }
}
