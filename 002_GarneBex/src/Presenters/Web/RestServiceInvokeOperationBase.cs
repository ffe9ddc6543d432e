/*
 * Provides fire-and-forget POST, PUT and DELETE calls that write a request object as JSON and
 * report the reply through events. Each public method builds the request, packs it with the body
 * into a tuple and starts BeginGetRequestStream. On that callback, CreateRequest writes the
 * serialised body and starts BeginGetResponse. The response callback, ReadAsyncResponse in the
 * base class, reads the reply and hands it to HandleJsonContent. The second class fixes the
 * response type to string and adds a handler that is told only whether the call succeeded.
 */
using System;
using System.IO;
using System.Net;

using NameValueCollection = System.Collections.Specialized.NameValueCollection;

using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Text;

using GarneBex.BusinessObjects.Enumerations;


namespace GarneBex.Presenters.Web
{
    public abstract class RestServiceInvokeOperationBase<TRequestType, TResponseType> : RestServiceOperationBase<TResponseType>
    {
        protected RestServiceInvokeOperationBase(string authorizationGuid)
            : base(authorizationGuid)
        {

        }

        protected RestServiceInvokeOperationBase(string authorizationGuid,
            EventHandler<GenericEventArgs<TResponseType>> eventHandler)
            : base(authorizationGuid, eventHandler)
        {

        }

        #region Public Methods

        /// <summary>
        /// Returns as soon as the request stream is asked for, and the outcome arrives later on a
        /// callback thread. Callers must subscribe to ResponseReturned, or pass a handler, before
        /// calling.
        /// </summary>
        public void Post(string relativeUrl, TRequestType requestData)
        {
            var request = this.BuildRequest(relativeUrl, RestServiceOperationType.Post);
            // The tuple is the async state; it carries both the request and the body into
            // CreateRequest, which cannot reach them any other way.
            var paramsObject = new Tuple<HttpWebRequest, TRequestType>(request, requestData);

            request.BeginGetRequestStream(this.CreateRequest, paramsObject);
        }

        public void Put(string relativeUrl, TRequestType requestData)
        {
            var request = this.BuildRequest(relativeUrl, RestServiceOperationType.Put);
            var paramsObject = new Tuple<HttpWebRequest, TRequestType>(request, requestData);

            request.BeginGetRequestStream(this.CreateRequest, paramsObject);
        }

        public void Delete(string relativeUrl, TRequestType requestData)
        {
            var request = this.BuildRequest(relativeUrl, RestServiceOperationType.Delete);
            var paramsObject = new Tuple<HttpWebRequest, TRequestType>(request, requestData);

            request.BeginGetRequestStream(this.CreateRequest, paramsObject);
        }

        #endregion

        #region Private Methods

        private void CreateRequest(IAsyncResult asyncResult)
        {
            var paramsObject = (Tuple<HttpWebRequest, TRequestType>)asyncResult.AsyncState;
            var request = paramsObject.Item1;
            var requestData = paramsObject.Item2;

            try
            {
                // Disposing the writer and the stream closes the request body, which
                // HttpWebRequest needs before BeginGetResponse can send the request.
                using (var stream = request.EndGetRequestStream(asyncResult))
                {
                    using (var writer = new StreamWriter(stream))
                    {
                        var serializer = new GenericJsonSerializer<TRequestType>();
                        writer.Write(serializer.Serialize(requestData));
                    }
                }

                // The request is passed as the state again so that ReadAsyncResponse can call
                // EndGetResponse on it and report its URI.
                request.BeginGetResponse(this.ReadAsyncResponse, request);
            }
            catch (Exception exception)
            {
                // A failure here reaches the listeners as the response's error instead of
                // escaping on the callback thread.
                HandleJsonContent(String.Empty, new GarneBexError(GarneBexErrorType.General, exception), false);
            }
        }


        #endregion
    }

    public abstract class RestServiceInvokeOperationBase<TRequestType> : RestServiceInvokeOperationBase<TRequestType, string>
    {
        private readonly EventHandler<GenericEventArgs<bool>> _newEventHandler;

        protected RestServiceInvokeOperationBase(string authorizationGuid)
            : base(authorizationGuid)
        {

        }

        /// <summary>
        /// This constructor passes no handler to the generic base, so only the bool handler here
        /// and the ResponseReturned event receive results.
        /// </summary>
        protected RestServiceInvokeOperationBase(string authorizationGuid, EventHandler<GenericEventArgs<bool>> eventHandler)
            : base(authorizationGuid)
        {
            _newEventHandler = eventHandler;
        }

        protected override void RaiseResponseEvents(string data, GarneBexError error)
        {
            if (_newEventHandler != null)
            {
                // Success is reduced to whether error is null. For example, a string reply with no
                // error reports true, and any error, even one that comes with data, reports false.
                var responseData = (error == null);

                _newEventHandler.Invoke(this, new GenericEventArgs<bool>(responseData, error));
            }
            // The typed string result still reaches ResponseReturned subscribers after the bool
            // handler has run.
            base.RaiseResponseReturnedEvent(data, error);
        }
    }
}
