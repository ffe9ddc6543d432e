/*
 * Variance measure as dollar amount or percentage, with None at 0 as the default.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
	public enum TbVarianceType
	{
		None = 0,
		Dollar = 1,
		Percentage = 2
	}
}
