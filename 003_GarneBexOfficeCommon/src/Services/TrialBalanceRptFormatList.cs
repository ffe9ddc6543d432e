/*
 * Builds the fixed list of the two trial balance report sort orders, each paired with its display
 * text, for a picker to bind to.
 */
using System.Collections.ObjectModel;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.OfficeCommon.Services
{
    /// <summary>
    /// Pairs every trial balance report sort order with its description text, like
    /// GrpSchedRptFormatList.
    /// </summary>
    public class TrialBalanceRptFormatList
    {
        public Collection<TrialBalanceRptFormatPair> Pairs { get; set; }

        public TrialBalanceRptFormatList()
        {
            // Account number comes first, then account type, and every instance builds its own
            // pairs.
            Pairs = new Collection<TrialBalanceRptFormatPair>
            {
                new TrialBalanceRptFormatPair { Description = "Account Number", Format = TrialBalanceRptFormat.TrialBalanceRptAccountNumber },
                new TrialBalanceRptFormatPair { Description = "Account Type", Format = TrialBalanceRptFormat.TrialBalanceRptAccountType }
            };
        }
    }

    /// <summary>
    /// One entry of the list: Format is the value kept and Description is the text shown for it.
    /// </summary>
    public class TrialBalanceRptFormatPair
    {
        public TrialBalanceRptFormat Format { get; set; }
        public string Description { get; set; }
    }
}
