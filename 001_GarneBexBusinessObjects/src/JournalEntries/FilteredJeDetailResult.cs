/*
 * Flat row describing one journal-entry distribution line. It holds the account and its debit and
 * credit amounts. It keys back to its journal entry, trial balance, period and optional workpaper.
 * It also carries the entry's type, difference type, tax and M3 code/subcode pairs, and
 * misstatement type, so a filtered result can be shown or grouped without further lookups.
 */
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.JournalEntries
{
	public class FilteredJeDetailResult
	{
		#region Properties

		public int JeDistributionKey { get; set; }

		public int AccountKey { get; set; }

		public decimal Debit { get; set; }

		public decimal Credit { get; set; }

		public string AccountType { get; set; }

		public int JeKey { get; set; }

		public int TrialBalanceKey { get; set; }

		public int TbPeriodKey { get; set; }

		public JeTypes.JeType JeType { get; set; }

		public string Description { get; set; }

		public string Reference { get; set; }

		public string Account { get; set; }

		public string AccountDescription { get; set; }

		public string WpReference { get; set; }

		/// <summary>
		/// Nullable, unlike the other keys, so a row can have no workpaper.
		/// </summary>
		public int? WorkpaperKey { get; set; }

		public DifferenceTypes.DifferenceType DiffType { get; set; }

		public string PropertyCode { get; set; }

		public string TaxCode { get; set; }

		public string TaxSubCode { get; set; }

		public string M3Code { get; set; }

		public string M3Subcode { get; set; }

		public string MisstatementType { get; set; }

		#endregion
	}
}
