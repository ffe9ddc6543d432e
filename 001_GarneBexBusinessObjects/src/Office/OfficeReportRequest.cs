/*
 * Request naming a report table and the binder it is drawn from.
 */
namespace GarneBex.BusinessObjects.Office
{
	public class OfficeReportRequest
	{
		#region Public Properties

		public string ReportTableName { get; set; }

		public OfficeTargetBinderInfo TargetBinderInfo { get; set; }

		#endregion
	}
}
