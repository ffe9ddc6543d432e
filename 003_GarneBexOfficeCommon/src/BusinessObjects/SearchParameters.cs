/*
 * Pairs a search text with the SearchFieldType that chooses which field it targets.
 */
using GarneBex.OfficeCommon.BusinessObjects.Enumerations;

namespace GarneBex.OfficeCommon.BusinessObjects
{
    public class SearchParameters
    {
        public SearchFieldType FieldType { get; set; }
        public string SearchText { get; set; }

    }
}
