using System.Collections.ObjectModel;

namespace GarneBex.BusinessObjects.TrialBalance
{
    /// <summary>
    /// A grouping of Lacerte tax codes, held in a list that hides the base Codes list.
    /// </summary>
    public class LacerteTaxCodeGrouping: TaxCodeGrouping
    {
        public ObservableCollection<LacerteTaxCode> Codes { get; set; }

        /// <summary>
        /// Copies the base grouping fields, then this class's Codes list when the source is a
        /// LacerteTaxCodeGrouping; a null source Codes list gives an empty list.
        /// </summary>
        public override void Copy(BusinessObjects.UserInterface.BusinessObjectBase sourceObject)
        {
            base.Copy(sourceObject);
            var source = sourceObject as LacerteTaxCodeGrouping;
            if (source == null) return;
            Codes = new ObservableCollection<LacerteTaxCode>();
            foreach (var code in source.Codes ?? new ObservableCollection<LacerteTaxCode>())
            {
                var codeCopy = new LacerteTaxCode();
                codeCopy.Copy(code);
                Codes.Add(codeCopy);
            }
        }
    }
}
