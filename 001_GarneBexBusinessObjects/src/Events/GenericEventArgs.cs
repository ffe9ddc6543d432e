/*
 * Carries a typed payload and an optional GarneBexError through .NET events, so one event-args
 * class serves any data type.
 */
using System;

using GarneBex.BusinessObjects;
using GarneBex.BusinessObjects.Environment;

namespace GarneBex.BusinessObjects.Events
    {
    public class GenericEventArgs<TData> : EventArgs
        {
        public TData Data { get; set; }
        public GarneBexError Error { get; set; }
        /// <summary>
        /// Leaves Error unset and Data at its type's default, such as null or zero.
        /// </summary>
        public GenericEventArgs()
            {
            Data = default(TData);
            }

        public GenericEventArgs(TData data)
            {
            Data = data;
            }
        /// <summary>
        /// Chains to the data constructor, then records the error.
        /// </summary>
        public GenericEventArgs(TData data, GarneBexError error)
            : this(data)
            {
            Error = error;
            }
        }
    }
