/*
 * Holds one trial-balance filter row and turns it into the operator-and-value tail of a SQL
 * condition, such as " > 100 " or " like 'AB%' ". GetComparisonSqlText picks a path by the column
 * type of Field: credit balances, other balances, or text. Each path first resets
 * BaseComparisonSqlValue from the typed BaseComparisonValue and then derives the SQL form, so
 * after a call that property holds what that path used. The text path rewrites the value through
 * AdjustFilterSettings and TranslateMatchFilterCharacters, and checks free-form operands with the
 * ReadSqlLiteral helpers. ToXml and FromXml save and restore lists of filters, and three
 * edit-tracked properties call BeginEdit and raise change notification unless IsInitialising is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.Filter
{
    public class FilterDetail : BusinessObjectBase
    {
        /// <summary>
        /// Backing fields for the three edit-tracked properties. Assign through the properties so
        /// that BeginEdit and ValidateAndNotifyPropertyChanged run.
        /// </summary>
        private string _baseComparisonValue;
        private string _limitComparisonValue;
        private FilterFieldComparison _comparison;


        /// <summary>
        /// Not written by ToXml, and FromXml gives each loaded filter a fresh Guid, so ids differ
        /// after a save and reload.
        /// </summary>
        public Guid FilterId { get; set; }
        public int FilterDbKey { get; set; }
        public FilterField Field { get; set; }
        /// <summary>
        /// While true, edits to Comparison, BaseComparisonValue and LimitComparisonValue skip
        /// BeginEdit but still raise change notification. Both constructors leave it true, and in
        /// this class only Copy can set it back to false.
        /// </summary>
        public bool IsInitialising { get; set; }
        public FilterFieldComparison Comparison
        {
            get => _comparison;
            set
            {
                // Two comparisons with the same Index count as equal even if their ComparisonText
                // differs, so swapping one for the other changes nothing and raises no
                // notification.
                if (_comparison is null && value is null)
                    return;
                else if (_comparison != null && value != null && _comparison.Index == value.Index)
                    return;
                if (!IsInitialising)
                    BeginEdit();
                _comparison = value;
                ValidateAndNotifyPropertyChanged("Comparison", _comparison);
            }
        }
        /// <summary>
        /// Action and FilterDbKey are kept by Copy but not written by ToXml, so a reload leaves
        /// them at their defaults.
        /// </summary>
        public FilterDetailAction Action { get; set; }
        public int FieldGridColumn { get; set; }
        public string DbTableAbbreviation { get; set; }
        public string BaseComparisonValue
        {
            get => _baseComparisonValue;
            set
            {
                // Setting the same text again neither starts an edit nor notifies.
                if (_baseComparisonValue == value)
                    return;
                if (!IsInitialising)
                    BeginEdit();
                _baseComparisonValue = value;
                ValidateAndNotifyPropertyChanged("BaseComparisonValue", _baseComparisonValue);
            }
        }
        /// <summary>
        /// The SQL form of the base value. Every GetComparisonSqlText call that reaches a type path
        /// rewrites it, and being a plain auto-property it is neither edit-tracked nor notified.
        /// FromXml loads the saved copy, but the next GetComparisonSqlText call replaces it.
        /// </summary>
        public string BaseComparisonSqlValue { get; set; }
        public string LimitComparisonValue
        {
            get => _limitComparisonValue;
            set
            {
                if (_limitComparisonValue == value)
                    return;
                if (!IsInitialising)
                    BeginEdit();
                _limitComparisonValue = value;
                ValidateAndNotifyPropertyChanged("LimitComparisonValue", _limitComparisonValue);
            }
        }
        /// <summary>
        /// Of these three flags, ToXml saves only IsTrialBalanceViewfilter; the two multisheets
        /// flags survive only through Copy.
        /// </summary>
        public bool IsTrialBalanceViewfilter { get; set; }
        public bool IsMultisheetsFilter { get; set; }
        public bool IsGroupByFundMultisheetsFilter { get; set; }

        /// <summary>
        /// FromXml uses this constructor, so every property it sets while loading skips BeginEdit.
        /// </summary>
        public FilterDetail()
        {
            IsInitialising = true;
        }

        /// <summary>
        /// FilterId is taken as given here, whereas FromXml always generates a new one.
        /// </summary>
        public FilterDetail(Guid filterId, FilterField fieldDetail, FilterFieldComparison comparison,
            int filterColumn, string baseComparisonValue, string limitComparisonValue)
        {
            FilterId = filterId;
            Field = fieldDetail;
            Comparison = comparison;
            FieldGridColumn = filterColumn;
            BaseComparisonValue = baseComparisonValue;
            LimitComparisonValue = limitComparisonValue;
            IsInitialising = true;
        }

        /// <summary>
        /// Returns only the operator and operand, padded with spaces, for the caller to append to a
        /// column expression. An empty string means no usable condition: Field is null, a numeric
        /// value fails to parse, a free-form operand is rejected, or the comparison has no case.
        /// </summary>
        public string GetComparisonSqlText()
        {
            if (Field != null)
            {
                // BalanceCredit must be tested before IsBalanceAnyType, which also matches
                // BalanceCredit and would send it down the non-negated path.
                if (Field.IsBalanceCreditType())
                {
                    return GetComparisonSqlTextForBalanceCredit();
                }

                if (Field.IsBalanceAnyType())
                {
                    return GetComparisonSqlTextForBalance();
                }

                // Every other column type takes the text path, which reads Comparison.Index
                // directly and so needs a Comparison.
                if (Comparison != null)
                {
                    return GetComparisonSqlTextForAlpha();
                }
            }

            
            return string.Empty;
        }

        /// <summary>
        /// Credit values are compared negated: the typed number changes sign and each ordering
        /// operator is reversed, so "greater than 100" becomes " &lt; -100 " and "less than or
        /// equal to 50" becomes " &gt;= -50 ". The number is parsed in the current culture and
        /// written in invariant form, while BaseComparisonSqlValue keeps the raw typed text.
        /// </summary>
        private string GetComparisonSqlTextForBalanceCredit()
        {
            BaseComparisonSqlValue = BaseComparisonValue;
            if (double.TryParse(BaseComparisonValue, out double dblComparison))
            {
                dblComparison = -dblComparison;
                // A null Comparison matches no case and falls through to the empty result, as does
                // any index without a case here.
                switch (Comparison?.Index)
                {
                    case FilterFieldComparisonIndex.IsNot:
                        return string.Format(" <> {0} ", dblComparison.ToString(CultureInfo.InvariantCulture));
                    case FilterFieldComparisonIndex.IsGreaterThan:
                        return string.Format(" < {0} ", dblComparison.ToString(CultureInfo.InvariantCulture));
                    case FilterFieldComparisonIndex.IsGreaterThanOrEqual:
                        return string.Format(" <= {0} ", dblComparison.ToString(CultureInfo.InvariantCulture));
                    case FilterFieldComparisonIndex.IsLessThan:
                        return string.Format(" > {0} ", dblComparison.ToString(CultureInfo.InvariantCulture));
                    case FilterFieldComparisonIndex.IsLessThanOrEqual:
                        return string.Format(" >= {0} ", dblComparison.ToString(CultureInfo.InvariantCulture));
                    // Both ends are negated and the smaller goes first, because SQL between needs
                    // low before high. For example, 100 and 500 become -100 and -500; -100 is not
                    // below -500, so the result is " between -500 and -100 ".
                    case FilterFieldComparisonIndex.IsBetween:
                        if (double.TryParse(LimitComparisonValue, out double limit))
                        {
                            limit = -limit;
                            if (dblComparison < limit)
                            {
                                return string.Format(" between {0} and {1} ", dblComparison.ToString(CultureInfo.InvariantCulture), limit.ToString(CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                return string.Format(" between {0} and {1} ", limit.ToString(CultureInfo.InvariantCulture), dblComparison.ToString(CultureInfo.InvariantCulture));
                            }
                        }

                        // An unparsable limit gives no between clause and ends in the empty
                        // result.
                        break;
                    case FilterFieldComparisonIndex.Is:
                        return string.Format(" = {0} ", dblComparison.ToString(CultureInfo.InvariantCulture));
                }

                
            }

            return string.Empty;
        }

        /// <summary>
        /// For Balance and BalanceDebit, the typed text must parse as a double, and the number goes
        /// into the clause in the invariant form, so "1,000" is written as 1000.
        /// </summary>
        private string GetComparisonSqlTextForBalance()
        {
            // Reset first, so that a failed parse leaves the raw typed text here rather than a
            // value from an earlier call.
            BaseComparisonSqlValue = BaseComparisonValue;

            if (!double.TryParse(BaseComparisonValue, out double baseValue))
                return string.Empty;
            BaseComparisonSqlValue = baseValue.ToString(CultureInfo.InvariantCulture);

            switch (Comparison?.Index)
            {
                case FilterFieldComparisonIndex.IsNot:
                    return string.Format(" <> {0} ", BaseComparisonSqlValue);
                case FilterFieldComparisonIndex.IsGreaterThan:
                    return string.Format(" > {0} ", BaseComparisonSqlValue);
                case FilterFieldComparisonIndex.IsGreaterThanOrEqual:
                    return string.Format(" >= {0} ", BaseComparisonSqlValue);
                case FilterFieldComparisonIndex.IsLessThan:
                    return string.Format(" < {0} ", BaseComparisonSqlValue);
                case FilterFieldComparisonIndex.IsLessThanOrEqual:
                    return string.Format(" <= {0} ", BaseComparisonSqlValue);
                case FilterFieldComparisonIndex.IsBetween:
                    if (double.TryParse(LimitComparisonValue, out double limitDblComparison))
                    {
                        // The pair is put smaller first: base 500 and limit 100 give " between 100
                        // and 500 ". Equal values take the else branch, which produces the same
                        // output.
                        if (baseValue < limitDblComparison)
                        {
                            return string.Format(" between {0} and {1} ", BaseComparisonSqlValue, limitDblComparison.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            return string.Format(" between {0} and {1} ", limitDblComparison.ToString(CultureInfo.InvariantCulture), BaseComparisonSqlValue);
                        }
                    }

                    // An unparsable limit yields the empty result.
                    break;
                case FilterFieldComparisonIndex.Is:
                    return string.Format(" = {0} ", BaseComparisonSqlValue);
            }

            return string.Empty;
        }

        /// <summary>
        /// Used for text columns. AdjustFilterSettings must run before the switch because it
        /// rewrites BaseComparisonSqlValue into a LIKE pattern or an escaped value; the typed
        /// values stay as they are.
        /// </summary>
        private string GetComparisonSqlTextForAlpha()
        {
            // Reset, so that comparisons which AdjustFilterSettings leaves alone use the typed
            // text unchanged.
            BaseComparisonSqlValue = BaseComparisonValue;

            AdjustFilterSettings();

            // Comparison is non-null here because GetComparisonSqlText checks it before calling.
            switch (Comparison.Index)
            {
                case FilterFieldComparisonIndex.IsNot:
                    // AdjustFilterSettings does not rewrite IsNot, so the raw text is quoted here
                    // with its apostrophes doubled. A null value gives " <> '' ".
                    return string.Format(" <> '{0}' ", BaseComparisonSqlValue?.Replace("'", "''"));
                case FilterFieldComparisonIndex.IsGreaterThan:
                    // The ordering comparisons insert the operand without adding quotes, so it
                    // must already be one complete SQL literal: a quoted string such as 'ABC' or
                    // N'ABC', a finite number, or null. Anything else gives an empty result.
                    return IsSqlLiteral(BaseComparisonSqlValue) ? string.Format(" > {0} ", BaseComparisonSqlValue) : string.Empty;
                case FilterFieldComparisonIndex.IsGreaterThanOrEqual:
                    return IsSqlLiteral(BaseComparisonSqlValue) ? string.Format(" >= {0} ", BaseComparisonSqlValue) : string.Empty;
                case FilterFieldComparisonIndex.IsLessThan:
                    return IsSqlLiteral(BaseComparisonSqlValue) ? string.Format(" < {0} ", BaseComparisonSqlValue) : string.Empty;
                case FilterFieldComparisonIndex.IsLessThanOrEqual:
                    return IsSqlLiteral(BaseComparisonSqlValue) ? string.Format(" <= {0} ", BaseComparisonSqlValue) : string.Empty; 
                case FilterFieldComparisonIndex.IsBlank:
                    // Grouping code and subcode columns are tested with is null; all other text
                    // columns use like ''.
                    if (Field.ColType == TbFieldType.GroupingCode || Field.ColType == TbFieldType.GroupingSubcode)
                    {
                        return " is null ";
                    }
                    else
                    {
                        return " like '' ";
                    }
                case FilterFieldComparisonIndex.IsNotBlank:
                    return string.Format(" not like ''");
                case FilterFieldComparisonIndex.IsBetween:
                    // Both ends pass through TranslateMatchFilterCharacters, which doubles
                    // apostrophes for the surrounding quotes. Unlike in the balance paths, the two
                    // ends are not swapped into order.
                    return string.Format(" between '{0}' and '{1}' ", BaseComparisonSqlValue,
                        TranslateMatchFilterCharacters(LimitComparisonValue, Comparison.Index));
                case FilterFieldComparisonIndex.Is:
                case FilterFieldComparisonIndex.MatchesPattern:
                case FilterFieldComparisonIndex.StartsWith:
                case FilterFieldComparisonIndex.Contains:
                    // Is shares the like form. Its value has only [, _ and apostrophes escaped,
                    // while the pattern comparisons also had their wildcards translated.
                    return string.Format(" like '{0}' ", BaseComparisonSqlValue);
                case FilterFieldComparisonIndex.InTheList:
                    // The list comparisons need a parenthesised, comma-separated list of SQL
                    // literals such as ('A', 'B''s', 10). An empty "()" or a trailing comma is
                    // rejected.
                    return IsSqlLiteralList(BaseComparisonSqlValue) ? string.Format(" in {0} ", BaseComparisonSqlValue) : string.Empty;
                case FilterFieldComparisonIndex.NotInTheList:
                    return IsSqlLiteralList(BaseComparisonSqlValue) ? string.Format(" not in {0} ", BaseComparisonSqlValue) : string.Empty;
                case FilterFieldComparisonIndex.IsNull:
                    return " is null ";
                case FilterFieldComparisonIndex.EqualsNumericValue:
                    // This only checks that the typed text parses as a double in the current
                    // culture, then inserts that typed text itself rather than a reformatted
                    // number.
                    if (!double.TryParse(BaseComparisonValue, out _))
                        return string.Empty;
                    return string.Format(" = {0} ", BaseComparisonValue); 
                case FilterFieldComparisonIndex.NullAndNotNull:
                    // NullAndNotNull builds the same in-list clause as InTheList.
                    return IsSqlLiteralList(BaseComparisonSqlValue) ? string.Format(" in {0} ", BaseComparisonSqlValue) : string.Empty; 
            }

            return string.Empty;
        }

        /// <summary>
        /// True when the whole text, apart from surrounding whitespace, is one literal as read by
        /// ReadSqlLiteral. A -1 failure can never equal the length, and null or empty text gives
        /// false.
        /// </summary>
        private static bool IsSqlLiteral(string text)
        {
            return text != null && ReadSqlLiteral(text, 0) == text.Length;
        }

        /// <summary>
        /// Requires the trimmed text to be wrapped in parentheses, then reads literals from the
        /// inside, each followed by either the end or a comma. For "(1, 'x')" the loop reads 1,
        /// meets the comma, reads 'x' and reaches the end.
        /// </summary>
        private static bool IsSqlLiteralList(string text)
        {
            if (text == null)
                return false;
            var trimmed = text.Trim();
            if (trimmed.Length < 2 || trimmed[0] != '(' || trimmed[trimmed.Length - 1] != ')')
                return false;
            var inner = trimmed.Substring(1, trimmed.Length - 2);
            var pos = 0;
            while (true)
            {
                pos = ReadSqlLiteral(inner, pos);
                if (pos < 0)
                    return false;
                if (pos == inner.Length)
                    return true;
                if (inner[pos] != ',')
                    return false;
                pos++;
            }
        }

        /// <summary>
        /// Reads one literal from start, skipping whitespace before and after it, and returns the
        /// index just past it, or -1. A literal is either a single-quoted string, optionally
        /// prefixed by N or n, in which '' stands for one apostrophe, or a run of letters, digits,
        /// '.', '-' and '+' that is null in any case or a finite invariant-culture number. Reading
        /// "'O''Brien' ,2" from 0 returns 11, the index of the comma.
        /// </summary>
        private static int ReadSqlLiteral(string text, int start)
        {
            var i = start;
            while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
            // The N prefix is taken only when an apostrophe follows, so a bare N falls to the
            // token branch and is rejected.
            if (i + 1 < text.Length && (text[i] == 'N' || text[i] == 'n') && text[i + 1] == '\'') i++;
            if (i < text.Length && text[i] == '\'')
            {
                i++;
                while (true)
                {
                    // An unterminated string is not a literal.
                    if (i >= text.Length)
                        return -1;
                    if (text[i] == '\'')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '\'')
                        {
                            i += 2;
                            continue;
                        }
                        i++;
                        break;
                    }
                    i++;
                }
            }
            else
            {
                var end = i;
                while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '.' || text[end] == '-' || text[end] == '+')) end++;
                var token = text.Substring(i, end - i);
                // Values that parse as infinite or NaN, such as the words Infinity and NaN, are
                // refused. An empty token, as in "()" or after a trailing comma, fails to parse.
                if (!token.Equals("null", StringComparison.OrdinalIgnoreCase) &&
                    (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ||
                     double.IsInfinity(number) || double.IsNaN(number)))
                    return -1;
                i = end;
            }
            while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
            return i;
        }

        /// <summary>
        /// Turns typed filter text into a LIKE pattern; a null pattern returns null. For
        /// MatchesPattern, AB*_1? becomes AB%[_]1_: the underscore is bracketed, * becomes % and ?
        /// becomes _.
        /// </summary>
        private static string TranslateMatchFilterCharacters(string pattern, FilterFieldComparisonIndex filterFieldComparisonIndex)
        {
            if (pattern is null)
                return null;

            // '[' is made literal first, so the brackets added below stay brackets. Underscores are
            // made literal before ? is turned into _, so only the user's ? marks act as
            // single-character wildcards.
            var newPattern = pattern.Replace("[", "[[]").Replace("_", "[_]");
            // Apostrophes are doubled because the result is placed inside single quotes.
            newPattern = newPattern.Replace("'", "''");
            // Is and IsBetween stop here, so *, ?, # and % are left as typed.
            if (filterFieldComparisonIndex != FilterFieldComparisonIndex.Is && filterFieldComparisonIndex != FilterFieldComparisonIndex.IsBetween)
            {
                // A typed % is escaped before * is turned into %, so only the user's * marks act
                // as multi-character wildcards.
                newPattern = newPattern.Replace("%", "[%]");//replace original wildcard '%' with literal
                newPattern = newPattern.Replace('*', '%');//replace with sql wildcard
                if (filterFieldComparisonIndex == FilterFieldComparisonIndex.StartsWith || filterFieldComparisonIndex == FilterFieldComparisonIndex.MatchesPattern)
                {
                    // # means one digit only for StartsWith and MatchesPattern; with Contains it
                    // stays a plain #.
                    newPattern = newPattern.Replace("#", "[0-9]");//replace with sql wildcard
                }
                newPattern = newPattern.Replace("?", "_");//replace with sql wildcard
            }

            return newPattern;
        }

        /// <summary>
        /// Builds the LIKE text for the pattern comparisons. Is and IsBetween get their escaped
        /// value in BaseComparisonSqlValue; the typed values are left unchanged.
        /// </summary>
        private void AdjustFilterSettings()
        {
            // With no Comparison, the value stays as the typed text.
            if (Comparison is null)
                return;

            if (Comparison.Index == FilterFieldComparisonIndex.MatchesPattern || 
                Comparison.Index == FilterFieldComparisonIndex.StartsWith || 
                Comparison.Index == FilterFieldComparisonIndex.Contains)
            {
                BaseComparisonSqlValue = TranslateMatchFilterCharacters(BaseComparisonValue, Comparison.Index);
                // Contains wraps the pattern in %, so Contains on AB gives %AB%.
                if (Comparison.Index == FilterFieldComparisonIndex.Contains)
                {
                    BaseComparisonSqlValue = string.Format("%{0}%", BaseComparisonSqlValue);
                }
            }

            if (Comparison.Index == FilterFieldComparisonIndex.Is ||
                Comparison.Index == FilterFieldComparisonIndex.IsBetween)
            {
                BaseComparisonSqlValue = TranslateMatchFilterCharacters(BaseComparisonValue, Comparison.Index);
            }

            // StartsWith drops one trailing % before appending its own, so a typed AB* gives AB%
            // rather than AB%%. A typed literal % has already become [%], which ends in ], so it
            // is never dropped.
            if (Comparison.Index == FilterFieldComparisonIndex.StartsWith)
            {
                BaseComparisonSqlValue = RemoveTrailingWildcard(BaseComparisonSqlValue);
                BaseComparisonSqlValue = string.Format("{0}%", BaseComparisonSqlValue);
            }

        }

        /// <summary>
        /// Removes at most one final %; null or empty input is returned unchanged.
        /// </summary>
        private string RemoveTrailingWildcard(string condition)
        {
            if (string.IsNullOrEmpty(condition))
            {
                return condition;
            }

            if (condition.Substring(condition.Length - 1, 1) == "%")
            {
                return condition.Substring(0, condition.Length - 1);
            }

            return condition;
        }

        /// <summary>
        /// Writes each detail as a filter element inside a filters root. Every detail needs a
        /// non-null Field, which is read without a check. Null strings become empty elements, a
        /// null Comparison is saved as empty text with index None, and enums and booleans are
        /// written as text that FromXml parses back.
        /// </summary>
        public static string ToXml(IEnumerable<FilterDetail> filterDetails)
        {
            var xml =
                new XDocument(new XElement("filters", filterDetails.Select(detail => new XElement("filter",
                    new XElement("field", new XElement("name", string.IsNullOrEmpty(detail.Field.FieldName) ? string.Empty : detail.Field.FieldName),
                                          new XElement("columnType", detail.Field.ColType),
                                          new XElement("columnDbIndex", detail.Field.ColDbIndex),
                                          new XElement("configColumnUniqueId", detail.Field.ConfigColumnUniqueId)),
                    new XElement("comparison", new XElement("comparisonText", detail.Comparison == null ? string.Empty : string.IsNullOrEmpty(detail.Comparison.ComparisonText) ? string.Empty : detail.Comparison.ComparisonText),
                                               new XElement("index", detail.Comparison == null ? FilterFieldComparisonIndex.None : detail.Comparison.Index)),
                                                     new XElement("gridColumn", detail.FieldGridColumn),
                    new XElement("dbTableAbbrev", string.IsNullOrEmpty(detail.DbTableAbbreviation) ?  string.Empty: detail.DbTableAbbreviation ),
                    new XElement("baseCompValue", string.IsNullOrEmpty(detail.BaseComparisonValue) ? string.Empty : detail.BaseComparisonValue),
                    new XElement("baseCompSqlValue", string.IsNullOrEmpty(detail.BaseComparisonSqlValue) ? string.Empty : detail.BaseComparisonSqlValue),
                    new XElement("limitCompValue", string.IsNullOrEmpty(detail.LimitComparisonValue) ? string.Empty : detail.LimitComparisonValue),
                    new XElement("isTrialBalanceViewfilter", detail.IsTrialBalanceViewfilter)
                    ))));

            return xml.ToString();
        }

        /// <summary>
        /// Reads the format that ToXml writes. Null or empty input, and a document without a
        /// filters root, give an empty list; malformed XML makes XDocument.Parse throw before the
        /// try.
        /// </summary>
        public static List<FilterDetail> FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return new List<FilterDetail>();
            var xmlDoc = XDocument.Parse(xml);
            var details = new List<FilterDetail>();
            var filters = xmlDoc.Element("filters");
            if (filters == null) return details;

            // Only a NullReferenceException is absorbed here: it stops the loop, and the details
            // already collected are returned.
            try
            {
                foreach (var e in filters.Elements("filter"))
                {
                    var detail = new FilterDetail();

                    var field = e.Element("field");
                    // A filter missing its field or comparison element ends the read. The filters
                    // read so far are returned and all later ones are dropped, rather than just
                    // this one being skipped.
                    if (field == null) return details;
                    var comparison = e.Element("comparison");
                    if (comparison == null) return details;

                    // Ids are never restored; each load creates new ones.
                    detail.FilterId = Guid.NewGuid();
                    // Unknown or missing column types become TbFieldType.None. A missing
                    // configColumnUniqueId or columnDbIndex becomes 0, but non-numeric text in
                    // either makes Convert.ToInt32 throw a FormatException, which the catch does
                    // not handle.
                    detail.Field = new FilterField
                    {
                        ColType = GetFilterFieldIndex(GetElementValue("columnType", field)),
                        FieldName = GetElementValue("name", field),
                        ConfigColumnUniqueId = GetElementValue("configColumnUniqueId", field).Length > 0? Convert.ToInt32(GetElementValue("configColumnUniqueId", field)):0
                    };
                    detail.Field.ColDbIndex = string.IsNullOrEmpty(GetElementValue("columnDbIndex", field)) ? 0 :
                        Convert.ToInt32(GetElementValue("columnDbIndex", field));
                    // A Comparison is always created, so loaded details never have a null one; a
                    // missing or unknown index becomes None.
                    detail.Comparison = new FilterFieldComparison
                    {
                        Index = GetComparisonIndex(GetElementValue("index", comparison)),
                        ComparisonText = GetElementValue("comparisonText", comparison)
                    };
                    // gridColumn has no empty-text fallback, so a missing element makes
                    // Convert.ToInt32 throw a FormatException.
                    detail.FieldGridColumn = Convert.ToInt32(GetElementValue("gridColumn", e));
                    detail.DbTableAbbreviation = GetElementValue("dbTableAbbrev", e);
                    detail.BaseComparisonValue = GetElementValue("baseCompValue", e);
                    detail.BaseComparisonSqlValue = GetElementValue("baseCompSqlValue", e);
                    detail.LimitComparisonValue = GetElementValue("limitCompValue", e);
                    // A missing element gives false. Any other text must be a Boolean string such
                    // as true or False, or Convert.ToBoolean throws.
                    detail.IsTrialBalanceViewfilter = GetElementValue("isTrialBalanceViewfilter", e) != string.Empty && Convert.ToBoolean(GetElementValue("isTrialBalanceViewfilter", e));

                    details.Add(detail);
                }
            }
            catch (NullReferenceException)
            {
            }

            return details;
        }

        /// <summary>
        /// Enum.Parse ignores case and also accepts numeric strings. Empty text from a missing
        /// element, or any unknown name, gives None.
        /// </summary>
        private static FilterFieldComparisonIndex GetComparisonIndex(string comparisonIndex)
        {
            try
            {
                return (FilterFieldComparisonIndex)Enum.Parse(typeof(FilterFieldComparisonIndex), comparisonIndex, true);
            }
            catch (Exception)
            {
                return FilterFieldComparisonIndex.None;
            }
        }

        /// <summary>
        /// Same fallback for the column type: anything Enum.Parse rejects becomes TbFieldType.None.
        /// </summary>
        private static TbFieldType GetFilterFieldIndex(string index)
        {
            try
            {
                return (TbFieldType)Enum.Parse(typeof(TbFieldType), index, true);
            }
            catch (Exception)
            {
                return TbFieldType.None;
            }
        }

        /// <summary>
        /// A missing child reads as an empty string, never null, which the callers above test with
        /// Length or IsNullOrEmpty. Value joins all the text inside the element.
        /// </summary>
        private static string GetElementValue(string element, XElement doc)
        {
            var elem = doc.Element(element);
            if (elem == null) return string.Empty;
            return elem.Value;
        }

        /// <summary>
        /// Field and Comparison are shared with the source, not cloned. The tracked setters run
        /// before IsInitialising is copied, so whether they call BeginEdit depends on this object's
        /// own flag. A source Comparison with the same Index as the current one is ignored, leaving
        /// this object's own instance in place.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            if (!(sourceObject is FilterDetail source)) return;

            FilterId = source.FilterId;
            FilterDbKey = source.FilterDbKey;
            Field = source.Field;
            Comparison = source.Comparison;
            Action = source.Action;
            FieldGridColumn = source.FieldGridColumn;
            DbTableAbbreviation = source.DbTableAbbreviation;
            BaseComparisonValue = source.BaseComparisonValue;
            BaseComparisonSqlValue = source.BaseComparisonSqlValue;
            LimitComparisonValue = source.LimitComparisonValue;
            IsTrialBalanceViewfilter = source.IsTrialBalanceViewfilter;
            IsInitialising = source.IsInitialising;
            IsMultisheetsFilter = source.IsMultisheetsFilter;
            IsGroupByFundMultisheetsFilter = source.IsGroupByFundMultisheetsFilter;
        }

        /// <summary>
        /// No validation rules are added for filter details.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }
    }
}
