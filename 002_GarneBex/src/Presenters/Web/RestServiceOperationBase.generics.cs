/*
 * Adds typed results and event delivery on top of the shared REST request and response steps.
 * HandleJsonContent receives the raw body, any transport error and the error-header flag. It turns
 * them into a typed value and an error through ReadJsonContent, then passes both through
 * OnResponseReturned and RaiseResponseEvents. Those deliver them first to the constructor's
 * handler and then to the ResponseReturned event. Each subclass decides, through
 * HandleGarneBexError, whether a service or parse error throws or is only reported.
 */
using System;
using NameValueCollection = System.Collections.Specialized.NameValueCollection;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Text;


namespace GarneBex.Presenters.Web
{
    public abstract class RestServiceOperationBase<TResponseType> : RestServiceOperationBase
    {
        /// <summary>
        /// An instance event, so unlike the static Error event it receives only this operation's
        /// results.
        /// </summary>
        public event EventHandler<GenericEventArgs<TResponseType>> ResponseReturned;

        /// <summary>
        /// Null unless passed to the second constructor. When it is set, it runs before the
        /// ResponseReturned subscribers.
        /// </summary>
        private readonly EventHandler<GenericEventArgs<TResponseType>> _eventHandler;

        protected RestServiceOperationBase(string authorizationGuid)
            : base(authorizationGuid)
        {
            _eventHandler = null;
        }


        protected RestServiceOperationBase(string authorizationGuid, EventHandler<GenericEventArgs<TResponseType>> eventHandler)
            : base(authorizationGuid)
        {
            _eventHandler = eventHandler;
        }





        protected abstract void HandleGarneBexError(GarneBexError error);

        protected override void HandleJsonContent(string streamContent, GarneBexError error, bool errorHeaderWasSet)
        {
            // This may throw through HandleGarneBexError, and then no response event is raised.
            var data = this.ReadJsonContent(streamContent, ref error, errorHeaderWasSet);

            OnResponseReturned(data, error);
        }

        /// <summary>
        /// A virtual hook that lets a subclass intercept the result before any event fires; by
        /// default it just raises the events.
        /// </summary>
        protected virtual void OnResponseReturned(TResponseType data, GarneBexError error)
        {
            RaiseResponseEvents(data, error);
        }

        protected virtual void RaiseResponseEvents(TResponseType data, GarneBexError error)
        {
            if (_eventHandler != null)
            {
                _eventHandler(this, new GenericEventArgs<TResponseType>(data, error));
            }
            RaiseResponseReturnedEvent(data, error);
        }

        #region Additional Methods

        /// <summary>
        /// Protected so that overrides of RaiseResponseEvents, such as the string subclass's, can
        /// still reach ResponseReturned subscribers without invoking the constructor's handler.
        /// </summary>
        protected void RaiseResponseReturnedEvent(TResponseType data, GarneBexError error)
        {
            var handler = this.ResponseReturned;

            if (handler != null)
            {
                handler(this, new GenericEventArgs<TResponseType>(data, error));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// With a transport error the content is ignored, default data is returned with that error,
        /// and HandleGarneBexError is not called.
        /// </summary>
        private TResponseType ReadJsonContent(string content, ref GarneBexError error, bool errorHeaderWasSet)
        {
            TResponseType data = default(TResponseType);

            // If there is no error and the body is empty or whitespace, the result is default data
            // with error still null.
            if (error == null)
            {
                if (!String.IsNullOrWhiteSpace(content))
                {
                    // When the error header is set, the body is read as a GarneBexError instead of
                    // TResponseType; a body holding an error object yields that error together
                    // with default data.
                    if (errorHeaderWasSet)
                    {
                        var jsonSerializer = new GenericJsonSerializer<GarneBexError>();

                        try
                        {
                            error = jsonSerializer.Deserialize(content);
                        }
                        catch (Exception exception)
                        {
                            error = new GarneBexError(GarneBexErrorType.General, exception);
                        }
                    }
                    else
                    {
                        var jsonSerializer = new GenericJsonSerializer<TResponseType>();

                        try
                        {
                            data = jsonSerializer.Deserialize(content);
                        }
                        catch (Exception exception)
                        {
                            error = new GarneBexError(GarneBexErrorType.General, exception);
                        }
                    }

                    // Reached both for an error payload and for a failed parse. Data is reset so
                    // that no partial result is returned alongside an error, and
                    // HandleGarneBexError may throw at this point.
                    if (error != null)
                    {
                        data = default(TResponseType);

                        this.HandleGarneBexError(error);
                    }
                }
            }

            return data;
        }


        #endregion
    }
}
