/*
 * Holds one trial balance account as a bindable business object and converts its per-period
 * balances and its grouping code/subcode combinations between stored XML fragments and in-memory
 * collections. Balances go from BalancesXml (one fragment per period) through ParseBalanceValues
 * into the flat Balances list, and CreateBalancesXml rebuilds BalancesXml from Balances. Grouping
 * data goes from GrpCodesXml through ParseGroupCodeSubcodeValues into GrpCodeSubcodes, and
 * CreateGroupingCodeSubcodeXml writes it back. Copy takes the scalar values of another account and
 * gives this one its own copies of those collections.
 */
using System;
using System.Xml.Linq;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.SharedResources.Property;
using GarneBex.BusinessObjects.Text;
using System.Linq;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class Account : BusinessObjectBase
    {
        public int AccountDbKey { get; set; }

        private string _accountNumber;
        /// <summary>
        /// The setter returns early when the value is unchanged, so
        /// ValidateAndNotifyPropertyChanged runs only on a real change; Description and
        /// PropertyCode follow the same pattern.
        /// </summary>
        [Display(ResourceType = typeof(Strings), Name = "Account_AccountNumber_DisplayName")]
        [Required]
        public string AccountNumber
        {
            get { return _accountNumber; }
            set
            {
                if (_accountNumber == value)
                {
                    return;
                }

                _accountNumber = value;
                ValidateAndNotifyPropertyChanged("AccountNumber", _accountNumber);
            }
        }

        private string _description;
        [Display(ResourceType = typeof(Strings), Name = "Account_Description_DisplayName")]
        [Required]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                {
                    return;
                }

                _description = value;
                ValidateAndNotifyPropertyChanged("Description", _description);
            }
        }

        private string _propertyCode;
        [Display(ResourceType = typeof(Strings), Name = "Account_PropertyCode_DisplayName")]
        [StringLength(3, MinimumLength = 0)]
        public string PropertyCode
        {
            get { return _propertyCode; }
            set
            {
                if (_propertyCode == value)
                {
                    return;
                }

                _propertyCode = value;
                ValidateAndNotifyPropertyChanged("PropertyCode", _propertyCode);
            }
        }

        public int Tickmark { get; set; }

        /// <summary>
        /// Null is stored as an empty string and the value is trimmed on both set and get, so the
        /// getter never returns null; for example " A1 " reads back as "A1". TaxSubCode, M3Code and
        /// M3Subcode work the same way, and none of the four raises change notifications.
        /// </summary>
        private string _taxCode;
        public string TaxCode
        {
            get { return (_taxCode ?? string.Empty).Trim(); }
            set { _taxCode = (value ?? string.Empty).Trim(); }
        }

        private string _taxSubCode;
        public string TaxSubCode
        {
            get { return (_taxSubCode ?? string.Empty).Trim(); }
            set { _taxSubCode = (value ?? string.Empty).Trim(); }
        }

        private string _m3Code;
        public string M3Code
        {
            get { return (_m3Code ?? string.Empty).Trim(); }
            set { _m3Code = (value ?? string.Empty).Trim(); }
        }

        private string _m3Subcode;
        public string M3Subcode
        {
            get { return (_m3Subcode ?? string.Empty).Trim(); }
            set { _m3Subcode = (value ?? string.Empty).Trim(); }
        }

        public string AccountType { get; set; }

        public int TbPerKey { get; set; }

        /// <summary>
        /// One entry per trial balance period; each holds a rootless fragment of a_NN elements, as
        /// built by CreateBalancesXml and read by ParseBalanceValues.
        /// </summary>
        public Collection<AccountPeriodBalanceXmlPair> BalancesXml { get; set; }

        /// <summary>
        /// Rootless fragment of ck_n, cv_n, sk_n and sv_n elements for n from 1 to 15;
        /// ParseGroupCodeSubcodeValues wraps it in &lt;root&gt; before parsing.
        /// </summary>
        public string GrpCodesXml { get; set; }

        public int TickmarkUserId { get; set; }

        public string TickmarkUserName { get; set; }

        public int TaxCodeKey { get; set; }

        public int TaxSubcodeKey { get; set; }

        public int M3CodeKey { get; set; }

        public int M3SubcodeKey { get; set; }

        public string WPRef { get; set; }

        public int WpKey { get; set; }

        public string WpFileSystemDocumentId { get; set; }
        /// <summary>
        /// Flat list covering every period; each entry is identified by its TbPerKey and
        /// DbColIndex.
        /// </summary>
        public ObservableCollection<AccountBalance> Balances { get; set; }
        public ObservableCollection<GroupingCodeSubcode> GrpCodeSubcodes { get; set; }

        public bool BalancesChanged { get; set; }
        public bool PriorBalanceChanged { get; set; }
        public bool GroupingCodesSubcodesChanged { get; set; }
        public bool RepostAfterUpdate { get; set; }
        public string Accountguid { get; set; }
        public int AccountDivisionKey { get; set; }
        public int FundGroupCategoryKey { get; set; }
        public int FundGroupTypeKey { get; set; }
        public int FundGroupCodeKey { get; set; }
        public int FundGroupSubcodeKey { get; set; }
        public bool AccountNumberChanged { get; set; }
        public bool AccountDescriptionChanged { get; set; }
        public string FundCategoryDescription { get; set; }
        public string FundTypeDescription { get; set; }
        public string FundCodeDescription { get; set; }
        public string FundSubCodeDescription { get; set; }
        public string FundCode { get; set; }
        public string FundSubCode { get; set; }
        public virtual string CategoryNodeId { get; set; }
        public bool IgnoreGroupMapping { get; set; }

        /// <summary>
        /// Expands every stored period fragment into Balances; BalancesXml must not be null here.
        /// Balances is appended to, not cleared, so a second call adds every amount again.
        /// </summary>
        public void ParseBalanceValues()
        {
            foreach (var balance in BalancesXml)
            {
                ParseBalanceValues(balance.TbPeriodKey);
            }
        }

        /// <summary>
        /// Serialises the balances of one period as elements named a_ plus DbColIndex padded to two
        /// digits. For example, DbColIndex 3 with Amount 125.50 becomes
        /// &lt;a_03&gt;125.50&lt;/a_03&gt;. decimal.ToString uses the current culture, matching the
        /// Convert.ToDecimal used when parsing. The root element only serves as a container;
        /// ParseBalanceValues adds its own &lt;root&gt; wrapper when it reads the stored text back.
        /// </summary>
        public string CreateBalancesXml(int trialBalancePeriodKey)
        {
            var colBalances = Balances.Where(b => b.TbPerKey == trialBalancePeriodKey).ToList();
            var xDoc = new XElement("root");

            foreach (var cb in colBalances)
            {
                var colName = $"a_{cb.DbColIndex:00}";
                xDoc.Add(new XElement(colName) { Value = cb.Amount.ToString() });
            }

            return XmlHelper.ReadInnerXml(xDoc);
        }

        /// <summary>
        /// Replaces BalancesXml completely, with one pair per distinct TbPerKey found in Balances,
        /// in order of first appearance. An empty Balances gives an empty collection; Balances must
        /// not be null.
        /// </summary>
        public void CreateBalancesXml()
        {
            BalancesXml = new Collection<AccountPeriodBalanceXmlPair>();
            var distinctPeriods = Balances.Select(bal => bal.TbPerKey).Distinct().ToList();
            // for each period create balances xml
            foreach (var p in distinctPeriods)
            {
                BalancesXml.Add(new AccountPeriodBalanceXmlPair {BalancesXml = CreateBalancesXml(p), TbPeriodKey = p});
            }
        }

        /// <summary>
        /// Rebuilds GrpCodeSubcodes from GrpCodesXml and discards any existing entries. The
        /// optional schedules supply GroupingScheduleDbKey by matching AccountGroupingIndex to the
        /// combination index.
        /// </summary>
        public void ParseGroupCodeSubcodeValues(ObservableCollection<GroupingSchedule> groupingSchedules = null)
        {
            GrpCodeSubcodes = new ObservableCollection<GroupingCodeSubcode>();

            //Add placeholder subcode combination used for account entry
            if (string.IsNullOrEmpty(GrpCodesXml))
            {
                // A null or empty GrpCodesXml yields a single placeholder marked by -1 keys and
                // index, which gives account entry a row to edit; CreateGroupingCodeSubcodeXml
                // skips it.
                GrpCodeSubcodes.Add(new GroupingCodeSubcode
                {
                    DbColumnarIndex = -1,
                    CodeKey = -1,
                    CodeText = string.Empty,
                    SubcodeKey = -1,
                    SubcodeText = string.Empty
                });

                // nothing more to do
                return;
            }

            // The stored text has no root of its own, so it is wrapped here; elements numbered
            // above 15 are never read.
            var doc = XDocument.Parse("<root>" + GrpCodesXml + "</root>");

            // for 15 combinations
            for (var gcIndex = 1; gcIndex <= 15; gcIndex++)
            {
                var code = doc.Root.Element(@"ck_" + gcIndex);
                var codeName = doc.Root.Element(@"cv_" + gcIndex);
                var subCode = doc.Root.Element(@"sk_" + gcIndex);
                var subCodeName = doc.Root.Element(@"sv_" + gcIndex);

                // Only indexes that have a ck_n element produce an entry. A missing cv_n or sv_n
                // gives empty text and a missing sk_n gives subcode key 0. For example,
                // "<ck_2>17</ck_2><sk_2>40</sk_2>" gives one entry with index 2, CodeKey 17,
                // SubcodeKey 40 and empty texts. A non-numeric key makes Convert.ToInt32 throw.
                if (code != null)
                {
                    var groupingScheduleKey = 0;
                    if (groupingSchedules != null)
                    {
                        // The first schedule with the same index wins; without a match, or without
                        // schedules, the key stays 0.
                        var item = groupingSchedules.FirstOrDefault(x => x.AccountGroupingIndex == gcIndex);
                        if (item != null)
                        {
                            groupingScheduleKey = item.GroupingScheduleKey;
                        }
                    }

                    GrpCodeSubcodes.Add(new GroupingCodeSubcode
                    {
                        GroupingScheduleDbKey = groupingScheduleKey,
                        DbColumnarIndex = gcIndex,
                        CodeKey = code == null ? 0 : Convert.ToInt32(code.Value),
                        CodeText = codeName == null ? string.Empty : codeName.Value,
                        SubcodeKey = subCode == null ? 0 : Convert.ToInt32(subCode.Value),
                        SubcodeText = subCodeName == null ? string.Empty : subCodeName.Value
                    });
                }
            }
        }

        /// <summary>
        /// Inverse of ParseGroupCodeSubcodeValues; it skips the -1 placeholder and writes only
        /// non-zero keys. Text elements are written only when their key is non-zero and the text is
        /// non-empty. For example, index 4 with CodeKey 9, empty CodeText and SubcodeKey 0 gives
        /// "&lt;ck_4&gt;9&lt;/ck_4&gt;". Because parsing keeps only indexes with a ck_n element, an
        /// entry with CodeKey 0 does not come back on reparse.
        /// </summary>
        public string CreateGroupingCodeSubcodeXml()
        {
            var doc = new XElement("root");

            foreach (var item in GrpCodeSubcodes)
            {
                if (item.DbColumnarIndex != -1)
                {
                    var suffix = @"_" + item.DbColumnarIndex;

                    if (item.CodeKey != 0)
                    {
                        doc.Add(new XElement(@"ck" + suffix) {Value = item.CodeKey.ToString()});
                    }
                    if (item.CodeKey != 0 && !string.IsNullOrEmpty(item.CodeText))
                    {
                        doc.Add(new XElement(@"cv" + suffix) {Value = item.CodeText});
                    }
                    if (item.SubcodeKey != 0)
                    {
                        doc.Add(new XElement(@"sk" + suffix) {Value = item.SubcodeKey.ToString()});
                    }
                    if (item.SubcodeKey != 0 && !string.IsNullOrEmpty(item.SubcodeText))
                    {
                        doc.Add(new XElement(@"sv" + suffix) {Value = item.SubcodeText});
                    }
                }
            }

            return XmlHelper.ReadInnerXml(doc);
        }

        /// <summary>
        /// The value is trimmed before the check, so a whitespace-only number is rejected with the
        /// blank message. account must not be null. On success reason is empty.
        /// </summary>
        public static bool AccountNumberValid(string account, out string reason)
        {
            if (string.IsNullOrEmpty(account.Trim()))
            {
                reason = Strings.Account_AccountNumber_BlankErrorMessage;
                return false;
            }

            reason = string.Empty;
            return true;
        }

        /// <summary>
        /// Works on the passed account, not on this instance. It gives that account an empty
        /// grouping list and one balance in column 1 for the given period, with Amount left at 0.
        /// </summary>
        public void SetDefaults(Account account, int tbPeriodKey)
        {
            account.GrpCodeSubcodes = new ObservableCollection<GroupingCodeSubcode>();
            account.Balances = new ObservableCollection<AccountBalance>
            {
                new AccountBalance {DbColIndex = 1, TbPerKey = tbPeriodKey}
            };
        }

        /// <summary>
        /// Creates Balances if needed before the early return, so after this call Balances is never
        /// null, even when there is no XML.
        /// </summary>
        private void ParseBalanceValues(int tbPeriodKey)
        {
            if (Balances == null)
            {
                Balances = new ObservableCollection<AccountBalance>();
            }

            // only continue if there are actual balances xml for this account... some accounts may not have into all periods
            if (BalancesXml == null || BalancesXml.Count == 0)
            {
                return;
            }

            // Each pair for the period is parsed separately. An element such as
            // <a_03>125.50</a_03> adds Amount 125.50 for this period, with DbColIndex taken from
            // TbDbColumnName.GetColMappingIndex applied to the element name. Convert.ToDecimal
            // uses the current culture and throws on text it cannot read.
            foreach (var periodBalanceRow in BalancesXml.Where(k => k.TbPeriodKey == tbPeriodKey).ToList())
            {
                // procure xml document for period
                var doc = XDocument.Parse("<root>" + periodBalanceRow.BalancesXml + "</root>");

                // parse all amounts into balance list
                foreach (var element in doc.Root.Elements())
                {
                    Balances.Add(new AccountBalance
                    {
                        Amount = Convert.ToDecimal(element.Value),
                        DbColIndex = TbDbColumnName.GetColMappingIndex(element.Name.ToString()),
                        TbPerKey = tbPeriodKey
                    });
                }
            }
        }

        /// <summary>
        /// Registers no rules of its own.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException when the source is not an Account. Scalars go
        /// through the setters, so the validated properties raise notifications when they change.
        /// The three collections are rebuilt item by item, so edits to the copy's lists do not
        /// reach the source. A null collection on the source leaves this instance's own collection
        /// as it was.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var acct = (Account) sourceObject;
            AccountDbKey = acct.AccountDbKey;
            AccountNumber = acct.AccountNumber;
            Description = acct.Description;
            PropertyCode = acct.PropertyCode;
            Tickmark = acct.Tickmark;
            TaxCode = acct.TaxCode;
            TaxSubCode = acct.TaxSubCode;
            M3Code = acct.M3Code;
            M3Subcode = acct.M3Subcode;
            AccountType = acct.AccountType;
            TbPerKey = acct.TbPerKey;
            GrpCodesXml = acct.GrpCodesXml;
            TickmarkUserId = acct.TickmarkUserId;
            TickmarkUserName = acct.TickmarkUserName;
            TaxCodeKey = acct.TaxCodeKey;
            TaxSubcodeKey = acct.TaxSubcodeKey;
            M3CodeKey = acct.M3CodeKey;
            M3SubcodeKey = acct.M3SubcodeKey;
            WPRef = acct.WPRef;
            WpKey = acct.WpKey;
            WpFileSystemDocumentId = acct.WpFileSystemDocumentId;
            BalancesChanged = acct.BalancesChanged;
            PriorBalanceChanged = acct.PriorBalanceChanged;
            GroupingCodesSubcodesChanged = acct.GroupingCodesSubcodesChanged;
            RepostAfterUpdate = acct.RepostAfterUpdate;
            Accountguid = acct.Accountguid;
            AccountDivisionKey = acct.AccountDivisionKey;
            AccountNumberChanged = acct.AccountNumberChanged;
            FundGroupCategoryKey = acct.FundGroupCategoryKey;
            FundGroupTypeKey = acct.FundGroupTypeKey;
            FundGroupCodeKey = acct.FundGroupCodeKey;
            FundGroupSubcodeKey = acct.FundGroupSubcodeKey;
            FundCategoryDescription = acct.FundCategoryDescription;
            FundTypeDescription = acct.FundTypeDescription;
            FundCodeDescription = acct.FundCodeDescription;
            FundSubCodeDescription = acct.FundSubCodeDescription;
            FundCode = acct.FundCode;
            FundSubCode = acct.FundSubCode;
            IgnoreGroupMapping = acct.IgnoreGroupMapping;

            if (acct.BalancesXml != null)
            {
                BalancesXml = new Collection<AccountPeriodBalanceXmlPair>();
                foreach (var bpair in acct.BalancesXml)
                {
                    BalancesXml.Add(new AccountPeriodBalanceXmlPair
                    {
                        TbPeriodKey = bpair.TbPeriodKey,
                        BalancesXml = bpair.BalancesXml
                    });
                }
            }

            if (acct.Balances != null)
            {
                Balances = new ObservableCollection<AccountBalance>();
                foreach (var bal in acct.Balances)
                {
                    Balances.Add(new AccountBalance
                    {
                        TbPerKey = bal.TbPerKey,
                        DbColIndex = bal.DbColIndex,
                        Amount = bal.Amount
                    });
                }
            }

            if (acct.GrpCodeSubcodes != null)
            {
                GrpCodeSubcodes = new ObservableCollection<GroupingCodeSubcode>();

                foreach (var combo in acct.GrpCodeSubcodes)
                {
                    var code = new GroupingCodeSubcode();
                    // GroupingCodeSubcode.Copy fills the new item, so each combination here is a
                    // separate instance.
                    code.Copy(combo);
                    GrpCodeSubcodes.Add(code);
                }
            }
        }
    }
}
