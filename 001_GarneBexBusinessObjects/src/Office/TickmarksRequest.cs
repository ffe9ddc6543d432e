/*
 * Request identifying the binder whose tickmarks are wanted.
 */
namespace GarneBex.BusinessObjects.Office
{
	public class TickmarksRequest
	{
		#region Public Properties

		public OfficeTargetBinderInfo TargetBinderInfo { get; set; }

		#endregion
	}

}
