/*
 * Lists report row kinds by explicit value, with None at 0 as the default for an unset row.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
	public enum ReportRowType
	{
		None = 0,
		Detail = 1,
		Header = 2,
		Footer = 3,
		Total = 4,
		Subtotal = 5,
		Blank = 6,
		LastDetail = 7,
		Merge = 8,
		Shaded = 9,
		SingleUnderline = 10, // Apply Single Underline
		JeRow = 11,
		JeRow_SingleUnderline = 12,
	}
}
