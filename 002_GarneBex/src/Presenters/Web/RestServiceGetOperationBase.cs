/*
 * Adds a non-blocking GET to the shared request base: Get builds the request through the inherited
 * BuildRequest, starts it and returns at once, leaving ReadAsyncResponse to handle the reply on a
 * callback.
 */
using System;
using System.Net.Http;

using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.Presenters.Web
{
    public abstract class RestServiceGetOperationBase<TResponseType> : RestServiceOperationBase<TResponseType>
    {
        protected RestServiceGetOperationBase(string authorizationGuid)
            : base(authorizationGuid){}

        protected RestServiceGetOperationBase(string authorizationGuid, EventHandler<GenericEventArgs<TResponseType>> eventHandler)
            : base(authorizationGuid, eventHandler){}

        /// <summary>
        /// Asynchronous Rest HttpGet Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        public void Get(string relativeUrl)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Get);
            // The request itself is passed as the async state for the ReadAsyncResponse callback,
            // and Get returns before any reply arrives.
            request.BeginGetResponse(ReadAsyncResponse, request);
        }
    }
}
