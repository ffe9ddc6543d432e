/*
 * Declares integer-backed enums for report requests, workpaper output, REST verbs, tax-code entity
 * and vendor choices, and trial-balance report layouts. Every member has an explicit value, so the
 * integer, not the position, identifies a member, and changing a number remaps any value already
 * saved as an integer. Most of these enums reserve 0 as None, which is also what default(T)
 * yields.
 */
using System.ComponentModel;

namespace GarneBex.BusinessObjects.Enumerations
{
	public enum ReportType
	{
		[Description( "Enum_None" )]
		None = 0,
		[Description( "ReportType_AccountGrouping" )]
		AccountGrouping = 1,
		[Description( "ReportType_ChartOfAccounts" )]
		ChartOfAccounts = 2,
		[Description( "ReportType_JournalEntry" )]
		JournalEntry = 3,
		[Description( "ReportType_TrialBalance" )]
		TrialBalance = 4,
		[Description( "ReportType_FinalizeDiagnostic" )]
		FinalizeDiagnostic = 5,
		[Description( "ReportType_Notes" )]
		Notes = 6,
		[Description( "ReportType_EngagementStatus" )]
		EngagementStatus = 7,
		[Description( "ReportType_TaxCode" )]
		TaxCode = 8,
		[Description( "ReportType_UsersList" )]
		UsersList = 9,
		[Description( "ReportType_RolesList" )]
		RolesList = 10,
		[Description( "ReportType_NotificationRulesList" )]
		NotificationRulesList = 11,
		[Description( "ReportType_FundBalance" )]
		FundBalance = 12,
		[Description( "ReportType_TrialBalanceDivisional" )]
		TrialBalanceDivisional = 13,
		[Description( "ReportType_AccountGroupFundSet" )]
		AccountGroupFundSet = 14,
		[Description( "ReportType_FundListing" )]
		FundListing = 15,
		[Description( "ReportType_TaxCodeByEngagement" )]
		TaxCodeByEngagement = 16,
		/// <summary>
		/// AccountSpreadsheet through TbStandard carry no Description attribute, so reflection that
		/// reads DescriptionAttribute finds none for values 17 to 20 and must handle the missing
		/// case.
		/// </summary>
		AccountSpreadsheet = 17,
		TbView = 18,
		FinancialValidationWorksheet = 19,
		TbStandard = 20,
	}

	/// <summary>
	/// Has no member for 0, so default(ReportWorkpaperType) or an uninitialised field holds 0,
	/// which Enum.IsDefined reports as undefined.
	/// </summary>
	public enum ReportWorkpaperType
	{
		Report = 1,
		Excel = 2,
		Pdf = 3
	}

	public enum RestServiceOperationType
	{
		None = 0,
		Get = 1,
		Post = 2,
		Put = 3,
		Delete = 4
	}

	public enum SmartType
	{
		[Description( "Smart_None" )]
		None = 0,
		[Description( "Smart_Desktop" )]
		SmartDesktop = 1,
		[Description( "Smart_Online" )]
		SmartOnline = 2,
	}

	public enum TaxCodeEntityType
	{
		None = 0,
		Entity1120 = 1,
		Entity1065 = 2,
		Entity1120S = 3,
		Entity990 = 4,
		Entity1040 = 5,
		Entity1041 = 6,
		Entity1065_PuertoRico = 7,
		Entity1120_PuertoRico = 8,
		Entity1120S_PuertoRico = 9,
		Entity1120F = 10,
		Entity1120REIT = 11,
		Entity1120RIC = 12,
		Entity1120C = 13,
		Entity990PF = 14
	}

	public enum TaxCodeRptFormat
	{
		None = 0,
		TaxCodeSummary = 1,
		TaxCodeAcctDetail = 2,
		TaxSubcodeSummary = 3,
		TaxSubcodeAcctDetail = 4
	}

	public enum TaxCodeVendor
	{
		None = 0,
		GoSystem = 1,
		ProSystem = 2,
		UltraTax = 3,
		Lacerte = 4
	}

	public enum TrialBalanceRptFormat
	{
		None = 0,
		TrialBalanceRptAccountNumber = 1,
		TrialBalanceRptAccountType = 2
	}
}
