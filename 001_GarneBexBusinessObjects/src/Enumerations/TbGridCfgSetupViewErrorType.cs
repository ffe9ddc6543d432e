/*
 * Validation error kinds by explicit value; None at 0 is the default for an unset field.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
	public enum TbGridCfgSetupViewErrorType
	{
		None = 0,
		ColumnList = 1,
		ContextList = 2,
		Detail = 3,
		DuplicateColumn = 4,
		DuplicateDescription = 5,
		BlankDescription = 6,
		BlankColumn = 7,
		ColumnListEmpty = 8,
	}
}
