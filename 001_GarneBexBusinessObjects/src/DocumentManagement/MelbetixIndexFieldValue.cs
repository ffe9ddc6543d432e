using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.DocumentManagement
{
    /// <summary>
    /// The MelbetixIndexFieldValue class defines characteristic details for a given GoFileRoom
    /// document's data (aka index field values).
    /// </summary>
    public class MelbetixIndexFieldValue
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the index field identifier of the value.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the index field corresponding
        /// to the field identifier of the value.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the data type (as related to the index field).
        /// </summary>
        public MelbetixIndexFieldDataType DataType { get; set; }

        /// <summary>
        /// Gets or sets the value of the index field.
        /// </summary>
        public string Value { get; set; }

        #endregion
    }
}
