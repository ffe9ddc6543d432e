using System.Linq;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.OfficeCommon.Services
{
    /// <summary>
    /// Schedule M-3 (book-to-tax reconciliation) codes exist for the corporate and partnership
    /// returns that file that schedule, whichever tax software the binder uses.
    /// </summary>
    public static class TaxCodeM3ClassificationService
    {
        private static readonly TaxCodeEntityType[] M3EntityTypes =
        {
            TaxCodeEntityType.Entity1120, TaxCodeEntityType.Entity1065, TaxCodeEntityType.Entity1120S,
            TaxCodeEntityType.Entity1120F, TaxCodeEntityType.Entity1120C
        };

        public static bool VendorAndEntityHasM3Codes(TaxCodeVendor vendor, TaxCodeEntityType entityType)
        {
            return vendor != TaxCodeVendor.None && M3EntityTypes.Contains(entityType);
        }
    }
}
