/*
 * Sort direction by explicit value; None at 0 is what an unset field holds.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
	public enum SortOrderType
	{
		None = 0,
		Ascending = 1,
		Descending = 2
	}
}
