/*
 * Abstract base for a named fund set with a display position, a read-only tag id and a fund
 * selection plus its filter type; KnownType registers FundGroupSet for serialization.
 */
using GarneBex.BusinessObjects.TrialBalance;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.UserInterface {

    [KnownType(typeof(FundGroupSet))]
    public abstract class EditableFundSetBase : BusinessObjectBase {
        public abstract string Name { get; set; }
        public abstract int DisplayIndex { get; set; }
        public abstract int TagId { get; }
        public abstract FundSetFilterType FundSelectedType { get; set; }
        public abstract string FundSelected { get; set; }
    }
}
