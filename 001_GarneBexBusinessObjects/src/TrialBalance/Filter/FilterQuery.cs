/*
 * Holds one trial balance account query's filters, paging, sort and binder periods, and turns them
 * into SQL fragments and XML parameters. Filter details split two ways. Non-balance fields become
 * " and column comparison" text. Balance fields are mapped to a period key taken from the date in
 * their field name and packed into two XML value lists. GetOrderCondition builds the order by
 * clause, and GetSingleFilterWhereClause restricts by a stored filter key and a period key. The
 * fragments refer to table aliases a, abc and asbc in the surrounding query.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.Filter
{
    public class FilterQuery : BusinessObjectBase
    {
        public FilterField FilterFieldData { get; set; }
        public EngagementClient ClientInfo { get; set; }
        public EngagementBinder BinderInfo { get; set; }
        public int TrialBalanceKey { get; set; }
        public int TrialBalancePeriodKey { get; set; }
        public bool UseTrialBalancePeriodKeyInFilter { get; set; }
        public string BaseComparisonValue { get; set; }
        public string LimitComparisonValue { get; set; }
        public string ComparisonOperator { get; set; }
        public string Pattern { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int NumPeriodsOfData { get; set; }
        public TbFieldType OrderColumnType { get; set; }
        public int OrderColumnIndex { get; set; }
        public int SortColumnPeriodKey { get; set; }
        public SortOrderType SortOrder { get; set; }
        public bool UseJoinTbKeyClause { get; set; }
        public bool IncludeTickmarkUserNames { get; set; }
        public Collection<TrialBalancePeriod> BinderPeriods { get; set; }
        public FilterQueryGroupingType FilterGroupingType { get; set; }
        public Collection<AccountTbPeriodBalColPair> TbPeriodBalColPairs { get; set; }
        public bool LeaveXmlStringsUncompressed { get; set; }

        public List<FilterDetail> FilterDetails { get; set; }

        /// <summary>
        /// TbPeriodForDate uses this pattern to read the period end date from the last 10
        /// characters of a balance field name; the default pattern formats to exactly 10
        /// characters.
        /// </summary>
        private string _dateFormatter = "MM/dd/yyyy";

        public string DateFormatter
        {
            get { return _dateFormatter; }
            set { _dateFormatter = value; }
        }

        public FilterQuery()
        {
        }

        /// <summary>
        /// Has a side effect: RowType and AccountKey are rewritten to AccountNumber on the object
        /// itself, so later reads of OrderColumnType see AccountNumber. Account ordering yields "
        /// order by a.account DESC " for descending and the same text without DESC otherwise.
        /// </summary>
        public string GetOrderCondition()
        {
            if (OrderColumnType == TbFieldType.RowType || OrderColumnType == TbFieldType.AccountKey)
            {
                OrderColumnType = TbFieldType.AccountNumber;
            }

            if (OrderColumnType == TbFieldType.AccountNumber)
            {
                return string.Format(" order by a.account {0} ", SortOrder == SortOrderType.Descending ? "DESC" : string.Empty);
            }

            string columnNameForOrder = TbDbColumnName.GetDbColumnName(OrderColumnType, this.OrderColumnIndex, false);
            string balanceOrderClause = string.Format(" order by {0} ", columnNameForOrder);

            // All three balance kinds sort on asbc.sort_balances, with null treated as 0, rather
            // than on the column looked up above.
            if (OrderColumnType == TbFieldType.Balance || OrderColumnType == TbFieldType.BalanceDebit || OrderColumnType == TbFieldType.BalanceCredit)
            {
                return string.Format("order by isnull(asbc.sort_balances,0) {0}", SortOrder == SortOrderType.Descending ? "DESC" : string.Empty);
            }
            else
            {
                // Falls back to account order when the column lookup returns nothing for this type
                // and index.
                if (string.IsNullOrEmpty(columnNameForOrder) || string.IsNullOrEmpty(balanceOrderClause))
                {
                    return string.Format(" order by a.account {0} ",
                        SortOrder == SortOrderType.Descending ? "DESC" : string.Empty);
                }
                else
                {
                    // Non-balance columns sort in the requested direction, with a.account as a
                    // second key in ascending order.
                    return string.Format(" {0} {1}, a.account ", balanceOrderClause,
                        SortOrder == SortOrderType.Descending ? "DESC" : string.Empty);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when there are no details. Otherwise it concatenates one " and
        /// column comparison" fragment for each detail whose field is set and is not a balance
        /// type, ready to append to an existing where clause.
        /// </summary>
        public string GetFilterConditionAccount()
        {
            if (!QueryHasDetailsFilters())
            {
                return string.Empty;
            }

            StringBuilder queryFilter = new StringBuilder();

            foreach (FilterDetail fd in this.FilterDetails)
            {
                if (fd.Field != null && !fd.Field.IsBalanceAnyType())
                {
                    queryFilter.Append(TranslateFilterDetailToSqlFilterAccount(fd));
                }
            }

            return queryFilter.ToString();
        }

        public bool QueryHasFilters()
        {
            if (QueryHasDetailsFilters() || QueryHasTrialBalancePeriodKeyFilter())
                return true;

            return false;
        }

        public bool QueryHasDetailsFilters()
        {
            if (this.FilterDetails != null && this.FilterDetails.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both conditions are needed: the flag alone is ignored while TrialBalancePeriodKey is 0.
        /// </summary>
        public bool QueryHasTrialBalancePeriodKeyFilter()
        {
            if (this.UseTrialBalancePeriodKeyInFilter && this.TrialBalancePeriodKey != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds two XML lists from the balance filter details. The first has one Node per filter,
        /// with Row numbered from 1 plus Tb_Period and Filter attributes. The second has one Node
        /// per distinct balance column name, with Row and Tb_Column. Both out strings are always
        /// set, as an empty Values element when nothing qualifies. Returns true only if both lists
        /// have at least one node; for example, two balance filters on the same column give two
        /// filter nodes, one column node and true.
        /// </summary>
        public bool GetFilterConditionBalanceXmls(out string xmlTbKeyTbFilter, out string xmlBalanceColumnNames)
        {
            List<Tuple<int, string>> listTbKeyTbFilter;
            List<string> listBalanceColumnNames;

            GetFilterConditionBalanceLists(out listTbKeyTbFilter, out listBalanceColumnNames);

            int count1 = 1;
            var xeTbKeyTbFilter = new XElement("Values");
            foreach (var tuple in listTbKeyTbFilter)
            {
                xeTbKeyTbFilter.Add(new XElement("Node", new XAttribute("Row", count1),
                    new XAttribute("Tb_Period", tuple.Item1),
                    new XAttribute("Filter", tuple.Item2)));
                count1++;
            }
            xmlTbKeyTbFilter = xeTbKeyTbFilter.ToString();

            int count2 = 1;
            var xeBalanceColumnName = new XElement("Values");
            foreach (var balanceColumnName in listBalanceColumnNames.Distinct())
            {
                xeBalanceColumnName.Add(new XElement("Node", new XAttribute("Row", count2),
                    new XAttribute("Tb_Column", balanceColumnName)));
                count2++;
            }
            xmlBalanceColumnNames = xeBalanceColumnName.ToString();

            // count1 and count2 start at 1, so a value above 1 means at least one node was added.
            return count1 > 1 && count2 > 1;
        }

        /// <summary>
        /// Returns " AND ..." conditions to append to an existing where clause. When detail filters
        /// exist, account keys are restricted to those stored in af_account_filter_keys under
        /// filterKey. When the period filter is active, abc.tb_period_key must equal
        /// TrialBalancePeriodKey. With neither, the result is a single space.
        /// </summary>
        public string GetSingleFilterWhereClause(Guid filterKey)
        {
            StringBuilder singleFilterWhereClause = new StringBuilder();

            if (QueryHasDetailsFilters())
            {
                singleFilterWhereClause.Append(
                    string.Format(
                        " AND a.account_key in (SELECT afk.account_key FROM af_account_filter_keys afk WHERE afk.filter_key = '{0}') ",
                        filterKey));
            }
            if (QueryHasTrialBalancePeriodKeyFilter())
            {
                singleFilterWhereClause.Append(string.Format(" AND abc.tb_period_key = {0} ", TrialBalancePeriodKey));
            }

            singleFilterWhereClause.Append(" ");

            return singleFilterWhereClause.ToString();
        }

        /// <summary>
        /// Both lists are always created, so callers get empty lists when there are no details. A
        /// balance detail is skipped entirely, adding neither a filter nor a column, when its field
        /// name is empty or gives no matching binder period (key 0).
        /// </summary>
        private void GetFilterConditionBalanceLists(out List<Tuple<int, string>> listTbKeyTbFilter, out List<string> listBalanceColumnNames)
        {
            listTbKeyTbFilter = new List<Tuple<int, string>>();
            listBalanceColumnNames = new List<string>();

            if (!QueryHasDetailsFilters())
            {
                return;
            }

            foreach (FilterDetail fd in this.FilterDetails)
            {
                if (fd.Field != null && fd.Field.IsBalanceAnyType() && !string.IsNullOrEmpty(fd.Field.FieldName))
                {
                    int columnPeriodKey = this.TbPeriodForDate(fd.Field.FieldName);
                    if (columnPeriodKey != 0)
                    {
                        string columnName = TbDbColumnName.GetDbColumnName(fd.Field.ColType, fd.Field.ColDbIndex, false);

                        string tbFilterSql;
                        switch (fd.Field.ColType)
                        {
                            case TbFieldType.BalanceDebit:
                                // Debit filters compare only the positive part of the balance, so
                                // a balance of -50 is treated as 0.00 before the comparison text
                                // applies. Credit filters mirror this for negative balances.
                                tbFilterSql = string.Format(" (SELECT (CASE WHEN {0} > 0.00 THEN {0} ELSE 0.00 END)) {1}", WrapBalanceColumnName(columnName), fd.GetComparisonSqlText());
                                break;
                            case TbFieldType.BalanceCredit:
                                tbFilterSql = string.Format(" (SELECT (CASE WHEN {0} < 0.00 THEN {0} ELSE 0.00 END)) {1}", WrapBalanceColumnName(columnName), fd.GetComparisonSqlText());
                                break;
                            default: //Balance
                                tbFilterSql = string.Format("{0}{1}", WrapBalanceColumnName(columnName), fd.GetComparisonSqlText());
                                break;
                        }

                        // Each column name is kept once even when several filters use it, while
                        // every filter still gets its own period/filter pair.
                        if (!listBalanceColumnNames.Contains(columnName))
                        {
                            listBalanceColumnNames.Add(columnName);
                        }

                        listTbKeyTbFilter.Add(Tuple.Create<int, string>(columnPeriodKey, tbFilterSql));
                    }
                }
            }
        }

        /// <summary>
        /// Null balances compare as 0.00, so rows with no balance value still take part in the
        /// comparison.
        /// </summary>
        private string WrapBalanceColumnName(string columnName)
        {
            return string.Format(" isnull({0}, 0.00) ", columnName);
        }

        /// <summary>
        /// Maps a balance field name to a binder period id. A trailing " Debit" (6 characters) or "
        /// Credit" (7 characters) is removed. The last 10 characters are then parsed exactly with
        /// DateFormatter in the invariant culture, and the first binder period whose EndDate equals
        /// that date wins. Returns 0 when the name is shorter than 10 characters, the text is not a
        /// date, or no period matches. BinderPeriods must be set whenever a date parses.
        /// </summary>
        public int TbPeriodForDate(string fieldName)
        {
            int retVal = 0;
            if (fieldName.EndsWith(" Debit"))
            {
                fieldName = fieldName.Substring(0, fieldName.Length - 6);
            }
            else if (fieldName.EndsWith(" Credit"))
            {
                fieldName = fieldName.Substring(0, fieldName.Length - 7);
            }
            
            if (fieldName.Length >= 10)
            {
                DateTime dateTimeValue;
                if (DateTime.TryParseExact(fieldName.Substring(fieldName.Length - 10), _dateFormatter, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeValue))
                {
                    // Equality compares the full DateTime, so an EndDate with a time of day other
                    // than midnight never matches the parsed date.
                    var period = BinderPeriods.FirstOrDefault(bp => bp.EndDate == dateTimeValue);
                    if (period != null)
                    {
                        retVal = period.Id;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Produces " and " + column + comparison text for one non-balance detail, or an empty
        /// string for a missing field or any balance type. Trial balance view filters always look
        /// up column index 0, while others use the field's ColDbIndex. The NullAndNotNull
        /// comparison passes true as the last GetDbColumnName argument.
        /// </summary>
        private string TranslateFilterDetailToSqlFilterAccount(FilterDetail filterDetail)
        {
            if (filterDetail.Field == null)
            {
                return string.Empty;
            }

            if (filterDetail.Field.IsBalanceAnyType())
            {
                return string.Empty;
            }

            StringBuilder filterDetailText = new StringBuilder(" and ");
            bool usingTbColumn = filterDetail.Comparison.Index == FilterFieldComparisonIndex.NullAndNotNull;

            if (filterDetail.IsTrialBalanceViewfilter)
            {
                filterDetailText.Append(TbDbColumnName.GetDbColumnName(filterDetail.Field.ColType, 0, false));
            }
            else
            {
                filterDetailText.Append(TbDbColumnName.GetDbColumnName(filterDetail.Field.ColType, filterDetail.Field.ColDbIndex, usingTbColumn));
            }

            filterDetailText.Append(filterDetail.GetComparisonSqlText());

            return filterDetailText.ToString();
        }

        /// <summary>
        /// Deep copies the query. FilterFieldData, BinderInfo, BinderPeriods, TbPeriodBalColPairs
        /// and FilterDetails are always replaced with new objects, empty when the source has none.
        /// ClientInfo is rebuilt only when the source has one and otherwise keeps its current
        /// value. SortColumnPeriodKey and DateFormatter are not copied.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            FilterQuery sourceQuery = sourceObject as FilterQuery;

            if (sourceQuery == null)
                return;

            this.FilterFieldData = new FilterField();

            if (sourceQuery.FilterFieldData != null)
            {
                this.FilterFieldData.Copy(sourceQuery.FilterFieldData);
            }

            if (sourceQuery.ClientInfo != null)
            {
                // The copy's Name comes from the source's DisplayName, and only Name, Id and
                // Number are carried over.
                this.ClientInfo = new EngagementClient()
                {
                    Name = sourceQuery.ClientInfo.DisplayName,
                    Id = sourceQuery.ClientInfo.Id,
                    Number = sourceQuery.ClientInfo.Number
                };
            }

            this.BinderInfo = new EngagementBinder();

            if (sourceQuery.BinderInfo != null)
            {
                this.BinderInfo.Copy(sourceQuery.BinderInfo);
            }

            this.TrialBalanceKey = sourceQuery.TrialBalanceKey;
            this.TrialBalancePeriodKey = sourceQuery.TrialBalancePeriodKey;
            this.UseTrialBalancePeriodKeyInFilter = sourceQuery.UseTrialBalancePeriodKeyInFilter;
            this.BaseComparisonValue = sourceQuery.BaseComparisonValue;
            this.LimitComparisonValue = sourceQuery.LimitComparisonValue;
            this.ComparisonOperator = sourceQuery.ComparisonOperator;
            this.Pattern = sourceQuery.Pattern;
            this.PageIndex = sourceQuery.PageIndex;
            this.PageSize = sourceQuery.PageSize;
            this.NumPeriodsOfData = sourceQuery.NumPeriodsOfData;
            this.OrderColumnType = sourceQuery.OrderColumnType;
            this.OrderColumnIndex = sourceQuery.OrderColumnIndex;
            this.SortOrder = sourceQuery.SortOrder;
            this.UseJoinTbKeyClause = sourceQuery.UseJoinTbKeyClause;
            this.IncludeTickmarkUserNames = sourceQuery.IncludeTickmarkUserNames;
            this.FilterGroupingType = sourceQuery.FilterGroupingType;
            this.LeaveXmlStringsUncompressed = sourceQuery.LeaveXmlStringsUncompressed;

            this.BinderPeriods = new Collection<TrialBalancePeriod>();
            if (sourceQuery.BinderPeriods != null)
            {
                foreach (TrialBalancePeriod binderPeriod in sourceQuery.BinderPeriods)
                {
                    TrialBalancePeriod newPeriod = new TrialBalancePeriod();
                    newPeriod.Copy(binderPeriod);                    
                    this.BinderPeriods.Add(newPeriod);
                }
            }

            this.TbPeriodBalColPairs = new Collection<AccountTbPeriodBalColPair>();
            if (sourceQuery.TbPeriodBalColPairs != null)
            {
                foreach (AccountTbPeriodBalColPair pair in sourceQuery.TbPeriodBalColPairs)
                {
                    // Each pair is rebuilt through its constructor from TbPeriodKey and
                    // BalColumns.
                    this.TbPeriodBalColPairs.Add(new AccountTbPeriodBalColPair(pair.TbPeriodKey, pair.BalColumns));
                }
            }

            this.FilterDetails = new List<FilterDetail>();
            if (sourceQuery.FilterDetails != null)
            {
                foreach (FilterDetail filterDetail in sourceQuery.FilterDetails)
                {
                    FilterDetail newFilterDetail = new FilterDetail();
                    newFilterDetail.Copy(filterDetail);
                    this.FilterDetails.Add(newFilterDetail);
                }
            }
        }

        protected override void DefineBusinessRules()
        {
        }
    }
}
