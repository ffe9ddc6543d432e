/*
 * Holds how many years of history and periods per year apply.
 */
namespace GarneBex.BusinessObjects.Office
{
	public class YearPeriodData
	{
		#region Public Properties

		public int NumYearsOfHistory { get; set; }
		public int NumPeriodsPerYear { get; set; }

		#endregion
	}
}
