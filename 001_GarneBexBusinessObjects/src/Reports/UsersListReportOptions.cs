/*
 * Options for the users list, fixed as report number 9 of type UsersList, whose Copy adds only its
 * own key to what base.Copy carries and which defines no business rules of its own.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.Reports
{
    public class UsersListReportOptions : ReportOptions
    {
        public int UsersListReportOptionsDbKey { get; set; }

        /// <summary>
        /// This override is empty, so the base "Validate" rule is not added for users lists.
        /// </summary>
        protected override void DefineBusinessRules()
        {

        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            UsersListReportOptions sourceBo = sourceObject as UsersListReportOptions;
            // A source of another type is ignored and the base fields are not copied either.
            if (sourceBo == null) return;

            base.Copy(sourceBo);

            UsersListReportOptionsDbKey = sourceBo.UsersListReportOptionsDbKey;
        }

        public UsersListReportOptions()
        {
            ReportId = 9;
            RptType = ReportType.UsersList;
            HideDatapager = true;
        }
    }
}
