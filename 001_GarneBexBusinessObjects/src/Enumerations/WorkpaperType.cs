
/*
 * Three enums for workpaper columns, document kinds and workpaper kinds, each with explicit values
 * and None at 0.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
	public enum WorkpaperColumnType
	{
		None = 0,
		Id = 1,
		BinderId = 2,
		Reference = 3,
		Description = 4,
		DocumentId = 5,
		FileType = 6,
		UserAssignment = 7,
		RollForward = 8,
		Status = 9,
		Warning = 10,
		Notes = 11,
		FolderPath = 12,
		SignOff = 13,
		/// <summary>
		/// Column values run 0 to 14 with no gaps.
		/// </summary>
		NetClient = 14,
	}

	public enum WorkpaperDocumentType
	{
		None = 0,
		Cpt = 1,
		Smart = 2,
		Spao = 3,
	}

	public enum WorkpaperType
	{
		None = 0,
		Document = 1,
		Report = 2,
		Placeholder = 3
	}
}
