/*
 * Names a grid column by a serialized Id plus a display name meant only for the screen.
 */
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.UserInterface {

    public class ColumnIdentifier {

        public string Id { get; set; }

        /// <summary>
        /// Left out of data contract serialization, so after a round trip only Id survives and
        /// DisplayName must be set again.
        /// </summary>
        [IgnoreDataMember]
        public string DisplayName { get; set; }

        public ColumnIdentifier() { }

        public ColumnIdentifier(string id, string displayName) {
            Id = id;
            DisplayName = displayName;
        }
    }
}
