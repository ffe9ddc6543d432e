/*
 * Carries one filter condition, a column of the generic identifier type, the text value and a
 * comparison mode, and raises a property-changed event only when a setter actually changes a
 * value.
 */
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.UserInterface {

    public class FilterRequest<TColumnIdentifierType> : NotifiableObject {
        private TColumnIdentifierType _column;
        private string _value;
        private FilterFieldComparisonIndex _filterFieldComparison;

        public TColumnIdentifierType Column {
            get { return _column; }
            set {
                // Handles a null current column separately so Equals is never called on null; for
                // value types such as enums the null test is always false and Equals decides.
                if (_column == null && value != null
                    || _column != null && !_column.Equals(value)) {
                    _column = value;
                    RaisePropertyChangedEvent("Column");
                }
            }
        }

        public string Value {
            get { return _value; }
            set {
                if (_value != value) {
                    _value = value;
                    RaisePropertyChangedEvent("Value");
                }
            }
        }

        public FilterFieldComparisonIndex FilterFieldComparison {
            get { return _filterFieldComparison; }
            set {
                if (_filterFieldComparison != value) {
                    _filterFieldComparison = value;
                    RaisePropertyChangedEvent("FilterFieldComparison");
                }
            }
        }

        /// <summary>
        /// Parameterless constructor leaves the column default, the value null and the comparison
        /// at the enum's default.
        /// </summary>
        public FilterRequest() { }

        /// <summary>
        /// Assigns through the property setters, so change events can fire during construction; the
        /// comparison defaults to None.
        /// </summary>
        public FilterRequest(TColumnIdentifierType column, string value, FilterFieldComparisonIndex baseComparisonValue = FilterFieldComparisonIndex.None) {
            Column = column;
            Value = value;
            FilterFieldComparison = baseComparisonValue;
        }
    }

    /// <summary>
    /// These subclasses fix the column type to string, ClientColumnType or WorkpaperGridColumn,
    /// giving concrete non-generic names for each filter kind.
    /// </summary>
    public class GenericFilterRequest : FilterRequest<string> {
        public GenericFilterRequest() : base() { }
    }

    public class ClientFilterRequest : FilterRequest<ClientColumnType> {
        public ClientFilterRequest() : base() { }
    }

    public class WorkpaperFilterRequest : FilterRequest<WorkpaperGridColumn> {
        public WorkpaperFilterRequest() : base() { }
    }
}
