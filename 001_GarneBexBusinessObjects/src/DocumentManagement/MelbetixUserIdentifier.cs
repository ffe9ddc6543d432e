using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.DocumentManagement
{
    /// <summary>
    /// The MelbetixUserIdentifier class defines identifying information for a user.
    /// </summary>
    public class MelbetixUserIdentifier
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the identifier of the user.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the login name of the user.
        /// </summary>
        public string LoginName { get; set; }

        #endregion
    }
}
