/*
 * Carries a GarneBexError as event data; the parameterless constructor leaves Error null until it
 * is set, the other stores the given error, and the public setter can replace it later.
 */
using System;
using GarneBex.BusinessObjects.Environment;

namespace GarneBex.BusinessObjects.Events
{
    /// <summary>
    /// Event data that carries a GarneBexError to handlers.
    /// </summary>
    public class GarneBexErrorArgs
        : EventArgs
    {
        #region Public Properties

        #region Error

        public GarneBexError Error { get; set; }

        #endregion

        #endregion

        #region Constructor

        public GarneBexErrorArgs()
        {
        }

        public GarneBexErrorArgs(GarneBexError error)
        {
            Error = error;
        }

        #endregion
    }
}
