using System;
using System.Net.Http;
using System.IO;
using System.Net;

using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Environment;
using System.Collections.Generic;

namespace GarneBex.Presenters.Web
{
    /// <summary>
    /// Generic GET helper whose target service is fixed at construction by a BaseUrlType; the
    /// synchronous and callback paths resolve the address in GenerateWebRequest, while the
    /// HttpClient helpers build their own address.
    /// </summary>
    public class RestServiceGetOperation<TResponseType> : RestServiceGetOperationBase<TResponseType>
    {
        /// <summary>
        /// Chosen once per instance and read by GenerateWebRequest and HandleCannotReachService, so
        /// one instance always talks to a single service family.
        /// </summary>
        private readonly BaseUrlType _baseUrlType;

        /// <summary>
        /// With no type given, requests go to the Melbetix base address (BaseUrlType.GoFileRoom).
        /// </summary>
        public RestServiceGetOperation(string authorizationGuid, BaseUrlType type = BaseUrlType.GoFileRoom)
            : base(authorizationGuid)
        {
            _baseUrlType = type;
        }

        /// <summary>
        /// The event handler is passed to the base class and receives the typed result of the
        /// callback Get.
        /// </summary>
        public RestServiceGetOperation(string authorizationGuid, EventHandler<GarneBex.BusinessObjects.Events.GenericEventArgs<TResponseType>> eventHandler, BaseUrlType type = BaseUrlType.GoFileRoom)
            : base(authorizationGuid, eventHandler)
        {
            _baseUrlType = type;
        }

        /// <summary>
        /// Synchronous Rest HttpGet Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <returns>Returns the response from the rest api as the TResponseType</returns>
        public TResponseType GetSync(string relativeUrl)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Get);
            // The base url type is passed along so response handling can tell which service the
            // response came from.
            return RestServiceSyncMethods<TResponseType>.ReadResponse(request, _baseUrlType);
        }

        /// <summary>
        /// Synchronous Rest HttpGet Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <returns>Returns the response from the rest api as the TResponseType</returns>
        public TResponseType GetSyncNoBypassUrl(string relativeUrl)
        {
            // Same as GetSync except the request is built through BuildRequestNoBypassUrl rather
            // than BuildRequest.
            var request = BuildRequestNoBypassUrl(relativeUrl, RestServiceOperationType.Get);
            return RestServiceSyncMethods<TResponseType>.ReadResponse(request, _baseUrlType);
        }

        /// <summary>
        /// Synchronous Rest HttpGet Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <returns>Returns the response from the rest api as the TResponseType</returns>
        public TResponseType GetSyncInternalRequest(string relativeUrl)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Get);
            // Replaces whatever proxy BuildRequest set, so this call always goes through the fixed
            // host on port 3128.
            request.Proxy = new WebProxy("devops-proxy.corp.example", 3128);
            return RestServiceSyncMethods<TResponseType>.ReadResponse(request, _baseUrlType);
        }

        /// <summary>
        /// Synchronous Rest HttpGet Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <param name="headers">A collection of properties to be sent into the request header collection</param>
        /// <returns>Returns the response from the rest api as the TResponseType</returns>
        public TResponseType GetSync(string relativeUrl, Dictionary<string ,string> headers)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Get);

            // A null dictionary throws here before anything is sent; a key that already exists on
            // the request makes Headers.Add throw instead of replacing the value.
            foreach (var item in headers)
            {
                request.Headers.Add(item.Key, item.Value);
            }

            return RestServiceSyncMethods<TResponseType>.ReadResponse(request, _baseUrlType);
        }

        /// <summary>
        /// Synchronous Rest HttpGet Request that returns the underlying stream from the response
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <param name="timeout">Optional, long running requests can set this to increase the timeout.</param>
        /// <returns>Returns the underlying stream from the response</returns>
        public Stream GetSyncStream(string relativeUrl, int? timeout = null)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Get);

            // With no timeout the request keeps the HttpWebRequest default of 100000 ms; the value
            // is in milliseconds, so 300000 gives five minutes.
            if (timeout.HasValue)
            {
                request.Timeout = timeout.Value;
            }

            // The caller owns the returned stream and has to dispose it so the underlying response
            // is released.
            return RestServiceSyncMethods<TResponseType>.ReadResponseStream(request, _baseUrlType);
        }

        /// <summary>
        /// Asynchronous Rest HttpGet Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <returns>Returns the response message from the rest api</returns>
        public HttpResponseMessage GetAsync(string relativeUrl)
        {
            // This path always targets the member service address and ignores _baseUrlType.
            var url = UrlBuilder.Instance.GenerateMELBETIXMemberServiceApiUri(relativeUrl);

            // Sends the authorization guid as the Basic credential itself, with no base64
            // user:password encoding applied here.
            var request = new HttpRequestMessage(HttpMethod.Get, url)
            {
                Headers = { { HttpRequestHeader.Authorization.ToString(), "Basic " + AuthorizationGuid } }
            };

            try
            {
                // Despite the name, this returns a completed HttpResponseMessage instead of a
                // Task, so the caller blocks until it arrives.
                return HttpClientService.Instance.SendAsyncClient(request);
            }
            catch(Exception exception)
            {
                // Rethrowing with "throw exception" resets the stack trace to this method.
                throw exception;
            }
        }

        /// <summary>
        /// Asynchronous Rest HttpGet Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <returns>Returns the response message from the rest api</returns>
        public HttpResponseMessage GetAsyncWithToken(string relativeUrl, string authorizationGuid)
        {
            // Same as GetAsync but takes the token per call rather than using the one given to the
            // constructor.
            var url = UrlBuilder.Instance.GenerateMELBETIXMemberServiceApiUri(relativeUrl);

            var request = new HttpRequestMessage(HttpMethod.Get, url)
            {
                Headers = { { HttpRequestHeader.Authorization.ToString(), "Basic " + authorizationGuid } }
            };

            try
            {
                return HttpClientService.Instance.SendAsyncClient(request);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Validis calls need both the gateway subscription key header and a Bearer access token;
        /// the token comes from SendAsyncValidisAuth.
        /// </summary>
        public HttpResponseMessage GetAsyncValidisResponse(string relativeUrl, string accessToken, string subscriptionKey)
        {
            var url = UrlBuilder.Instance.GenerateValidisWebServicesUri(relativeUrl);

            var request = new HttpRequestMessage(HttpMethod.Get, url)
            {
                Headers = { { "Ocp-Apim-Subscription-Key" , subscriptionKey}, { HttpRequestHeader.Authorization.ToString(), "Bearer " + accessToken } }
            };

            try
            {
                return HttpClientService.Instance.SendAsyncClient(request);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Sends DELETE with no body, using the same two headers as the Validis GET.
        /// </summary>
        public HttpResponseMessage DeleteAsyncValidis(string relativeUrl, string accessToken, string subscriptionKey)
        {
            var url = UrlBuilder.Instance.GenerateValidisWebServicesUri(relativeUrl);

            var request = new HttpRequestMessage(HttpMethod.Delete, url)
            {
                Headers = { { "Ocp-Apim-Subscription-Key", subscriptionKey }, { HttpRequestHeader.Authorization.ToString(), "Bearer " + accessToken } }
            };

            try
            {
                return HttpClientService.Instance.SendAsyncClient(request);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// To generate web request against specified relative url
        /// </summary>
        /// <param name="relativeUrl">relative url against the base url</param>
        /// <returns>Http web request model</returns>
        protected override HttpWebRequest GenerateWebRequest(string relativeUrl)
        {
            Uri url;

            // Maps the configured service type to its base address; each case is expected to join
            // relativeUrl onto that service's root.
            switch (_baseUrlType)
            {
                case BaseUrlType.GarneBex:
                    url = UrlBuilder.Instance.GenerateRestUri(relativeUrl);
                    break;

                case BaseUrlType.GarneBexApp:
                    url = UrlBuilder.Instance.GenerateAppUri(relativeUrl);
                    break;

                case BaseUrlType.GoFileRoom:
                    url = UrlBuilder.Instance.GenerateMelbetixRestUri(relativeUrl);
                    break;
                case BaseUrlType.Smart:
                    url = UrlBuilder.Instance.GenerateSmartRestUri(relativeUrl);
                    break;

                case BaseUrlType.InfloWebServices:
                    url = UrlBuilder.Instance.GenerateInfloRestUri(relativeUrl);
                    break;

                case BaseUrlType.InfloAuthentication:
                    url = UrlBuilder.Instance.GenerateInfloAuthenticationUri(relativeUrl);
                    break;

                // For this type relativeUrl has to be a complete absolute address, because
                // new Uri throws UriFormatException on a relative string.
                case BaseUrlType.InfloAbsolute:
                    url = new Uri(relativeUrl);
                    break;

                case BaseUrlType.ApigeeWebServices:
                    url = UrlBuilder.Instance.GenerateApigeeRestUri(relativeUrl);
                    break;

                case BaseUrlType.ApigeeAuthentication:
                    // The Apigee authentication address is fixed, so relativeUrl is ignored for
                    // this type.
                    url = UrlBuilder.Instance.GenerateApigeeAuthenticationUri();
                    break;

                case BaseUrlType.Confirmation:
                    url = UrlBuilder.Instance.GenerateConfirmationUri(relativeUrl);
                    break;

                case BaseUrlType.MELBETIXApi:
                    url = UrlBuilder.Instance.GenerateMELBETIXApiUri(relativeUrl);
                    break;

                case BaseUrlType.ClientCollaborationApigeeWebservices:
                    url = UrlBuilder.Instance.GenerateClientCollaborationApigeeUri(relativeUrl);
                    break;

                case BaseUrlType.MELBETIXMemberServiceApi:
                    url = UrlBuilder.Instance.GenerateMELBETIXMemberServiceApiUri(relativeUrl);
                    break;

                case BaseUrlType.GarneBexRedisCacheService:
                    url = UrlBuilder.Instance.GenerateGarneBexRedisCacheServiceUri(relativeUrl);
                    break;
                case BaseUrlType.ValidisWebServices:
                    url = UrlBuilder.Instance.GenerateValidisWebServicesUri(relativeUrl);
                    break;
                case BaseUrlType.MELBETIXWeb:
                    url = UrlBuilder.Instance.GenerateMELBETIXWebUri(relativeUrl);
                    break;
                case BaseUrlType.MELBETIXFirmFlowApi:
                    url = UrlBuilder.Instance.GenerateMELBETIXFirmFlowApiUri(relativeUrl);
                    break;

                // Types with no base here (None, GoFileRoomLotus) throw when the request is built,
                // before anything is sent.
                default:
                    throw new ArgumentException();
            }
			// WebRequest.Create returns an HttpWebRequest for http and https addresses; any other
			// scheme makes this cast throw.
			return (HttpWebRequest)WebRequest.Create(url);
        }

        /// <summary>
        /// abstracted factory method for generating the desired gzip stream to decompress the response stream
        /// </summary>
        /// <param name="responseStream">unziped stream to build gzip from</param>
        /// <returns>gzip stream for decompressing the responseStream</returns>
        protected override Stream GenerateGZipStream(Stream responseStream)
        {
            // Wraps the response stream, so disposing the GZipStream also disposes the stream
            // underneath.
            return new System.IO.Compression.GZipStream(responseStream, System.IO.Compression.CompressionMode.Decompress);
        }

        /// <summary>
        /// Handles the error for when an error response has been received from the service.
        /// Throws the appropriate GarneBexException.
        /// </summary>
        /// <param name="error">The GarneBexError object containing the error information</param>
        protected override void HandleGarneBexError(GarneBexError error)
        {
            throw new GarneBexException(error);
        }

        /// <summary>
        /// Handles the exception for when the service is unreachable.
        /// Maps index of the _baseUrlType to a corresponding GarneBexErrorType enumeration value to error.
        /// Thrown as a GarneBexException.
        /// </summary>
        /// <param name="uri">The uri the request was being sent to</param>
        /// <param name="exception">The caught exception</param>
        protected override GarneBexError HandleCannotReachService(Uri uri, Exception exception)
        {
            // Always throws, so the declared return value is never produced. Types with no branch
            // here, such as MELBETIXWeb, map to General. All three Inflo types share one error type. The message records the absolute address and
            // the original exception message.
            throw new GarneBexException(new GarneBexError(_baseUrlType == BaseUrlType.GarneBex
                ? GarneBexErrorType.AfWebServiceCannotBeReached
                : _baseUrlType == BaseUrlType.GarneBexApp
                    ? GarneBexErrorType.AfAppServiceCannotBeReached
                    : _baseUrlType == BaseUrlType.GoFileRoom
                        ? GarneBexErrorType.MelbetixWebServiceError
                        : _baseUrlType == BaseUrlType.Smart
                            ? GarneBexErrorType.SmartWebServiceError
                            : _baseUrlType == BaseUrlType.InfloWebServices
                                ? GarneBexErrorType.InfloWebServiceError
                                : _baseUrlType == BaseUrlType.InfloAuthentication
                                    ? GarneBexErrorType.InfloWebServiceError
                                    : _baseUrlType == BaseUrlType.InfloAbsolute
                                        ? GarneBexErrorType.InfloWebServiceError
                                        : _baseUrlType == BaseUrlType.ApigeeWebServices
                                            ? GarneBexErrorType.ApigeeWebServiceError
                                            : _baseUrlType == BaseUrlType.ApigeeAuthentication
                                                ? GarneBexErrorType.ApigeeAuthenticationError
                                                : _baseUrlType == BaseUrlType.MELBETIXApi
                                                    ? GarneBexErrorType.MELBETIXApi
                                                    : _baseUrlType == BaseUrlType.ClientCollaborationApigeeWebservices
                                                    ? GarneBexErrorType.ClientCollaborationApigeeWebserviceError
                                                    : _baseUrlType == BaseUrlType.MELBETIXMemberServiceApi
                                                    ? GarneBexErrorType.MELBETIXMemberServiceApiError
                                                    : _baseUrlType == BaseUrlType.GarneBexRedisCacheService
                                                    ? GarneBexErrorType.GarneBexRedisCacheServiceError
                                                    : _baseUrlType == BaseUrlType.ValidisWebServices
                                                    ? GarneBexErrorType.ValidisWebServicesError
                                                    : _baseUrlType == BaseUrlType.Confirmation
                                                    ? GarneBexErrorType.Confirmation
                                                    : _baseUrlType == BaseUrlType.MELBETIXFirmFlowApi
                                                    ? GarneBexErrorType.MelbetixFirmFlowApiError
                                                    : GarneBexErrorType.General, exception, string.Format("Url: {0}, Message: {1}", uri.AbsoluteUri, exception.Message)));
        }

    }
}
