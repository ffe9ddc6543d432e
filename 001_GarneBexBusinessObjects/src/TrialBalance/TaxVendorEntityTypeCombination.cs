/*
 * Groups a tax code vendor and its name with a list of tax code groupings.
 */
using System.Collections.Generic;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TaxVendorEntityTypeCombination
    {
        public TaxCodeVendor TaxVendor { get; set; }
        public string TaxVendorName { get; set; }
        public List<TaxCodeGrouping> TaxGroupings { get; set; }
    }
}
