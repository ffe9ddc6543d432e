/*
 * Describes the binder an Office request targets. It holds binder, trial balance, default period,
 * workpaper and document identifiers. It also carries consolidation state and subsidiaries,
 * report-option keys for the binder and a source binder, engagement structure with active
 * divisions, fund grouping, and a time zone name. Only ConsolidatedBinder raises change
 * notification; the other properties are plain auto-properties.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.BusinessObjects.TrialBalance;

namespace GarneBex.BusinessObjects.Office
{
	public class OfficeTargetBinderInfo:BusinessObjectBase
	{
		#region Private Fields
		
		private bool _isConsolidatedBinder;

		#endregion

		#region Public Properties

		public int EngagementBinderId { get; set; }
		public int TrialBalanceKey { get; set; }
		public int DefaultTrialBalancePeriodKey { get; set; }
		public int WorkpaperKey { get; set; }
		public string DocumentId { get; set; }

		public bool ConsolidatedBinder
		{
			get { return _isConsolidatedBinder; }
			set
			{
				// Notification and validation fire only on a real change, so setting the same
				// value again raises nothing.
				if (value != _isConsolidatedBinder)
				{
					_isConsolidatedBinder = value;
					ValidateAndNotifyPropertyChanged("ConsolidatedBinder", _isConsolidatedBinder);
				}
			}
		}

		public Collection<SubsidiaryBinder> Subsidiaries { get; set; }
		public int ReportOptionKey { get; set; }
		public int SourceBinderId { get; set; }
		public int SourceReportOptionKey { get; set; }
		public EngagementStructureType EngagementStructure { get; set; }
		public List<Division> ActiveDivisions { get; set; }
		public int FundGroupGroupingKey { get; set; }
		public FundGroupGrouping FundGroupGrouping { get; set; }
		public string TimeZoneStandardName { get; set; }
	
		#endregion

		#region Public Override Methods

		public override void Copy(BusinessObjectBase sourceObject)
		{

		}

		#endregion

		#region Protected Override Methods

		protected override void DefineBusinessRules()
		{

		}

		#endregion
	}
}
