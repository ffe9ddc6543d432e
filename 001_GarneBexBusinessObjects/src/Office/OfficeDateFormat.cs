/*
 * Holds date format strings as constants, each named after its value with spaces, commas and
 * slashes dropped, so mm/dd/yyyy becomes mmddyyyy. Most come in pairs that differ only in the case
 * of the month letters.
 */
namespace GarneBex.BusinessObjects.Office
{
	/// <summary>
	/// This class should mirror the .NET DateTime formatting syntax https://msdn.microsoft.com/en-us/library/8kb3ddd4.aspx
	/// </summary>
	public static class OfficeDateFormat
	{
		/// <summary>
		/// C# identifiers are case-sensitive, so mmmm and MMMM are distinct constants; callers must
		/// pick the case that suits the formatter receiving the string.
		/// </summary>
		public const string mmmmddyyyy = "mmmm dd, yyyy";
		public const string MMMMddyyyy = "MMMM dd, yyyy";
		public const string ddmmmmyyyy = "dd mmmm, yyyy";
		public const string ddMMMMyyyy = "dd MMMM, yyyy";
		public const string mmmmdd = "mmmm dd";
		public const string MMMMdd = "MMMM dd";
		public const string ddmmmm = "dd mmmm";
		public const string ddMMMM = "dd MMMM";
		public const string mmmm = "mmmm";
		public const string MMMM = "MMMM";
		public const string mmmddyyyy = "mmm dd, yyyy";
		public const string MMMddyyyy = "MMM dd, yyyy";
		public const string ddmmmyyyy = "dd mmm, yyyy";
		public const string ddMMMyyyy = "dd MMM, yyyy";
		public const string mmmdd = "mmm dd";
		public const string MMMdd = "MMM dd";
		public const string ddmmm = "dd mmm";
		public const string ddMMM = "dd MMM";
		public const string mmm = "mmm";
		public const string MMM = "MMM";
		/// <summary>
		/// The slash forms exist only in lowercase.
		/// </summary>
		public const string mmddyyyy = "mm/dd/yyyy";
		public const string mmddyy = "mm/dd/yy";
		public const string mmdd = "mm/dd";
		public const string ddmmyyyy = "dd/mm/yyyy";
		public const string ddmmyy = "dd/mm/yy";
		public const string ddmm = "dd/mm";
		public const string yyyy = "yyyy";
	}
}
