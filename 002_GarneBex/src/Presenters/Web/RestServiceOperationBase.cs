/*
 * Holds the request-building and response-reading steps shared by every REST operation.
 * BuildRequest and its two variants get the URL from the subclass's GenerateWebRequest. They then
 * set the method, Accept, Authorization, the Compress-Data header, either a content type or a
 * cache-busting header, and the forwarded client IP headers. ReadAsyncResponse completes an
 * asynchronous call, decompresses a gzip body, checks the error header and hands everything to the
 * subclass's HandleJsonContent. The Error event and the logger are static and shared by all
 * instances; the only per-instance state is the authorization value set in the constructor.
 */
using System;
using System.IO;
using System.Net;

using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Text;

using Serilog;

namespace GarneBex.Presenters.Web
{
    public abstract class RestServiceOperationBase
    {
        /// <summary>
        /// Static, so one logger tagged with this class serves every operation, including
        /// subclasses.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<RestServiceOperationBase>();

        /// <summary>
        /// Because the event is static, a handler added here receives errors that any instance
        /// raises through RaiseErrorEvent, and it stays referenced until it is removed.
        /// </summary>
        public static event EventHandler<GarneBexErrorArgs> Error;

        /// <summary>
        /// May be null; BuildRequest and BuildRequestNoBypassUrl then send no Authorization header.
        /// </summary>
        protected readonly string AuthorizationGuid;

        /// <summary>
        /// The service sets this header to "true" when the body is a serialised GarneBexError
        /// instead of the expected response.
        /// </summary>
        public const string GarneBexErrorHeaderName = "Engagement-Manager-Error";
        public const string ContentTypeJson = "application/json; charset=utf-8";
        public const string ContentTypeForm = "application/x-www-form-urlencoded";
        public const string ContentTypeXml = "application/xml; charset=utf-8";

        protected abstract HttpWebRequest GenerateWebRequest(string relativeUrl);

        protected abstract void HandleJsonContent(string streamContent, GarneBexError error, bool errorHeaderWasSet);

        protected abstract Stream GenerateGZipStream(Stream responseStream);


        protected abstract GarneBexError HandleCannotReachService(Uri uri, Exception exception);



        protected RestServiceOperationBase(string authorizationGuid)
        {
            AuthorizationGuid = authorizationGuid;
        }

        /// <summary>
        /// The order matters: the URL is changed first, GenerateWebRequest then creates the
        /// request, and only after that are the method and headers set. useXML switches both Accept
        /// and Content-Type to XML, while useForm changes only Content-Type and takes priority over
        /// useXML.
        /// </summary>
        protected HttpWebRequest BuildRequest(string relativeUrl, RestServiceOperationType operationType, bool useForm = false, bool useXML = false)
        {
            if (operationType == RestServiceOperationType.Get)
            {
                // A fresh GUID makes each GET URL unique, so caches along the way cannot serve an
                // old reply. For example, "items" becomes "items?BypassCache=<guid>", and
                // "items?id=5" becomes "items?id=5&BypassCache=<guid>".
                relativeUrl = relativeUrl + (relativeUrl.Contains("?") ? "&" : "?") + $"BypassCache={Guid.NewGuid()}";
            }
            var request = this.GenerateWebRequest(relativeUrl);

            // The uppercased enum name becomes the HTTP verb; for example, Post gives "POST".
            request.Method = operationType.ToString().ToUpper();
            if (useXML == false)
            {
                request.Accept = RestServiceOperationBase.ContentTypeJson;
            }
            else
            {
                request.Accept = RestServiceOperationBase.ContentTypeXml;
            }
            if (AuthorizationGuid != null)
            {
                // The value is sent as it is, with no scheme prefix, unlike in
                // BuildRequestWithToken.
                request.Headers[HttpRequestHeader.Authorization] = AuthorizationGuid;
            }
            request.Headers["Compress-Data"] = "true";

            ApplyOperationSpecificHeaders(request, operationType, useForm, useXML);
            ApplyRemoteAddressHeader(request);

            return request;

        }

        /// <summary>
        /// Differs from BuildRequest in three ways: the token comes from the caller, it is sent as
        /// "Basic " plus the token, and neither Accept nor Content-Type can be XML.
        /// </summary>
        protected HttpWebRequest BuildRequestWithToken(string relativeUrl, RestServiceOperationType operationType, string authorizationGuid, bool useForm = false)
        {
            if (operationType == RestServiceOperationType.Get)
            {
                relativeUrl = relativeUrl + (relativeUrl.Contains("?") ? "&" : "?") + $"BypassCache={Guid.NewGuid()}";
            }
            var request = this.GenerateWebRequest(relativeUrl);

            request.Method = operationType.ToString().ToUpper();
            request.Accept = RestServiceOperationBase.ContentTypeJson;

            request.Headers[HttpRequestHeader.Authorization] = "Basic " + authorizationGuid;

            request.Headers["Compress-Data"] = "true";

            ApplyOperationSpecificHeaders(request, operationType, useForm);
            ApplyRemoteAddressHeader(request);

            return request;

        }

        /// <summary>
        /// Like BuildRequest, but without XML support and without the GUID in the query string. A
        /// GET still gets the BypassCache header from ApplyOperationSpecificHeaders.
        /// </summary>
        protected HttpWebRequest BuildRequestNoBypassUrl(string relativeUrl, RestServiceOperationType operationType,
            bool useForm = false)
        {
            var request = this.GenerateWebRequest(relativeUrl);

            request.Method = operationType.ToString().ToUpper();
            request.Accept = RestServiceOperationBase.ContentTypeJson;

            if (AuthorizationGuid != null)
            {
                request.Headers[HttpRequestHeader.Authorization] = AuthorizationGuid;
            }

            request.Headers["Compress-Data"] = "true";

            ApplyOperationSpecificHeaders(request, operationType, useForm);
            ApplyRemoteAddressHeader(request);

            return request;
        }

        /// <summary>
        /// Callback for BeginGetResponse, so AsyncState must be the WebRequest. If EndGetResponse
        /// fails, the exception goes to HandleCannotReachService, and any error it returns is
        /// passed on with an empty body.
        /// </summary>
        protected void ReadAsyncResponse(IAsyncResult asyncResult)
        {
            var request = (WebRequest)asyncResult.AsyncState;

            WebResponse response;
            GarneBexError error = null;

            try
            {
                response = request.EndGetResponse(asyncResult);
            }
            catch (Exception exception)
            {
                error = HandleCannotReachService(request.RequestUri, exception);
                response = null;
            }

            var responseJson = String.Empty;
            var errorHeaderWasSet = false;

            if (response != null)
            {
                using (var responseStream = response.GetResponseStream())
                {
                    if (responseStream != null)
                    {
                        // The comparison is exact and case-sensitive, so only the value gzip
                        // triggers decompression; any other encoding is read as plain text.
                        var isGZipCompressed = (response.Headers["Content-Encoding"] == "gzip");

                        responseJson = this.ReadStreamContent(isGZipCompressed, responseStream);
                    }
                }
                // Read from the same response after the body. Only the exact value "true" marks
                // the body as an error payload.
                errorHeaderWasSet = response.Headers[GarneBexErrorHeaderName] == "true";
            }

            HandleJsonContent(responseJson, error, errorHeaderWasSet);
        }


        /// <summary>
        /// Copying the delegate first means that a handler removed on another thread between the
        /// null check and the call cannot cause a NullReferenceException.
        /// </summary>
        protected void RaiseErrorEvent(GarneBexError error)
        {
            var errorHandler = Error;

            if (errorHandler != null)
            {
                errorHandler(this, new GarneBexErrorArgs(error));
            }
        }

        /// <summary>
        /// POST, PUT and DELETE get a content type: form when useForm is set, otherwise XML when
        /// useXML is set, otherwise JSON. GET gets a BypassCache header with a new GUID instead,
        /// and any other verb gets neither.
        /// </summary>
        private static void ApplyOperationSpecificHeaders(HttpWebRequest request, RestServiceOperationType operationType, bool useForm, bool useXML = false)
        {
            switch (operationType)
            {
                case RestServiceOperationType.Post:
                case RestServiceOperationType.Put:
                case RestServiceOperationType.Delete:
                    // use http form if specified (x-www-form-urlencoded)
                    if (useForm == true)
                    {
                        request.ContentType = ContentTypeForm;
                    }
                    else if (useXML == false)
                    {
                        request.ContentType = ContentTypeJson;
                    }
                    else
                    {
                        request.ContentType = ContentTypeXml;
                    }
                    break;
                case RestServiceOperationType.Get:
                    request.Headers["BypassCache"] = Guid.NewGuid().ToString();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Copies the end user's IP address onto the outgoing request. Types are looked up by name,
        /// so the code has no compile-time reference to System.Web. Where that type cannot be
        /// loaded, Type.GetType returns null and the method adds no headers.
        /// </summary>
        private static void ApplyRemoteAddressHeader(HttpWebRequest request)
        {
            string IpAddress = string.Empty;
            try
            {
                var httpContextType = Type.GetType("System.Web.HttpContext, System.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
                if (httpContextType == null)
                {
                    return;
                }
                var threadType = Type.GetType("System.Threading.Thread, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");

                if (threadType == null)
                {
                    return;
                }

                string remoteIp = string.Empty;
                // Read the current HttpContext via reflection:
                var httpContextCurrent = httpContextType.GetProperty("Current").GetValue(null, null);
                // Inside a web request, the address comes from the incoming request. Outside one,
                // it comes from a thread data slot named IpAddress, which other code must have
                // filled.
                if (httpContextCurrent != null)
                {
                    // Next up, HttpContext.Current.Request:
                    var httpRequest = httpContextCurrent.GetType().GetProperty("Request").GetValue(httpContextCurrent, null);
                    // Fetch the remote address from the current request:

                    string userIpAddress = httpRequest.GetType().GetProperty("UserHostAddress").GetValue(httpRequest, null) as string;
                    _log.Information($"[IP Address] httpContextCurrent is not Null, Read remote ip directly from UserHostAddress userIpAddress:  {userIpAddress}");

                    var headers = httpRequest.GetType().GetProperty("Headers").GetValue(httpRequest, null);
                    string customIpAddress = headers.GetType()
                         .GetProperty("Item", typeof(string), new System.Type[] { typeof(string) })
                         .GetValue(headers, new object[] { "X-Forwarded-For" }) as string;
                    _log.Information($"[IP Address] httpContextCurrent is not Null, withouth Split, Read custom header inserted by Load Balancer from X-Forwarded-For, customIpAddress , {customIpAddress}");

                    // X-Forwarded-For can list several hops, and only the first entry is kept; for
                    // example, "client, proxy1" becomes "client".
                    if (customIpAddress != null && customIpAddress.Contains(","))
                    {
                        customIpAddress = customIpAddress.Split(',')[0].Trim();
                    }
                    _log.Information($"[IP Address] httpContextCurrent is not Null, Read custom header inserted by Load Balancer from X-Forwarded-For, customIpAddress:  {customIpAddress}");
                    // The forwarded value takes priority; UserHostAddress is used only when that
                    // header is missing or empty.
                    remoteIp = string.IsNullOrEmpty(customIpAddress) ? userIpAddress : customIpAddress;
                }
                else
                {
                    // We are not hosted in a web context, search for the value within the thread's named data slot instead:
                    var slot = threadType.GetMethod("GetNamedDataSlot").Invoke(null, new object[] { "IpAddress" });
                    remoteIp = threadType.GetMethod("GetData").Invoke(null, new object[] { slot }) as string;
                    _log.Information($"[IP Address] httpContextCurrent is Null GetNamedDataSlot, GetData IpAddress :  {remoteIp}");
                }

                // Both headers are set only when an address was found; otherwise the request goes
                // out without them.
                if (!string.IsNullOrEmpty(remoteIp))
                {
                    request.Headers["HTTP_RemoteAddress"] = remoteIp;
                    request.Headers["X-Forwarded-For"] = remoteIp;
                }
                IpAddress = $"Request URI: {request.RequestUri}, Request HTTP_RemoteAddress: {request.Headers["HTTP_RemoteAddress"]}, X-Forwarded -For: {request.Headers["X-Forwarded-For"]}, RemoteIp: {remoteIp}";
                _log.Information($"[IP Address] , {IpAddress}");
            }
            catch (Exception)
            {
                // No remote ip available, all attempts to fetch it failed.
            }
        }

        /// <summary>
        /// The gzip flag comes from the caller's Content-Encoding check. The decompressing stream
        /// wraps responseStream, which the using block in ReadAsyncResponse disposes afterwards.
        /// </summary>
        private string ReadStreamContent(bool isGZipCompressed, Stream responseStream)
        {
            string responseJson;
            if (isGZipCompressed)
            {
                using (var unzippedResponseStream = this.GenerateGZipStream(responseStream))
                {

                    responseJson = new StreamReader(unzippedResponseStream).ReadToEnd();
                }
            }
            else
            {
                using (var streamReader = new StreamReader(responseStream))
                {
                    responseJson = streamReader.ReadToEnd();
                }
            }

            return responseJson;
        }
    }
}
