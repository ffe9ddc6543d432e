/*
 * Holds a fund code paired with a subcode as one flat row: each side carries a key, text,
 * description and display index, and the row also has an IsSelected flag. Copy produces a separate
 * duplicate of the row.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
    public class FundCodeSubcodeCombination
    {
        public int CodeKey { get; set; }
        public string CodeText { get; set; }
        public string CodeDescription { get; set; }
        public int SubcodeKey { get; set; }
        public string SubcodeText { get; set; }
        public string SubcodeDescription { get; set; }
        public bool IsSelected{ get;set; }
        public int DisplayIndex { get; set; }
        public int SubcodeDisplayIndex { get; set; }

        /// <summary>
        /// Builds a new object from all nine property values. Each value is either a value type or
        /// an immutable string, so later changes to the copy never reach the original.
        /// </summary>
        public FundCodeSubcodeCombination Copy()
        {
            return new FundCodeSubcodeCombination
                {
                    CodeKey = CodeKey,
                    CodeText = CodeText,
                    CodeDescription = CodeDescription,
                    SubcodeKey = SubcodeKey,
                    SubcodeText = SubcodeText,
                    SubcodeDescription = SubcodeDescription,
                    IsSelected = IsSelected,
                    DisplayIndex = DisplayIndex,
                    SubcodeDisplayIndex = SubcodeDisplayIndex
                };
        }
    }
}
