/*
 * TaxCode extended with Lacerte-specific codes, a detail flag, an input sheet number and a factor.
 * Its Copy adds these six values on top of the base TaxCode copy.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
    public class LacerteTaxCode: TaxCode
    {
        public string LacerteCode { get; set; }
        public string LacertePCode { get; set; }
        public string LacerteDCode { get; set; }
        public bool LacerteIsdetailEnabled { get; set; }
        public int LacerteInputSheet { get; set; }
        public int LacerteFactor { get; set; }

        /// <summary>
        /// Copies the base TaxCode fields, then the Lacerte fields when the source is a LacerteTaxCode.
        /// </summary>
        public  override void Copy(BusinessObjects.UserInterface.BusinessObjectBase sourceObject)
        {
            // Runs first even for a plain TaxCode source; in that case the six Lacerte values keep
            // whatever they held before.
            base.Copy(sourceObject);
            var source = sourceObject as LacerteTaxCode;
            if (source == null) return;
            LacerteCode = source.LacerteCode;
            LacertePCode = source.LacertePCode;
            LacerteDCode = source.LacerteDCode;
            LacerteIsdetailEnabled = source.LacerteIsdetailEnabled;
            LacerteInputSheet = source.LacerteInputSheet;
            LacerteFactor = source.LacerteFactor;
        }
    }
}
