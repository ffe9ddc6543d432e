/*
 * Describes one balance type of a trial balance, including its display and map indexes and flags.
 * A balance counts as consolidated only when its Description equals "Subsidiaries" exactly; the
 * comparison is ordinal and case-sensitive, so "subsidiaries" or a trailing space fails. The
 * static helper applies the same test to a bare string. The constructor sets
 * AccountBalanceMapIndex to 0, its default anyway.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
    public class BalanceDefinition 
    {
        private const string
            _subsidiariesDescription = "Subsidiaries";
        public int BalanceDefinitionKey { get; set; }
        public string Description { get; set; }
        public bool Editable { get; set; }
        public bool ConsolidatedType { get; set; }
        public bool JEBalanceType { get; set; }
        public int JEBalanceTypeKey { get; set; }
        public int AccountBalanceDisplayIndex { get; set; }
        public bool ShowInTbViewSetup { get; set; }
        public int AccountBalanceMapIndex { get; set; }
        public int TrialBalanceKey { get; set; }

        public BalanceDefinition()
        {
            AccountBalanceMapIndex = 0;
        }

        public bool IsConsolidatedBalance()
        {
            return Description == _subsidiariesDescription;
        }

        public static bool IsConsolidatedBalanceDescription(string description)
        {
            return description == _subsidiariesDescription;
        }
    }
}
