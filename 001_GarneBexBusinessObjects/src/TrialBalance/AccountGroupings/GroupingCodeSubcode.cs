/*
 * Carries one code/subcode pairing of a grouping schedule as plain auto-properties with no
 * validation or change notification. Copy overwrites this instance from another
 * GroupingCodeSubcode.
 */
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.AccountGroupings
{
    public class GroupingCodeSubcode : BusinessObjectBase
    {
        public int GroupingScheduleDbKey { get; set; }
        public int CodeKey { get; set; }
        public int SubcodeKey { get; set; }
        public string CodeText { get; set; }
        public string SubcodeText { get; set; }
        public string GroupingScheduleCodeguid { get; set; }
        public string GroupingScheduleSubcodeguid { get; set; }
        public int DisplayIndex { get; set; }
        public int SubcodeDisplayIndex { get; set; }
        public int DbColumnarIndex { get; set; }

        /// <summary>
        /// Copies every field except SubcodeDisplayIndex, which keeps its current value. A null or
        /// differently typed source leaves the object unchanged.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var source = sourceObject as GroupingCodeSubcode;

            if (source == null)
                return;

            this.GroupingScheduleDbKey = source.GroupingScheduleDbKey;
            this.CodeKey = source.CodeKey;
            this.SubcodeKey = source.SubcodeKey;
            this.CodeText = source.CodeText;
            this.SubcodeText = source.SubcodeText;
            this.DbColumnarIndex = source.DbColumnarIndex;
            this.GroupingScheduleCodeguid = source.GroupingScheduleCodeguid;
            this.GroupingScheduleSubcodeguid = source.GroupingScheduleSubcodeguid;
            this.DisplayIndex = source.DisplayIndex;
        }

        /// <summary>
        /// Registers no business rules of its own.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }
    }
}
