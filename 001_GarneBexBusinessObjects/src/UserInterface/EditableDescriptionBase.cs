/*
 * Abstract base for description-only entries with a display position; KnownType registers the
 * three listed fund group types for data contract serialization.
 */
using GarneBex.BusinessObjects.TrialBalance;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.UserInterface {

    [KnownType(typeof(FundGroupGrouping))]
    [KnownType(typeof(FundGroupCategory))]
    [KnownType(typeof(FundGroupType))]
    public abstract class EditableDescriptionBase : BusinessObjectBase {

        public abstract string Description { get; set; }
        public abstract int DisplayIndex { get; set; }
    }
}
