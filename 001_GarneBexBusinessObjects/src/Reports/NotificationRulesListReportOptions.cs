/*
 * Carries the options for a notification rules list report, which add only a database key to the
 * shared ReportOptions settings. Copy takes that key from another instance after base.Copy, and
 * the constructor fixes the report id and type.
 */
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;

namespace GarneBex.BusinessObjects.Reports
{
    //Model for the Report Options

    public class NotificationRulesListReportOptions : ReportOptions
    {
        #region Public Properties

        //Report Options
        public int NotificationRulesListReportOptionsDbKey { get; set; }

        #endregion //Public Properties


        #region Business Rules

        protected override void DefineBusinessRules()
        {

        }

        #endregion //Business Rules
        #region ICopyable

        /// <summary>
        /// A null or differently typed source is ignored, because the as-cast yields null and the
        /// method returns first.
        /// </summary>
        public override void Copy(UserInterface.BusinessObjectBase sourceObject)
        {
            NotificationRulesListReportOptions sourceReportOptions = sourceObject as NotificationRulesListReportOptions;
            if (sourceReportOptions == null)
            {
                return;
            }
            base.Copy(sourceReportOptions);

            //Report Options
            NotificationRulesListReportOptionsDbKey = sourceReportOptions.NotificationRulesListReportOptionsDbKey;
        }
        #endregion //ICopyable

        #region Constructors

        /// <summary>
        /// Sets HideDatapager true along with the report id and type.
        /// </summary>
        public NotificationRulesListReportOptions() : base()
        {
            ReportId = 11;
            RptType = Enumerations.ReportType.NotificationRulesList;
            HideDatapager = true ;
        }

        #endregion //Constructors
    }
}
