/*
 * Tax code grouping for a software vendor, entity type and tax year that holds its TaxCode list.
 * Unlike the tax codes, it derives directly from BusinessObjectBase, its properties are plain
 * auto-properties with no change notification, and it adds no business rules. Copy rebuilds it
 * from another grouping with fresh code copies.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GarneBex.BusinessObjects.JournalEntries;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    /// <summary>
    /// Lets DataContractSerializer accept a LacerteTaxCodeGrouping wherever a TaxCodeGrouping is
    /// declared.
    /// </summary>
    [KnownType(typeof(LacerteTaxCodeGrouping))]
    public class TaxCodeGrouping : BusinessObjectBase
    {
        public int TaxCodeGroupingKey { get; set; }

        public string Description { get; set; }

        public int TaxSoftwareVendorKey { get; set; }

        public int EntityType { get; set; }

        public bool Editable { get; set; }
        public DateTime TaxYear { get; set; }
        public bool M3Grouping { get; set; }
        public int DisplayIndex { get; set; }

        public ObservableCollection<TaxCode> Codes { get; set; }

        public TaxCodeGrouping()
        {
            Codes = new ObservableCollection<TaxCode>();
        }

        protected override void DefineBusinessRules()
        {
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            var source = sourceObject as TaxCodeGrouping;
            if (source == null) return;

            TaxCodeGroupingKey = source.TaxCodeGroupingKey;
            Description = source.Description;
            TaxSoftwareVendorKey = source.TaxSoftwareVendorKey;
            EntityType = source.EntityType;
            Editable = source.Editable;
            TaxYear = source.TaxYear;
            M3Grouping = source.M3Grouping;
            DisplayIndex = source.DisplayIndex;

            // Each entry is copied into a new plain TaxCode, so a LacerteTaxCode in the list comes
            // back without its Lacerte fields.
            Codes = new ObservableCollection<TaxCode>();
            foreach (var code in source.Codes)
            {
                var codeCopy = new TaxCode();
                codeCopy.Copy(code);
                Codes.Add(codeCopy);
            }
        }
    }
}
