/*
 * Enumerates trial-balance field kinds, from account identity and codes to balances, keys, fund
 * data and totals. Values run 1 to 45 with no gaps and None at 0. Each member carries a
 * DescriptionAttribute string of the form TbFieldType_ plus its own name, apart from the two
 * exceptions noted below.
 */
using System.ComponentModel;

namespace GarneBex.BusinessObjects.Enumerations
{
	public enum TbFieldType
	{
		/// <summary>
		/// None's Description is the shared Enum_None string also used by ReportType.None, not a
		/// TbFieldType_ string.
		/// </summary>
		[Description( "Enum_None" )]
		None = 0,
		[Description( "TbFieldType_AccountNumber" )]
		AccountNumber = 1,
		/// <summary>
		/// The Description string ends in Description, not AccountDescription, so a string built
		/// from the member name will not match it.
		/// </summary>
		[Description( "TbFieldType_Description" )]
		AccountDescription = 2,
		[Description( "TbFieldType_TaxCode" )]
		TaxCode = 3,
		[Description( "TbFieldType_TaxSubcode" )]
		TaxSubcode = 4,
		[Description( "TbFieldType_M3TaxCode" )]
		M3TaxCode = 5,
		[Description( "TbFieldType_GroupingCode" )]
		GroupingCode = 6,
		[Description( "TbFieldType_GroupingSubcode" )]
		GroupingSubcode = 7,
		[Description( "TbFieldType_AccountType" )]
		AccountType = 8,
		[Description( "TbFieldType_Balance" )]
		Balance = 9,
		[Description( "TbFieldType_Tickmark" )]
		Tickmark = 10,
		[Description( "TbFieldType_WorkpaperReference" )]
		WorkpaperReference = 11,
		[Description( "TbFieldType_PropertyCode" )]
		PropertyCode = 12,
		[Description( "TbFieldType_M3TaxSubcode" )]
		M3TaxSubcode = 13,
		[Description( "TbFieldType_BalanceDebit" )]
		BalanceDebit = 14,
		[Description( "TbFieldType_BalanceCredit" )]
		BalanceCredit = 15,
		[Description( "TbFieldType_RowType" )]
		RowType = 16,
		[Description( "TbFieldType_AccountKey" )]
		AccountKey = 17,
		[Description( "TbFieldType_GroupingCodeKey" )]
		GroupingCodeKey = 18,
		[Description( "TbFieldType_GroupingSubcodeKey" )]
		GroupingSubcodeKey = 19,
		[Description( "TbFieldType_Variance" )]
		Variance = 20,
		[Description( "TbFieldType_Code" )]
		Code = 21,
		[Description( "TbFieldType_CodeDescription" )]
		CodeDescription = 22,
		[Description( "TbFieldType_Subcode" )]
		Subcode = 23,
		[Description( "TbFieldType_SubcodeDescription" )]
		SubcodeDescription = 24,
		[Description( "TbFieldType_UserDefined" )]
		UserDefined = 25,
		[Description( "TbFieldType_WorkpaperKey" )]
		WorkpaperKey = 26,
		[Description( "TbFieldType_DivisionKey" )]
		DivisionKey = 27,
		[Description( "TbFieldType_TaxCodeKey" )]
		TaxCodeKey = 28,
		[Description( "TbFieldType_TaxSubcodeKey" )]
		TaxSubcodeKey = 29,
		[Description( "TbFieldType_NetIncomeEffect" )]
		NetIncomeEffect = 30,
		/// <summary>
		/// Fund members come as keys at 31 to 34 and matching descriptions at 37 to 40 in the same
		/// category, type, code, subcode order, so key value plus 6 gives the description value for
		/// each.
		/// </summary>
		[Description( "TbFieldType_FundCategoryKey" )]
		FundCategoryKey = 31,
		[Description( "TbFieldType_FundTypeKey" )]
		FundTypeKey = 32,
		[Description( "TbFieldType_FundCodeKey" )]
		FundCodeKey = 33,
		[Description( "TbFieldType_FundSubCodeKey" )]
		FundSubCodeKey = 34,
		[Description( "TbFieldType_DivisionTotals" )]
		DivisionTotals = 35,
		[Description( "TbFieldType_DivisionTypeBalance" )]
		DivisionTypeBalance = 36,
		[Description( "TbFieldType_FundCategoryDescription" )]
		FundCategoryDescription = 37,
		[Description( "TbFieldType_FundTypeDescription" )]
		FundTypeDescription = 38,
		[Description( "TbFieldType_FundCodeDescription" )]
		FundCodeDescription = 39,
		[Description( "TbFieldType_FundSubCodeDescription" )]
		FundSubCodeDescription = 40,
		[Description( "TbFieldType_FundCodeValue" )]
		FundCodeValue = 41,
		[Description( "TbFieldType_FundSubCodeValue" )]
		FundSubCodeValue = 42,
		[Description( "TbFieldType_AccountGroupFundSetTypeBalance" )]
		AccountGroupFundSetTypeBalance = 43,
		[Description( "TbFieldType_AccountGroupFundSetTotals" )]
		AccountGroupFundSetTotals = 44,
		/// <summary>
		/// TbTaxSubcodeKey (45) is a separate member from TaxSubcodeKey (29); the two values are
		/// not interchangeable.
		/// </summary>
		[Description( "TbFieldType_TbTaxSubcodeKey" )]
		TbTaxSubcodeKey = 45,
	}
}
