/*
 * Options for the roles list report: the constructor fixes ReportId 10, RptType RolesList and a
 * hidden data pager, and Copy adds one key after the base copy.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.Reports
{
    public class RolesListReportOptions : ReportOptions
    {
        public int RolesListReportOptionsDbKey { get; set; }

        /// <summary>
        /// Empty override, so the base "Validate" rule is not registered for this type.
        /// </summary>
        protected override void DefineBusinessRules()
        {
            
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            RolesListReportOptions sourceBo = sourceObject as RolesListReportOptions;
            if (sourceBo == null) return;

            base.Copy(sourceBo);

            RolesListReportOptionsDbKey = sourceBo.RolesListReportOptionsDbKey;
        }

        public RolesListReportOptions()
        {
            ReportId = 10;
            RptType = ReportType.RolesList;
            HideDatapager = true;
        }
    }
}
