/*
 * Request to copy tax subcodes for an entity type and vendor from one tax year to another.
 */
using System;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TaxSubcodesCopyRequest
    {
        public int EntityType { get; set; }
        public int VendorId { get; set; }
        public DateTime? SourceYear { get; set; }
        public DateTime? DestinationYear { get; set; }

        public bool DuplicateType { get; set; }
    }
}
