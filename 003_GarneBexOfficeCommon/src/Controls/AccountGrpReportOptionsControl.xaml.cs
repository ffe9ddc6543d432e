/*
 * Builds and edits the options for an account-grouping schedule report. It also keeps two child
 * controls in step with them: the grouping selector and the column/detail view. Load runs a fixed
 * chain: it fetches the binder's grouping schedules and keeps the enabled ones, then loads the
 * codes of the chosen schedule. It then raises LoadStateStatusLoaded(false) and finally fills in
 * defaults and hands the options to both children. DataProvider, CurrentBinder and TrialBalanceKey
 * must be set before Load, because every step reads them. When the grouping selector raises
 * LoadCodes, the same code-loading path runs again, switched by _callFromEventHandler, without
 * repeating the final initialisation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Controls
{
	public partial class AccountGrpReportOptionsControl : UserControl
	{
		private EngagementBinder _currentBinder;
		private List<GroupingSchedule> _groupingSchedule;
		private OfficeDataProvider _officeDataProvider;
		private List<GroupingCode> _groupingCodes;
		/// <summary>
		/// True only while codes are being reloaded for the grouping selector's LoadCodes event;
		/// FinishGroupingCodesLoading clears it again.
		/// </summary>
		private bool _callFromEventHandler;

		public OfficeDataProvider DataProvider
		{
			get { return _officeDataProvider; }
			set
			{
				// Only a new value is forwarded, so both children always share the same provider
				// as this control.
				if (_officeDataProvider != value)
				{
					_officeDataProvider = value;
					GroupingControl.DataProvider = _officeDataProvider;
					ViewDetailControl.DataProvider = _officeDataProvider;
				}
			}
		}

		public EngagementBinder CurrentBinder
		{
			get { return _currentBinder; }
			set
			{
				if (_currentBinder != (value))
				{
					_currentBinder = value;
					GroupingControl.CurrentBinder = _currentBinder;
				}
			}
		}

		public List<GroupingSchedule> GroupingSchedule
		{
			get { return _groupingSchedule; }
			set
			{
				if (_groupingSchedule != value)
				{
					_groupingSchedule = value;
					GroupingControl.GroupingSchedule = _groupingSchedule;
				}
			}
		}

		public List<GroupingCode> GroupingCodes
		{
			get { return _groupingCodes; }
			set
			{
				if (_groupingCodes != value)
				{
					_groupingCodes = value;

					// Codes reach the grouping selector only once options exist; before that they
					// are just held here.
					if (ReportOptions != null)
					{
						GroupingControl.GroupingScheduleCodes = _groupingCodes;
					}
				}
			}
		}

		public GrpSchedReportOptions ReportOptions { get; set; }

		public ReportOptions Options
		{
			get { return ReportOptions; }
			// The cast uses "as", so assigning any ReportOptions that is not a
			// GrpSchedReportOptions leaves ReportOptions null.
			set { ReportOptions = value as GrpSchedReportOptions; }
		}

		public int TrialBalanceKey { get; set; }

		public bool IsLoaded { get; set; }

		public AccountGrpReportOptionsControl()
		{
			InitializeComponent();
			IsLoaded = false;
			_callFromEventHandler = false;
			GroupingControl.LoadCodes += GroupingControl_LoadCodes;
			ViewDetailControl.ConfigObjectChanged += ViewDetailControl_ConfigObjectChanged;
			ViewDetailControl.SetFilterForAccount += ViewDetailControlSetFilterForAccount;
		}

		public event EventHandler<GenericEventArgs<bool>> LoadStateStatusLoaded;

		public event EventHandler OkClicked;

		public event EventHandler CancelClicked;

		private void GroupingSchedulesLoaded(IEnumerable<GroupingSchedule> e)
		{
			// Disabled schedules are dropped here, so the grouping selector never offers them.
			var groupings = e.Where(groupingSchedule => groupingSchedule.Disabled == false);
			GroupingSchedule = new List<GroupingSchedule>(groupings);

			ViewDetailControl.CurrentBinder = CurrentBinder;

			LoadGroupingCodes();
		}

		private void LoadGroupingCodes()
		{
			// On a selector-driven reload the schedule key comes from the selector's current
			// options, not from the saved ReportOptions.
			if (_callFromEventHandler)
			{
				GroupingSchedulesCodesLoaded(DataProvider.LoadGroupingSchedule(GroupingControl.CurrentOptions.GrpSchedDbKey));
				return;
			}

			if (ReportOptions != null)
			{
				GroupingSchedulesCodesLoaded(DataProvider.LoadGroupingSchedule(ReportOptions.GrpSchedDbKey));
			}
			else
			{
				// With no options yet there is no schedule key to load codes for, so loading goes
				// straight to the defaults in FinishInitializing.
				FinishLoading();
			}
		}

		private void GroupingSchedulesCodesLoaded(IEnumerable<GroupingSchedule> e)
		{
			// The cast throws unless the provider returned an ObservableCollection.
			FinishGroupingCodesLoading((System.Collections.ObjectModel.ObservableCollection<GroupingSchedule>)e);
		}

		private void FinishGroupingCodesLoading(System.Collections.ObjectModel.ObservableCollection<GroupingSchedule> groupingSchedules)
		{
			if (groupingSchedules != null && groupingSchedules.Any())
			{
				// Only the first returned schedule's codes are used.
				GroupingCodes = new List<GroupingCode>(groupingSchedules[0].Codes);
			}

			// A selector-driven reload must not re-run FinishLoading, which would raise the load
			// event again and push options back into the children.
			if (!_callFromEventHandler)
			{
				FinishLoading();
			}

			_callFromEventHandler = false;
		}

		private void FinishLoading()
		{
			LoadStateStatusEvent(false);
			FinishInitializing();
		}

		private void GrpSchedOptionsLoaded(GrpSchedReportOptions e)
		{
			FinishInitializing(e);
		}

		private void ViewDetailControlSetFilterForAccount(object sender, EventArgs e)
		{
			// The handler removes itself, so the view's filter is copied into Options only on the
			// first SetFilterForAccount.
			ViewDetailControl.SetFilterForAccount -= ViewDetailControlSetFilterForAccount;
			Options.FilterDetail = ViewDetailControl.ReportOptions.FilterDetail;
		}

		private void GroupingControl_LoadCodes(object sender, EventArgs e)
		{
			_callFromEventHandler = true;
			LoadGroupingCodes();
		}

		private void ViewDetailControl_ConfigObjectChanged(object sender, EventArgs e)
		{
			ReportOptions.IsDirty = true;
		}

		public void SaveOptions()
		{
			DataProvider.SaveGrpSchedReportOptions(ReportOptions);
		}

		public void Load()
		{
			GroupingSchedulesLoaded(DataProvider.LoadBinderLevelGroupingSchedules(CurrentBinder.Id));
		}

		private void FinishInitializing(GrpSchedReportOptions grpSchedReportOptions)
		{
			Options = grpSchedReportOptions;
			ReportOptions.SelectedCodeSubcode.GroupingScheduleDbKey = ReportOptions.GrpSchedDbKey;
			FinishInitializing();
		}

		private void FinishInitializing()
		{
			// Defaults used when nothing was loaded: code/account detail format, all codes shown,
			// and only account groups with activity included.
			if (ReportOptions == null)
			{
				ReportOptions = new GrpSchedReportOptions
				{
					GrpSchedAcctIndex = 1,
					ReportFormat = GrpSchedRptFormat.CodeAcctDetail,
					IncludeEmptyCodes = false,
					IncludeZeroBalance = false,
					IncludeAccGrpsWithActivity = true,
					IncludeAllAcctGrps = false,
					ShowAllCodes = true,
					ShowSelectedCodes = false,
					ShowRange = false
				};
			}

			// A missing or empty column configuration is replaced with the default for this report
			// type, built from TrialBalanceKey and whether the binder is consolidated.
			if (ReportOptions.ReportConfigDetails == null ||
				ReportOptions.ReportConfigDetails.Details == null ||
				ReportOptions.ReportConfigDetails.Details.Count == 0)
			{
				ReportOptions.ReportConfigDetails =
				GridColumnSetupService.GetDefaultConfigForType(
					GridColumnSetupType.AcctGrpReportCodeDetail, TrialBalanceKey, CurrentBinder.IsConsolidated);
				ReportOptions.ReportConfigDetails.GenerateSetupViewColumnListText();
			}

			GroupingControl.SetReportOptions(ReportOptions);
			ViewDetailControl.CurrentGridConfig = ReportOptions.ReportConfigDetails;
			ViewDetailControl.ColumnSetupType = GridColumnSetupType.AcctGrpReportCodeDetail;
			ViewDetailControl.CurrentBinder = CurrentBinder;
			ViewDetailControl.ReportOptions = Options;

			// The guard stops a second BeginEdit when initialisation runs again on options already
			// in edit mode.
			if (!ReportOptions.IsInEditMode)
			{
				ReportOptions.BeginEdit();
			}
		}

		private void LoadStateStatusEvent(bool status)
		{
			EventHandler<GenericEventArgs<bool>> loadStateStatusLoaded = LoadStateStatusLoaded;

			if (loadStateStatusLoaded != null)
			{
				loadStateStatusLoaded(this, new GenericEventArgs<bool>(status));
			}
		}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			CheckSubsidiaries();

			var handler = OkClicked;

			if (handler != null)
			{
				handler(this, new GenericEventArgs<object>());
			}
		}

		private void CheckSubsidiaries()
		{
			// The OK path makes sure the column list holds only one kind of "Subsidiaries" entry
			// when the detail view has one.
			var subsidiaryFound = false;

			if (ViewDetailControl.CurrentGridConfig != null)
			{
				foreach (var configDetail in from item in ViewDetailControl.CurrentGridConfig.Details 
                                             where item.AccountBalanceIndex == -1 && item.BalanceDescription == "Subsidiaries" 
                                             select item)
				{
					subsidiaryFound = true;
				}

				if (subsidiaryFound)
				{
					// Keeps the index -1 "Subsidiaries" entries and drops every other
					// "Subsidiaries" entry. For example, (-1, Subsidiaries), (3, Subsidiaries) and
					// (2, Cash) become (-1, Subsidiaries) and (2, Cash).
					ViewDetailControl.CurrentGridConfig.Details.RemoveAll(p => p.AccountBalanceIndex != -1 && p.BalanceDescription == "Subsidiaries");
				}
			}

		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			EventHandler handler = CancelClicked;

			if (handler != null)
			{
				handler(this, new GenericEventArgs<object>());
			}
		}
	}
}
