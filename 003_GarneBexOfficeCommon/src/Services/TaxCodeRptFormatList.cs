/*
 * Builds the fixed list of tax code report formats, each paired with its display text, for a
 * picker to bind to.
 */
using System.Collections.ObjectModel;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.OfficeCommon.Services
{
    /// <summary>
    /// Pairs every tax code report format with its description text, like GrpSchedRptFormatList.
    /// </summary>
    public class TaxCodeRptFormatList
    {
        public Collection<TaxCodeRptFormatPair> Pairs { get; set; }

        public TaxCodeRptFormatList()
        {
            // Four pairs in display order: code summary and code with account detail, then the
            // same two for subcodes. Each new list gets its own pair objects.
            Pairs = new Collection<TaxCodeRptFormatPair>
            {
                new TaxCodeRptFormatPair { Description = "Code Summary", Format = TaxCodeRptFormat.TaxCodeSummary },
                new TaxCodeRptFormatPair { Description = "Code with Account Detail", Format = TaxCodeRptFormat.TaxCodeAcctDetail },
                new TaxCodeRptFormatPair { Description = "Subcode Summary", Format = TaxCodeRptFormat.TaxSubcodeSummary },
                new TaxCodeRptFormatPair { Description = "Subcode with Account Detail", Format = TaxCodeRptFormat.TaxSubcodeAcctDetail }
            };
        }
    }

    /// <summary>
    /// One entry of the list: Format is the value kept and Description is the text shown for it.
    /// </summary>
    public class TaxCodeRptFormatPair
    {
        public TaxCodeRptFormat Format { get; set; }
        public string Description { get; set; }
    }
}
