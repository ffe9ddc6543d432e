using System;
using System.Net;
using System.Text;
using System.Net.Http;
using System.Collections.Generic;
using HttpMultipartParser;
using System.IO;
using System.Linq;

using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.Presenters.Web
{
    /// <summary>
    /// POST, PUT and DELETE counterpart of the GET operation; the synchronous verbs serialize
    /// TRequestType as the body and discard the response content.
    /// </summary>
    public class RestServiceInvokeOperation<TRequestType> : RestServiceInvokeOperationBase<TRequestType>
    {
        private readonly BaseUrlType _baseUrlType;

        public RestServiceInvokeOperation(string authorizationGuid, BaseUrlType type = BaseUrlType.GoFileRoom)
            : base(authorizationGuid)
        {
            _baseUrlType = type;
        }

        /// <summary>
        /// The handler receives only a bool result, since invoke operations return no typed
        /// payload.
        /// </summary>
        public RestServiceInvokeOperation(string authorizationGuid, EventHandler<GenericEventArgs<bool>> eventHandler, BaseUrlType type = BaseUrlType.GoFileRoom)
            : base(authorizationGuid, eventHandler)
        {
            _baseUrlType = type;
        }

        /// <summary>
        /// Synchronous Rest HttpPost Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <param name="requestData">The requestData being sent to the rest api in json format</param>
        public void PostSync(string relativeUrl, TRequestType requestData)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Post);
            // Passes true, so the response is read for errors but its body is not deserialized.
            SendRequest(request, requestData, true);
        }

        /// <summary>
        /// Synchronous Rest HttpPost Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <param name="requestData">The requestData being sent to the rest api in json format</param>
        /// <param name="headers">A collection of properties to be sent into the request header collection</param>
        public void PostSync(string relativeUrl, TRequestType requestData, Dictionary<string, string> headers)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Post);

            // A null dictionary throws before any request is sent; duplicate header names make
            // Headers.Add throw.
            foreach (var item in headers)
            {
                request.Headers.Add(item.Key, item.Value);
            }

            SendRequest(request, requestData, true);
        }

        /// <summary>
        /// Rest HttpPost Request for __Request_Verification_Token
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <param name="requestData">The requestData being sent to the rest api in json format</param>
        public void PostForm(string relativeUrl, TRequestType requestData)
        {
            // The extra BuildRequest flag selects the form post variant used for the request
            // verification token.
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Post, true);
            SendRequest(request, requestData, true);
        }

        /// <summary>
        /// Synchronous Rest HttpPut Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <param name="requestData">The requestData being sent to the rest api in json format</param>
        public void PutSync(string relativeUrl, TRequestType requestData)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Put);
            SendRequest(request, requestData, true);
        }

        /// <summary>
        /// Synchronous Rest HttpDelete Request
        /// </summary>
        /// <param name="relativeUrl">The rest api the request is being sent to</param>
        /// <param name="requestData">The requestData being sent to the rest api in json format</param>
        public void DeleteSync(string relativeUrl, TRequestType requestData)
        {
            var request = BuildRequest(relativeUrl, RestServiceOperationType.Delete);
            SendRequest(request, requestData, true);
        }

        /// <summary>
        /// Asynchronous Rest HttpPost Request
        /// </summary>
        /// <param name="relativeUrl">The controller the request is being sent to</param>
        /// <param name="formData">The form data being sent to the controller</param>
        public HttpResponseMessage SendAsync(string relativeUrl, Stream formData)
        {
            var url = UrlBuilder.Instance.GenerateMELBETIXMemberServiceApiUri(relativeUrl);

            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Headers = { { HttpRequestHeader.Authorization.ToString(), "Basic " + AuthorizationGuid } }
            };

            // Parses the incoming multipart stream and forwards only its first file part; an
            // upload with no file makes First throw InvalidOperationException, and any other
            // fields or files are dropped.
            var parser = new MultipartFormDataParser(formData);
            var parserFile = parser.Files.First();
            var fileName = parserFile.FileName;

            // The forwarded part is always named "File" and keeps the original file name.
            request.Content = new MultipartFormDataContent { { new StreamContent(parserFile.Data), "File", fileName } };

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
        /// Asynchronous Rest HttpPost Request
        /// </summary>
        /// <param name="relativeUrl">The controller the request is being sent to</param>
        /// <param name="filePath">The path of the file being sent to the controller</param>
        public HttpResponseMessage SendAsyncFile(string relativeUrl, string filePath)
        {
            var url = UrlBuilder.Instance.GenerateMELBETIXMemberServiceApiUri(relativeUrl);

            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Headers = { { HttpRequestHeader.Authorization.ToString(), "Basic " + AuthorizationGuid } },
                Content = new MultipartFormDataContent { { new ByteArrayContent(File.ReadAllBytes(filePath)), "File", Path.GetFileName(filePath) } }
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
        /// Asynchronous Rest HttpPost Request for firm file upload
        /// </summary>
        /// <param name="relativeUrl">The controller the request is being sent to</param>
        /// <param name="formData">The form data being sent to the controller</param>
        public HttpResponseMessage SendAsyncLargeFile(string relativeUrl, MultipartFormDataContent formData)
        {
            // Targets the firm flow address rather than the member service address used by the
            // other upload helpers.
            var url = UrlBuilder.Instance.GenerateMELBETIXFirmFlowApiUri(relativeUrl);

            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Headers = { { HttpRequestHeader.Authorization.ToString(), "Basic " + AuthorizationGuid } }
            };
            // The caller builds the multipart content, so its part names and streams pass through
            // unchanged.
            request.Content = formData;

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
        /// Token request: sends the subscription key but no Authorization header, because this call
        /// is what obtains the access token.
        /// </summary>
        public HttpResponseMessage SendAsyncValidisAuth(string relativeUrl, string validisRequestPayload, string subscriptionKey)
        {
            var url = UrlBuilder.Instance.GenerateValidisWebServicesUri(relativeUrl);

            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Headers = { { "Ocp-Apim-Subscription-Key", subscriptionKey } },
                Content = new StringContent(validisRequestPayload, Encoding.UTF8, ContentTypeForm)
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
        /// Sends the payload as a JSON body and needs both the subscription key and the Bearer
        /// token.
        /// </summary>
        public HttpResponseMessage SendAsyncValidis(string relativeUrl, string validisRequestPayload, string accessToken, string subscriptionKey)
        {
            var url = UrlBuilder.Instance.GenerateValidisWebServicesUri(relativeUrl);

            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Headers = { { "Ocp-Apim-Subscription-Key", subscriptionKey }, { HttpRequestHeader.Authorization.ToString(), "Bearer " + accessToken} },
                Content = new StringContent(validisRequestPayload, Encoding.UTF8, "application/json")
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
        /// Same as SendAsyncValidis but sent with PUT.
        /// </summary>
        public HttpResponseMessage UpdateAsyncValidis(string relativeUrl, string validisRequestPayload, string accessToken, string subscriptionKey)
        {
            var url = UrlBuilder.Instance.GenerateValidisWebServicesUri(relativeUrl);

            var request = new HttpRequestMessage(HttpMethod.Put, url)
            {
                Headers = { { "Ocp-Apim-Subscription-Key", subscriptionKey }, { HttpRequestHeader.Authorization.ToString(), "Bearer " + accessToken } },
                Content = new StringContent(validisRequestPayload, Encoding.UTF8, "application/json")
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

            // One case per base of UrlBuilder; None and GoFileRoomLotus throw when the request is
            // built.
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

                // relativeUrl has to be an absolute address here, or new Uri throws.
                case BaseUrlType.InfloAbsolute:
                    url = new Uri(relativeUrl);
                    break;

                case BaseUrlType.ApigeeWebServices:
                    url = UrlBuilder.Instance.GenerateApigeeRestUri(relativeUrl);
                    break;

                case BaseUrlType.ApigeeAuthentication:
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
                case BaseUrlType.MELBETIXWeb:
                    url = UrlBuilder.Instance.GenerateMELBETIXWebUri(relativeUrl);
                    break;
                case BaseUrlType.ValidisWebServices:
                    url = UrlBuilder.Instance.GenerateValidisWebServicesUri(relativeUrl);
                    break;
                case BaseUrlType.MELBETIXFirmFlowApi:
                    url = UrlBuilder.Instance.GenerateMELBETIXFirmFlowApiUri(relativeUrl);
                    break;

                default:
                    throw new ArgumentException();
            }
              return (HttpWebRequest)WebRequest.Create(url);
        }

        /// <summary>
        /// abstracted factory method for generating the desired gzip stream to decompress the response stream
        /// </summary>
        /// <param name="responseStream">unziped stream to build gzip from</param>
        /// <returns>gzip stream for decompressing the responseStream</returns>
        protected override Stream GenerateGZipStream(Stream responseStream)
        {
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
            // Always throws. MELBETIXWeb has no branch here and maps to General.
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

        private void SendRequest(WebRequest request, TRequestType requestData, bool ignoreResponseContent = false)
        {
            // The body has to be written before the response is read, since ReadResponse gets the
            // response and no more can be written to the request after that.
            RestServiceSyncMethods<TRequestType>.SendRequest(request, requestData);
            // Read as string only to surface service errors; when ignoreResponseContent is true
            // the body is not deserialized.
            RestServiceSyncMethods<string>.ReadResponse(request, _baseUrlType, ignoreResponseContent);
        }
    }
}
