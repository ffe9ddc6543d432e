/*
 * Plain data holders for combo box entries: a description and detail pair, plus a variant that
 * also carries two fund name fields.
 */
namespace GarneBex.OfficeCommon.BusinessObjects
{
    public class ComboBoxItemSource
    {
        public string Description { get; set; }
        public string Detail { get; set; }
    }

    public class FundComboBoxItemSource
    {
        public string Description { get; set; }

        public string Detail { get; set; }

        public string FundName { get; set; }

        public string FundDispName { get; set; }
    }
}
