/*
 * Abstract base for grid rows that pair a code with a subcode, each with its own text and integer
 * key; KnownType lets data contract serialization accept the two listed subclasses where this base
 * is declared.
 */
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.UserInterface {

    [KnownType(typeof(TaxCodeMapping))]
    [KnownType(typeof(GroupingCodeSubcode))]
    public abstract class CodeSubcodeGridBase : BusinessObjectBase {

        public abstract string Code { get; set; }

        public abstract string CodeDescription { get; set; }

        public abstract int CodeKey { get; set; }

        public abstract string Subcode { get; set; }

        public abstract string SubcodeDescription { get; set; }

        public abstract int SubcodeKey { get; set; }
    }
}
