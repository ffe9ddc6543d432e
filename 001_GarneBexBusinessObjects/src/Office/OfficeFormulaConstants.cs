/*
 * Holds the shared strings and characters that formula classes use to build, recognise and
 * describe office formulas. Groups cover the two-letter prefixes that tag each data source, the
 * source names placed in summary descriptions, property labels for firm, client, engagement,
 * workpaper, consolidation and division text formulas, period and year codes, and the fragments a
 * formula string is assembled from. Classes such as the account type, fund and net income formulas
 * copy these values into OfficeFormulaSummary objects. Members are const, so their values are
 * compiled into callers, and code in other assemblies keeps the old value until it is rebuilt.
 */
using System;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// This static class contains constants used during the parsing and conversion of
    /// office formulas.
    /// </summary>
    public static class OfficeFormulaConstants
    {
        /// <summary>
        /// Both function-end forms have the same text as FormulaFunctionEnd: a closing double quote
        /// followed by a closing parenthesis.
        /// </summary>
        public const string TextFormulaFunctionEnd = "\")";
        public const string AmountFormulaFunctionEnd = "\")";
        /// <summary>
        /// Each abbreviation is the prefix written right after the opening quote, as FP in
        /// =AfText("FP&lt;Firm Name&gt;Text"); they are all distinct, so one prefix names one
        /// source.
        /// </summary>
        public const string AccountNumberAbbreviation = "AN";
        public const string AccountGroupingAbbreviation = "AG";
        public const string NetIncomeCalculationAbbreviation = "NI";
        public const string TaxCodeAbbreviation = "TC";
        public const string CustomFieldsAbbreviation = "CF";
        public const string DateAbbreviation = "DT";
        public const string M3TaxCodeAbbreviation = "M3";
        public const string FirmPropertiesAbbreviation = "FP";
        /// <summary>
        /// CP here is the same text as PeriodTypeCurrentPeriod, so the two can only be told apart
        /// by where they appear, not by value.
        /// </summary>
        public const string ClientPropertiesAbbreviation = "CP";
        public const string BinderPropertiesAbbreviation = "BP";
        public const string WorkpaperPropertiesAbbreviation = "WP";
        public const string ConsolidationPropertiesAbbreviation = "SP";
        public const string AccountTypeAbbreviation = "AT";
        public const string DivsisionPropertiesAbbreviation = "DP";

        /// <summary>
        /// Source names are the readable descriptions put into FormulaDataSourceInfo.Description,
        /// e.g. AccountTypeSource for account type formulas.
        /// </summary>
        public const string AccountClassificationSource = "Account Classification";
        public const string AccountSource = "Account";
        public const string TaxCodeSource = "Tax Code";
        public const string M3TaxCodeSource = "M-3 Tax Code";
        public const string CustomFieldSource = "Custom Field";
        public const string DateSource = "Date";
        public const string FirmPropertiesSource = "Firm Properties";
        public const string ClientPropertiesSource = "Client Properties";
        public const string BinderPropertiesSource = "Engagement Properties";
        public const string WorkpaperPropertiesSource = "Workpaper Properties";
        public const string NetIncomeCalculationSource = "Net Income";
        public const string ConsolidatedBalanceAllBalances = "All";
        public const string ConsolidationPropertiesSource = "Consolidation Properties";
        public const string DivisionPropertiesSource = "Division Properties";
        public const string AccountTypeSource = "Account Type";

        /// <summary>
        /// FundNotUsedName and FundSetNotUsedName are what fund and fund set summaries place in
        /// Name; FundAllText shares the text All with ConsolidatedBalanceAllBalances.
        /// </summary>
        public const string FundAllText = "All";
        public const string FundCategoryText = "Category";
        public const string FundTypeText = "Type";
        public const string FundText = "Fund";
        public const string SubFundText = "Sub Fund";
        public const string FundSource = "Fund";
        public const string FundAbbreviation = "FN";
        public const string FundNotUsedName = "None";

        public const string FundSetSource = "Fund Set";
        public const string FundSetAbbreviation = "FS";
        public const string FundSetNotUsedName = "None";

        /// <summary>
        /// Many firm address and phone labels have the same text as the client ones below, so a
        /// label alone does not show which source it belongs to.
        /// </summary>
        public const string FirmProperties = "Firm Properties";
        public const string FirmName = "Firm Name";
        public const string FirmName2 = "Firm Name 2";
        public const string FirmBusinessAddressLine1 = "Business Address Line 1";
        public const string FirmBusinessAddressLine2 = "Business Address Line 2";
        public const string FirmHomeAddressLine1 = "Home Address Line 1";
        public const string FirmHomeAddressLine2 = "Home Address Line 2";
        public const string FirmOtherAddressLine1 = "Other Address Line 1";
        public const string FirmOtherAddressLine2 = "Other Address Line 2";
        public const string FirmBusinessCity = "Business City";
        public const string FirmHomeCity = "Home City";
        public const string FirmOtherCity = "Other City";
        public const string FirmBusinessState = "Business State";
        public const string FirmHomeState = "Home State";
        public const string FirmOtherState = "Other State";
        public const string FirmBusinessZip = "Business Zip";
        public const string FirmHomeZip = "Home Zip";
        public const string FirmOtherZip = "Other Zip";
        public const string FirmBusinessTelephoneNumber = "Business Telephone Number";
        public const string FirmHomeTelephoneNumber = "Home Telephone Number";
        public const string FirmOtherTelephoneNumber = "Other Telephone Number";
        public const string FirmCarTelephoneNumber = "Car Telephone Number";
        public const string FirmFaxTelephoneNumber = "Fax Telephone Number";
        public const string FirmMobileTelephoneNumber = "Mobile Telephone Number";
        public const string FirmPagerTelephoneNumber = "Pager Telephone Number";

        /// <summary>
        /// ConsolidationClientName and ConsolidationClientNumber have the same text as ClientName
        /// and ClientNumber.
        /// </summary>
        public const string ConsolidationProperties = "Consolidation Properties";
        public const string ConsolidationClientName = "Client Name";
        public const string ConsolidationClientNumber = "Client Number";
        public const string ConsolidationEngagementName = "Engagement Name";
        public const string ConsolidationLabel = "Label";

        public const string DivisionProperties = "Division Properties";
        public const string DivisionDescriptionText = "Description";
        public const string DivisionNameText = "Division";

        public const string ClientProperties = "Client Properties";
        public const string ClientId = "Client ID";
        public const string ClientName = "Client Name";
        public const string ClientPayrollName = "Client Payroll Name";
        public const string ClientNumber = "Client Number";
        public const string ClientDbaName = "Client DBA Name";
        public const string ClientBusinessAddressLine1 = "Business Address Line 1";
        public const string ClientBusinessAddressLine2 = "Business Address Line 2";
        public const string ClientHomeAddressLine1 = "Home Address Line 1";
        public const string ClientHomeAddressLine2 = "Home Address Line 2";
        public const string ClientOtherAddressLine1 = "Other Address Line 1";
        public const string ClientOtherAddressLine2 = "Other Address Line 2";
        public const string ClientBusinessCity = "Business City";
        public const string ClientHomeCity = "Home City";
        public const string ClientOtherCity = "Other City";
        public const string ClientBusinessState = "Business State";
        public const string ClientHomeState = "Home State";
        public const string ClientOtherState = "Other State";
        /// <summary>
        /// Client zip labels end in Zip Code while firm zip labels end in Zip, so the two sets are
        /// not interchangeable.
        /// </summary>
        public const string ClientBusinessZip = "Business Zip Code";
        public const string ClientHomeZip = "Home Zip Code";
        public const string ClientOtherZip = "Other Zip Code";
        public const string ClientBusinessTelephoneNumber = "Business Telephone Number";
        public const string ClientHomeTelephoneNumber = "Home Telephone Number";
        public const string ClientOtherTelephoneNumber = "Other Telephone Number";
        public const string ClientCarTelephoneNumber = "Car Telephone Number";
        public const string ClientFaxTelephoneNumber = "Fax Telephone Number";
        public const string ClientMobileTelephoneNumber = "Mobile Telephone Number";
        public const string ClientPagerTelephoneNumber = "Pager Telephone Number";
        public const string ClientEin = "Client EIN";
        public const string ClientSalutation = "Client Salutation";
        
        /// <summary>
        /// Same text as the Name given to net income summaries.
        /// </summary>
        public const string NetIncomeName = "Calculation";

        /// <summary>
        /// Binder constants use Engagement wording, matching BinderPropertiesSource.
        /// </summary>
        public const string BinderProperties = "Engagement Properties";
        public const string BinderName = "Engagement Name";
        public const string BinderDescription = "Engagement Description";
        public const string BinderType = "Engagement Type";
        public const string BinderStatus = "Engagement Status";
        public const string BinderBeginningDate = "Beginning Date";
        public const string BinderEndingDate = "Ending Date";
        public const string BinderPeriodEndDateOld = "Period End Date";
        public const string BinderPeriodEndDate = "Current Period Date";
        public const string BinderCompletionDate = "Completion Date";
        public const string BinderDeletionDate = "Deletion Date";
        public const string BinderEntity = "Entity";
        public const string BinderReportReleaseDate = "Report Release Date";
        public const string BinderYearEndDate = "Year End Date";

        public const string WorkpaperProperties = "Workpaper Properties";
        public const string WorkpaperReference = "Workpaper Reference";
        public const string WorkpaperName = "Workpaper Name";
        public const string WorkpaperPreparer = "Preparer";
        public const string WorkpaperReviewer = "Reviewer";
        public const string WorkpaperReviewer2 = "Reviewer2";
        public const string WorkpaperReviewer3 = "Reviewer3";

        public const string AccountGroupingCodeDescription = "Description";
        public const string AccountGroupingCodeCode = "Code";
        public const string NoSubcode = "No subcode";

        public const string EngagementDate = "Engagement Date";

        /// <summary>
        /// Every period code begins with C, and CP- begins with CP, so a prefix test must try CP-
        /// before CP and the bare C last; otherwise a code starting CP- would also match CP and C.
        /// </summary>
        public const string PeriodTypeCurrentPeriod = "CP";
        public const string PeriodTypePreviousPeriodBeginningSubstring = "CP-";
        public const string PeriodTypeSpecificPeriodBeginningSubstring = "C";
        public const string PeriodTypeCurrentYear = "CY";
        public const string PeriodTypeBeginningBalance = "CB";
        public const string PeriodTypeCurrentYearCumulative = "CZ";
        public const string PeriodTypeCurrentYearTotal = "CT";

        /// <summary>
        /// YearTypeCurrentYear has the same text as PeriodTypeSpecificPeriodBeginningSubstring, so
        /// the value alone does not tell a year code from a period prefix.
        /// </summary>
        public const string YearTypeCurrentYear = "C";
        public const string YearTypePreviousYearEndSubstring = "P";

        /// <summary>
        /// Text and Amount match the AfText and AfAmount function names below.
        /// </summary>
        public const string VariableTypeText = "Text";
        public const string VariableTypeAmount = "Amount";
        public const string TypeDescription = "Description";

        public const string VariableTypeFilter = "Filter";

        /// <summary>
        /// Joined in order, "=" + "AfText(\"" + "FP" + "&lt;Firm Name&gt;" + "Text" + "\")" gives
        /// =AfText("FP&lt;Firm Name&gt;Text").
        /// </summary>
        public const string FormulaBeginning = "=";
        public const string FormulaFunctionEnd = "\")";
        public const string TextFormulaFunctionBeginning = "AfText(\"";
        public const string AmountFormulaFunctionBeginning = "AfAmount(\"";
        public const string FormulaSeparator = "'";
        /// <summary>
        /// static readonly rather than const because a C# const cannot hold an array; a char array
        /// suits char-based calls such as String.IndexOfAny and Split.
        /// </summary>
        public static readonly char[] FormulaOperators = new[] { '+', '-', '*', '/' };
        /// <summary>
        /// These delimiters wrap the primary clause, as in &lt;Firm Name&gt;.
        /// </summary>
        public const string ClauseOpeningChar = "<";
        public const string ClauseClosingChar = ">";

        public const string VariableTypeFund = "Fund";
        public const string VariableTypeFundSet = "FundSet";

        /// <summary>
        /// Distinct from InvalidTextData, which is the #VALUE! error text Excel itself uses.
        /// </summary>
        public const string InvalidTextFormulaErrorValue = "#AFVALUE";

        /// <summary>
        /// Semicolon-separated sections for positive, negative and zero values: dollar sign,
        /// thousands separator and two decimals, negatives in parentheses, zero shown as $0.00.
        /// </summary>
        public const string VariableValueDefaultFormat = "$#,0.00;($#,0.00);$0.00;";

        public const string DoubleQuotes = "\"";

        /// <summary>
        /// At run time this is a space, a backslash and a hash, the start of a Word field numeric
        /// picture switch.
        /// </summary>
        public const string VariableFormatBeginning = " \\#";

        /// <summary>
        /// HTML entity for a non-breaking space.
        /// </summary>
        public const string Htmlspace = "&nbsp;";
        public const string InvalidTextData = "#VALUE!";

        /// <summary>
        /// Matches the error text Word displays in a DOCVARIABLE field whose variable is missing;
        /// WordDocVariableBeginning is that field's keyword.
        /// </summary>
        public const string InvalidDataForWord = "Error! No document variable supplied.";
        public const string WordDocVariableBeginning = "DOCVARIABLE";
    }
}
