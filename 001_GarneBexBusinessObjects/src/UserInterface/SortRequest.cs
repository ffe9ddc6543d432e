/*
 * Names a column of the generic identifier type and a sort direction; GenericSortRequest fixes the
 * column type to string.
 */
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.UserInterface {

    public class SortRequest<TColumnIdentifierType> {

        public TColumnIdentifierType Column { get; set; }
        public SortOrderType Order { get; set; }

        public SortRequest() { }

        public SortRequest(TColumnIdentifierType column, SortOrderType order) {
            Column = column;
            Order = order;
        }
    }

    public class GenericSortRequest : SortRequest<string> {
        public GenericSortRequest() : base() { }
    }
}
