/*
 * Abstract base for editable code entries carrying code text, description, an editable flag and a
 * display position; the KnownType attributes let data contract serialization handle the six listed
 * code and subcode types through this base.
 */
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.UserInterface {

    [KnownType(typeof(GroupingCode))]
    [KnownType(typeof(GroupingSubcode))]
    [KnownType(typeof(TaxCode))]
    [KnownType(typeof(TaxSubcode))]
    [KnownType(typeof(FundGroupCode))]
    [KnownType(typeof(FundGroupSubcode))]
    public abstract class EditableCodeBase : BusinessObjectBase {

        public abstract string Code { get; set; }

        public abstract string Description { get; set; }

        public abstract bool Editable { get; set; }

        public abstract int DisplayIndex { get; set; }
    }
}
