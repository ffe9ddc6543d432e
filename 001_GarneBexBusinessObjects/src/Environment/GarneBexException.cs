using System;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Environment
{
    /// <summary>
    /// Used to communicate errors inside of GarneBex.
    /// </summary>
    public class GarneBexException : Exception
    {
        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <value>
        /// The error.
        /// </value>
        public GarneBexError Error { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="GarneBexException" /> class.
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        public GarneBexException(GarneBexErrorType errorType)
        {
            // The base Exception gets no message, so Message is the framework default and the
            // error text lives only in Error.ClientMessage.
            Error = new GarneBexError(errorType);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="GarneBexException" /> class.
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        /// <param name="debugInformation">The debug information.</param>
        public GarneBexException(GarneBexErrorType errorType, string debugInformation)
            : this(errorType)
        {
            // Applied after the type-based constructor, so the client message is already the
            // type's default.
            Error.DebugInformation = debugInformation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarneBexException"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        public GarneBexException(GarneBexError error)
        {
            // The error is stored as given. A null here leaves Error null.
            Error = error;
        }
    }
}
