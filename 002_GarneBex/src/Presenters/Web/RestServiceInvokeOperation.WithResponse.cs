/*
 * Builds and sends blocking REST calls to one of several service hosts, and turns failures into
 * exceptions. Each public Post, Put and Delete method builds an HttpWebRequest through the
 * inherited BuildRequest or BuildRequestWithToken. That base method calls back into
 * GenerateWebRequest here, which maps the stored base URL type to a URI. Most methods then pass
 * the request and body to the private SendRequest, which hands both to RestServiceSyncMethods to
 * write the body and read the typed reply. The only state is the base URL type fixed in the
 * constructor, so an instance stays with one host family. HttpClientService is a separate, lazily
 * created singleton that wraps one shared HttpClient with a 15-minute timeout.
 */
using GarneBex.BusinessObjects;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Text;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;

namespace GarneBex.Presenters.Web
{
    /// <summary>
    /// Binds every call to one base URL family. Here both failure hooks (HandleCannotReachService
    /// and HandleGarneBexError) throw GarneBexException, so service failures reach callers as
    /// exceptions.
    /// </summary>
    public class RestServiceInvokeOperation<TRequestType, TResponseType>
        : RestServiceInvokeOperationBase<TRequestType, TResponseType>
    {
        /// <summary>
        /// Fixed at construction. GenerateWebRequest uses it to pick the host,
        /// HandleCannotReachService uses it to pick the error code, and it is also passed along
        /// when the response is read.
        /// </summary>
        private readonly BaseUrlType _baseUrlType;
        /// <summary>
        /// When no type is given, requests go to the Melbetix base URL (BaseUrlType.GoFileRoom).
        /// </summary>
        public RestServiceInvokeOperation(string authorizationGuid, BaseUrlType type = BaseUrlType.GoFileRoom)
            : base(authorizationGuid)
        {
            _baseUrlType = type;
        }

        /// <summary>
        /// The handler is stored by the generic base class, which invokes it from
        /// RaiseResponseEvents when a response is handled on the asynchronous path.
        /// </summary>
        public RestServiceInvokeOperation(string authorizationGuid,
            EventHandler<GenericEventArgs<TResponseType>> eventHandler, BaseUrlType type = BaseUrlType.GoFileRoom)
            : base(authorizationGuid, eventHandler)
        {
            _baseUrlType = type;
        }

        /// <summary>
        /// requestData must not be null, because GetType and ToString are called on it before any
        /// request is built.
        /// </summary>
        public TResponseType PostSync(string relativeUrl, TRequestType requestData)
        {
            var typeFullName = requestData.GetType().ToString();
            var contents = requestData.ToString();

            HttpWebRequest request;

            // XML is chosen only when the runtime type name of the body contains "XDocument". For
            // example, an XDocument body gets XML Accept and Content-Type headers, while a body of
            // any other type gets JSON.
            if (typeFullName.Contains("XDocument"))
            {
                request = BuildRequest(relativeUrl, RestServiceOperationType.Post, false, true);
            }
            else
            {
                request = BuildRequest(relativeUrl, RestServiceOperationType.Post, false);
            }

            return SendRequest(request, requestData);
        }


        /// <summary>
        /// Uses the caller's token instead of the one given to the constructor.
        /// BuildRequestWithToken prefixes it with "Basic " and sets Accept and Content-Type to
        /// JSON.
        /// </summary>
        public TResponseType PostSyncWithToken(string relativeUrl, TRequestType requestData, string authorizationGuid)
        {
            var request = BuildRequestWithToken(relativeUrl, RestServiceOperationType.Post, authorizationGuid);

            return SendRequest(request, requestData);
        }

        /// <summary>
        /// Each pair is added with WebHeaderCollection.Add after the standard headers are set. A
        /// null dictionary throws at the foreach, before anything is sent.
        /// </summary>
        public TResponseType PostSync(string relativeUrl, TRequestType requestData, Dictionary<string, string> headers)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Post);
            foreach (var header in headers)
            {
                request.Headers.Add(header.Key, header.Value);
            }
            return SendRequest(request, requestData);
        }

        /// <summary>
        /// Sends the body the same way SendRequest does, but reads the reply through
        /// ReadResponseWithHeaders, so the response headers come back in the out dictionary along
        /// with the deserialised body.
        /// </summary>
        public TResponseType PostSyncForRedisCache(string relativeUrl, TRequestType requestData, out Dictionary<string, string> responseHeaders)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Post);

            RestServiceSyncMethods<TRequestType>.SendRequest(request, requestData);
            var response = RestServiceSyncMethods<TResponseType>.ReadResponseWithHeaders(request, _baseUrlType, out responseHeaders);
            return response;
        }

        /// <summary>
        /// The true flag makes ApplyOperationSpecificHeaders set the form-urlencoded content type
        /// instead of JSON.
        /// </summary>
        public TResponseType PostForm(string relativeUrl, TRequestType requestData)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Post, true);

            return SendRequest(request, requestData);
        }

        public TResponseType PutSync(string relativeUrl, TRequestType requestData)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Put);

            return SendRequest(request, requestData);
        }

        public TResponseType PutSync(string relativeUrl, TRequestType requestData, Dictionary<string, string> headers)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Put);

            foreach (var header in headers)
            {
                request.Headers.Add(header.Key, header.Value);
            }

            return SendRequest(request, requestData);
        }

        /// <summary>
        /// DELETE still carries a body here: BuildRequest gives it a content type, as it does for
        /// POST and PUT, and SendRequest writes requestData.
        /// </summary>
        public TResponseType DeleteSync(string relativeUrl, TRequestType requestData)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Delete);

            return SendRequest(request, requestData);
        }

        public TResponseType DeleteSync(string relativeUrl, TRequestType requestData, Dictionary<string, string> headers)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Delete);

            foreach (var header in headers)
            {
                request.Headers.Add(header.Key, header.Value);
            }

            return SendRequest(request, requestData);
        }

        /// <summary>
        /// Called by every BuildRequest variant after the URL is final, so a GET URL arrives here
        /// with its BypassCache query already appended. Each enum value maps to one UrlBuilder
        /// method, and an unlisted value throws ArgumentException before any request exists.
        /// </summary>
        protected override HttpWebRequest GenerateWebRequest(string relativeUrl)
        {
            Uri uri;
            switch (_baseUrlType)
            {
                case BaseUrlType.GarneBex:
                    uri = UrlBuilder.Instance.GenerateRestUri(relativeUrl);
                    break;
                case BaseUrlType.GarneBexApp:
                    uri = UrlBuilder.Instance.GenerateAppUri(relativeUrl);
                    break;
                case BaseUrlType.GoFileRoom:
                    uri = UrlBuilder.Instance.GenerateMelbetixRestUri(relativeUrl);
                    break;
                case BaseUrlType.Smart:
                    uri = UrlBuilder.Instance.GenerateSmartRestUri(relativeUrl);
                    break;
                case BaseUrlType.InfloWebServices:
                    uri = UrlBuilder.Instance.GenerateInfloRestUri(relativeUrl);
                    break;
                case BaseUrlType.InfloAuthentication:
                    uri = UrlBuilder.Instance.GenerateInfloAuthenticationUri(relativeUrl);
                    break;
                // Treats relativeUrl as a full absolute address; the Uri constructor throws
                // UriFormatException if it is relative.
                case BaseUrlType.InfloAbsolute:
                    uri = new Uri(relativeUrl);
                    break;
                case BaseUrlType.ApigeeWebServices:
                    uri = UrlBuilder.Instance.GenerateApigeeRestUri(relativeUrl);
                    break;
                case BaseUrlType.ApigeeAuthentication:
                    // This URI ignores relativeUrl, so any path the caller passes is dropped,
                    // including an appended BypassCache query.
                    uri = UrlBuilder.Instance.GenerateApigeeAuthenticationUri();
                    break;
                case BaseUrlType.Confirmation:
                    uri = UrlBuilder.Instance.GenerateConfirmationUri(relativeUrl);
                    break;
                case BaseUrlType.MELBETIXApi:
                    uri = UrlBuilder.Instance.GenerateMELBETIXApiUri(relativeUrl);
                    break;

                case BaseUrlType.ClientCollaborationApigeeWebservices:
                    uri = UrlBuilder.Instance.GenerateClientCollaborationApigeeUri(relativeUrl);
                    break;
                case BaseUrlType.MELBETIXMemberServiceApi:
                    uri = UrlBuilder.Instance.GenerateMELBETIXMemberServiceApiUri(relativeUrl);
                    break;
                case BaseUrlType.GarneBexRedisCacheService:
                    uri = UrlBuilder.Instance.GenerateGarneBexRedisCacheServiceUri(relativeUrl);
                    break;
                case BaseUrlType.MELBETIXWeb:
                    uri = UrlBuilder.Instance.GenerateMELBETIXWebUri(relativeUrl);
                    break;
                case BaseUrlType.ValidisWebServices:
                    uri = UrlBuilder.Instance.GenerateValidisWebServicesUri(relativeUrl);
                    break;
                case BaseUrlType.MELBETIXFirmFlowApi:
                    uri = UrlBuilder.Instance.GenerateMELBETIXFirmFlowApiUri(relativeUrl);
                    break;
                default:
                    throw new ArgumentException();
            }

            // WebRequest.Create picks the request class by URI scheme. The cast assumes http or
            // https; any other scheme makes it throw InvalidCastException.
            return (HttpWebRequest)WebRequest.Create(uri);
        }

        /// <summary>
        /// ReadStreamContent uses this only when the response's Content-Encoding header is exactly
        /// gzip.
        /// </summary>
        protected override Stream GenerateGZipStream(Stream responseStream)
        {
            return new GZipStream(responseStream, CompressionMode.Decompress);
        }

        /// <summary>
        /// This always throws and never returns. MELBETIXWeb and any other unlisted type report
        /// General. The three Inflo variants share one code.
        /// </summary>
        protected override GarneBexError HandleCannotReachService(Uri uri, Exception exception)
        {

            // The chained conditionals are checked in order, and the first match sets the error
            // code. For example, an instance built with the default GoFileRoom type yields
            // MelbetixWebServiceError.
            var errorCode = _baseUrlType == BaseUrlType.GarneBex ? GarneBexErrorType.AfWebServiceCannotBeReached : _baseUrlType == BaseUrlType.GarneBexApp ? GarneBexErrorType.AfAppServiceCannotBeReached : _baseUrlType == BaseUrlType.GoFileRoom ? GarneBexErrorType.MelbetixWebServiceError : _baseUrlType == BaseUrlType.Smart ? GarneBexErrorType.SmartWebServiceError : _baseUrlType == BaseUrlType.InfloWebServices ? GarneBexErrorType.InfloWebServiceError : _baseUrlType == BaseUrlType.InfloAuthentication ? GarneBexErrorType.InfloWebServiceError : _baseUrlType == BaseUrlType.InfloAbsolute ? GarneBexErrorType.InfloWebServiceError : _baseUrlType == BaseUrlType.ApigeeWebServices ? GarneBexErrorType.ApigeeWebServiceError : _baseUrlType == BaseUrlType.ApigeeAuthentication ? GarneBexErrorType.ApigeeAuthenticationError : _baseUrlType == BaseUrlType.MELBETIXApi ? GarneBexErrorType.MELBETIXApi :
                                        _baseUrlType == BaseUrlType.ClientCollaborationApigeeWebservices ? GarneBexErrorType.ClientCollaborationApigeeWebserviceError :
                                        _baseUrlType == BaseUrlType.MELBETIXMemberServiceApi ? GarneBexErrorType.MELBETIXMemberServiceApiError :
                                        _baseUrlType == BaseUrlType.GarneBexRedisCacheService ? GarneBexErrorType.GarneBexRedisCacheServiceError :
                                        _baseUrlType == BaseUrlType.ValidisWebServices ? GarneBexErrorType.ValidisWebServicesError :
                                        _baseUrlType == BaseUrlType.Confirmation ? GarneBexErrorType.Confirmation :
                                        _baseUrlType == BaseUrlType.MELBETIXFirmFlowApi ? GarneBexErrorType.MelbetixFirmFlowApiError : GarneBexErrorType.General;

            // The message holds both the absolute URL and the original exception text, and the
            // exception itself is kept in the error, so the caller sees which host failed and why.
            throw new GarneBexException(new GarneBexError(errorCode, exception, $"Url: {uri.AbsoluteUri}, Message: {exception.Message}"));
        }

        /// <summary>
        /// Called from ReadJsonContent when the body is an error payload or cannot be deserialised.
        /// Because it throws, no response event fires for that call.
        /// </summary>
        protected override void HandleGarneBexError(GarneBexError error)
        {
            throw new GarneBexException(error);
        }

        /// <summary>
        /// The order matters for HttpWebRequest: the request body must be written before the
        /// response is requested.
        /// </summary>
        private TResponseType SendRequest(WebRequest request, TRequestType requestData)
        {
            RestServiceSyncMethods<TRequestType>.SendRequest(request, requestData);

            var response = RestServiceSyncMethods<TResponseType>.ReadResponse(request, _baseUrlType);

            return response;
        }
    }

    /// <summary>
    /// Lazy&lt;T&gt; in its default thread-safe mode creates the single instance once, even when
    /// several threads ask for it at the same time.
    /// </summary>
    public class HttpClientService
    {
        private static readonly Lazy<HttpClientService> lazy =
            new Lazy<HttpClientService>(() => new HttpClientService());

        public static HttpClientService Instance { get { return lazy.Value; } }

        private readonly HttpClient _connection;

        private HttpClientService()
        {
            _connection = GetConnection();
        }
        private HttpClient GetConnection()
        {
            var connection = new HttpClient();

            // The limit bounds each SendAsync call. A slower request fails with
            // TaskCanceledException, which .Result surfaces wrapped in an AggregateException.
            connection.Timeout = TimeSpan.FromMinutes(15);

            return connection;
        }
        /// <summary>
        /// Blocks the calling thread until the response arrives. All calls share one client, and
        /// the timeout applies per request. The caller owns the returned message.
        /// </summary>
        public HttpResponseMessage SendAsyncClient(HttpRequestMessage request)
        {
            var result = _connection.SendAsync(request).Result;
            return result;
        }
    }
}
