/*
 * Tax code query filters: grouping key, entity type, vendor, two M3 flags, and nullable tax year,
 * binder and trial balance keys.
 */
using System;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TaxCodeQueryParams
    {
        public int TaxCodeGroupingKey { get; set; }
        public int EntityType { get; set; }
        public int VendorId { get; set; }

        public bool GetM3Types { get; set; }
        public bool IncludeM3ColBC { get; set; }
        public DateTime? TaxYear { get; set; }
        public int? BinderKey { get; set; }
        public int? TrialBalanceKey { get; set; }
    }
}
