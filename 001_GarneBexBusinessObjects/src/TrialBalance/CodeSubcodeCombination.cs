/*
 * Holds one grouping code and subcode pair, with their texts, descriptions, selection flag and
 * display orders. Copy returns a new instance with every property copied. All of them are ints,
 * bools or immutable strings, so the copy shares no mutable state with the original.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
    public class CodeSubcodeCombination
    {
        public int CodeKey { get; set; }
        public string CodeText { get; set; }
        public string CodeDescription { get; set; }
        public int SubcodeKey { get; set; }
        public string SubcodeText { get; set; }
        public string SubcodeDescription { get; set; }
        public bool IsSelected { get; set; }
        public int DisplayIndex { get; set; }
        public int SubcodeDisplayIndex { get; set; }

        public CodeSubcodeCombination Copy()
        {
            return new CodeSubcodeCombination
            { CodeKey = CodeKey, CodeText = CodeText, CodeDescription = CodeDescription, SubcodeKey = SubcodeKey, SubcodeText = SubcodeText, SubcodeDescription = SubcodeDescription, IsSelected = IsSelected, DisplayIndex = DisplayIndex, SubcodeDisplayIndex = SubcodeDisplayIndex };
        }
    }
}
