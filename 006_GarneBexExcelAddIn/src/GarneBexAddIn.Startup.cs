using System;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.ExcelAddIn
{
    // The members that only the older copy of this class (GarneBexAddIn.OlderCopy.cs, out of the build) held,
    // and the add-in's start.
    public sealed partial class GarneBexAddIn
    {
        private const string UserDefinedMsg = @"A User Defined column was detected for this Custom Excel workpaper. Changes to the options may cause all data in the User Defined column to be deleted. Are you sure you want to continue with these changes?";
        private const string CurrencyVarianceColumn = "$ Change";
        private const string PercentageVarianceColumn = "% Change";
        private const string ReportViewerLabel = "Report Viewer";
        private const string WorkpaperIDColumn = "Workpaper ID";
        private const string CoATableName = "ChartOfAccounts";
        private const string Tickmark = "Tickmark";
        private const string FileName = "TickmarkColumn.gif";

        /// <summary>
        /// Prefix of the workbook names that hold a report table.
        /// </summary>
        private const string AfTable = "AfTable_";

        private bool _displayAlerts;

        /// <summary>
        /// Gets or sets the Excel application.
        /// </summary>
        public static Microsoft.Office.Interop.Excel.Application ThisApplication { get; set; }

        /// <summary>
        /// Gets or sets the current add in.
        /// </summary>
        /// <value>The current add in.</value>
        public static GarneBexAddIn CurrentAddIn { get; set; }

        /// <summary>
        /// Gets or sets the toolbar ribbon.
        /// </summary>
        /// <value>The toolbar ribbon.</value>
        private AfExcelRibbon ToolbarRibbon { get; set; }

        /// <summary>
        /// Gets or sets the original named range.
        /// </summary>
        /// <value>The original named range.</value>
        private Microsoft.Office.Interop.Excel.Range OriginalNamedRange { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the options are enabled.
        /// </summary>
        /// <value><c>true</c> if the options are enabled; otherwise, <c>false</c>.</value>
        public bool EnableOptions { get; set; }

        /// <summary>
        /// Raised by the runtime once the add-in is loaded: the ribbon and panes act on this
        /// application from here on.
        /// </summary>
        private void ThisAddInStartup(object sender, EventArgs e)
        {
            ThisApplication = Application;
            CurrentAddIn = this;
            VerifyUdfLoaded();

            Application.WorkbookOpen += ThisApplicationWorkbookOpen;
            Application.WorkbookActivate += ThisApplicationWorkbookActivate;
            Application.WorkbookDeactivate += ThisApplicationWorkbookDeactivate;
            Application.WorkbookBeforeClose += ThisApplicationWorkbookBeforeClose;
            Application.WindowActivate += ThisApplicationWindowActivate;
            Application.SheetActivate += ThisApplicationSheetActivate;
            Application.SheetSelectionChange += ThisApplicationSheetSelectionChange;
            Application.SheetFollowHyperlink += ThisApplicationSheetFollowHyperlink;

            SecurityService.Instance.SuccessfulLoginCompleted += SuccessfulLoginCompleted;
            SecurityService.Instance.LogoutCompleted += LogoutCompleted;

            CreateNotificationPane();
            _notificationTaskPane.VisibleChanged += NotificationTaskPane_VisibleChanged;
        }
    }
}
