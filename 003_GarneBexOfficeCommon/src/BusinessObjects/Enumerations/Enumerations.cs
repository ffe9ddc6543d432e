/*
 * Option enumerations; most pin explicit numbers so that stored or cast integer values stay
 * stable.
 */
namespace GarneBex.OfficeCommon.BusinessObjects.Enumerations
{
	public enum CommentType
	{
		None = 0,
		AddClear = 1,
		Add = 2
	}

	public enum FormulaType
	{
		None = 0,
		Amount = 1,
		Text = 2,
		Formula = 3
	}

	/// <summary>
	/// Without explicit values these members number from zero in declaration order, so reordering
	/// them changes their integers.
	/// </summary>
	public enum ValidKeyTypes
	{
		None,
		AllCharacters,
		Numeric,
		Alpha,
		AlphaNumeric
	}

	public enum SearchFieldType
	{
		None = 0,
		AccountNumber = 1,
		AccountDescription = 2
	}

	public enum ConverterParameter
	{
		Normal = 0,
		Inverse = 1
	}
}
