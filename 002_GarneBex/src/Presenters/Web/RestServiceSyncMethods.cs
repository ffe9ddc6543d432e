using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Environment;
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
    /// Synchronous helpers for one request or response type per closed generic; every failed call
    /// is rethrown as a GarneBexException tagged by service, except QuotePreferencesService, whose
    /// failures are rethrown unchanged.
    /// </summary>
    public static class RestServiceSyncMethods<TRequestOrResponseType>
    {
        /// <summary>
        /// Writes the body and closes the request stream, so headers such as ContentType must be
        /// set before this is called.
        /// </summary>
        public static void SendRequest(WebRequest request, TRequestOrResponseType requestData)
        {
            using (var requestStream = request.GetRequestStream())
            using (var writer = new StreamWriter(requestStream))
            {
                // Only this exact ContentType string gets JSON; any other value, including a
                // different casing or spacing, sends requestData.ToString().
                if (request.ContentType == "application/json; charset=utf-8")
                {
                    var serializer = new GenericJsonSerializer<TRequestOrResponseType>();
                    string json = serializer.Serialize(requestData);
                    writer.Write(json);
                }
                else
                {
                    writer.Write(requestData.ToString());
                }
            }
        }

        /// <summary>
        /// Returns default(TRequestOrResponseType) when the body is empty or whitespace, or when
        /// ignoreResponseContent is true.
        /// </summary>
        public static TRequestOrResponseType ReadResponse(WebRequest request, BaseUrlType urlType, bool ignoreResponseContent = false)
        {
            WebResponse response = GetWebResponse(request, urlType);
            TRequestOrResponseType responseContent = GetResponseContent(urlType, ignoreResponseContent, response);
            return responseContent;
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose it; the WebResponse itself is not
        /// disposed here.
        /// </summary>
        public static Stream ReadResponseStream(WebRequest request, BaseUrlType urlType)
        {
            WebResponse response;

            try
            {
                response = request.GetResponse();
            }
            catch (Exception e)
            {
                // This mapping has no ApplicationInsightsLogQueryService case, so that service
                // falls to UnknownException here but not in GetWebResponse.
                GarneBexErrorType errorType;
                switch (urlType)
                {
                    case BaseUrlType.DataMigrationService:
                        errorType = GarneBexErrorType.DataMigrationServiceException;
                        break;
                    case BaseUrlType.PolicyFinancing:
                        errorType = GarneBexErrorType.PolicyFinancingServiceException;
                        break;
                    case BaseUrlType.VolunteerBranding:
                        errorType = GarneBexErrorType.VolunteerBrandingServiceException;
                        break;
                    case BaseUrlType.Multitenant:
                        errorType = GarneBexErrorType.MultiTenantServiceException;
                        break;
                    case BaseUrlType.NetSuite:
                        errorType = GarneBexErrorType.SelfServeNetSuiteException;
                        break;
                    case BaseUrlType.ReportingService:
                        errorType = GarneBexErrorType.ReportingServiceException;
                        break;
                    case BaseUrlType.DataExtractService:
                        errorType = GarneBexErrorType.DataExtractServiceException;
                        break;
                    // QueryService and SubmissionConfigurationMaps share the DocumentARMSTAGE1
                    // error type.
                    case BaseUrlType.QueryService:
                        errorType = GarneBexErrorType.DocumentARMSTAGE1ServiceException;
                        break;
                    case BaseUrlType.SubmissionConfigurationMaps:
                        errorType = GarneBexErrorType.DocumentARMSTAGE1ServiceException;
                        break;
                    case BaseUrlType.SubmissionPipeline:
                        errorType = GarneBexErrorType.SubmissionPipelineServiceException;
                        break;
                    case BaseUrlType.DocumentARMSTAGE1:
                        errorType = GarneBexErrorType.DocumentARMSTAGE1ServiceException;
                        break;
                    case BaseUrlType.Presentation:
                        errorType = GarneBexErrorType.PresentationServiceException;
                        break;
                    case BaseUrlType.Service:
                        errorType = GarneBexErrorType.ServiceException;
                        break;
                    default:
                        errorType = GarneBexErrorType.UnknownException;
                        break;
                }

                // The switch runs first but its result is discarded for this service, which sees
                // the raw exception.
                if (urlType == BaseUrlType.QuotePreferencesService)
                {
                    throw e;
                }

                throw new GarneBexException(
                    new GarneBexError(errorType, e, $"Url: {request.RequestUri.AbsoluteUri}, Message: {e.Message}"));
            }

            return response.GetResponseStream();
        }

        /// <summary>
        /// Headers are read after the content, so the response object stays readable after its body
        /// stream has been disposed.
        /// </summary>
        public static TRequestOrResponseType ReadResponseWithHeaders(WebRequest request, BaseUrlType urlType,
            out Dictionary<string, string> responseHeaders, bool ignoreResponseContent = false)
        {
            WebResponse response = GetWebResponse(request, urlType);
            TRequestOrResponseType responseContent = GetResponseContent(urlType, ignoreResponseContent, response);
            GetResponseHeaders(response, out responseHeaders);
            return responseContent;
        }

        /// <summary>
        /// Never returns null: either GetResponse succeeds or an exception is thrown.
        /// </summary>
        private static WebResponse GetWebResponse(WebRequest request, BaseUrlType urlType)
        {
            WebResponse response = null;
            try
            {
                response = request.GetResponse();
            }
            catch (Exception e)
            {
                GarneBexErrorType errorType;
                switch (urlType)
                {
                    case BaseUrlType.DataMigrationService:
                        errorType = GarneBexErrorType.DataMigrationServiceException;
                        break;
                    case BaseUrlType.PolicyFinancing:
                        errorType = GarneBexErrorType.PolicyFinancingServiceException;
                        break;
                    case BaseUrlType.VolunteerBranding:
                        errorType = GarneBexErrorType.VolunteerBrandingServiceException;
                        break;
                    case BaseUrlType.Multitenant:
                        errorType = GarneBexErrorType.MultiTenantServiceException;
                        break;
                    case BaseUrlType.NetSuite:
                        errorType = GarneBexErrorType.SelfServeNetSuiteException;
                        break;
                    case BaseUrlType.ReportingService:
                        errorType = GarneBexErrorType.ReportingServiceException;
                        break;
                    case BaseUrlType.DataExtractService:
                        errorType = GarneBexErrorType.DataExtractServiceException;
                        break;
                    case BaseUrlType.ApplicationInsightsLogQueryService:
                        errorType = GarneBexErrorType.ApplicationInsightsLogQueryParsingError;
                        break;
                    case BaseUrlType.QueryService:
                        errorType = GarneBexErrorType.DocumentARMSTAGE1ServiceException;
                        break;
                    case BaseUrlType.SubmissionConfigurationMaps:
                        errorType = GarneBexErrorType.DocumentARMSTAGE1ServiceException;
                        break;
                    case BaseUrlType.SubmissionPipeline:
                        errorType = GarneBexErrorType.SubmissionPipelineServiceException;
                        break;
                    case BaseUrlType.DocumentARMSTAGE1:
                        errorType = GarneBexErrorType.DocumentARMSTAGE1ServiceException;
                        break;
                    case BaseUrlType.Presentation:
                        errorType = GarneBexErrorType.PresentationServiceException;
                        break;
                    case BaseUrlType.Service:
                        errorType = GarneBexErrorType.ServiceException;
                        break;
                    default:
                        errorType = GarneBexErrorType.UnknownException;
                        break;
                }

                // Only WebException can carry an HTTP response, so 401 and 403 are detected only
                // on that path.
                var webEx = e as WebException;

                if (webEx != null)
                {
                    // Disposing the error response releases its connection before the throw,
                    // whichever branch throws.
                    using (var errResp = webEx.Response)
                    {
                        // The cast runs before the null check; it is only dereferenced once
                        // errResp is known to be non-null.
                        var httpResponse = (HttpWebResponse)errResp;
                        // 401 and 403 override the per-service error type, and they take
                        // precedence over the QuotePreferencesService passthrough.
                        if (errResp != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            var response2 = new HttpResponseMessage(HttpStatusCode.Unauthorized);
                            errorType = GarneBexErrorType.Unauthorized;

                            throw new GarneBexException(
                                new GarneBexError(errorType, e, $"Url: {request.RequestUri.AbsoluteUri}, Message: {e.Message}"));
                        }
                        else if (errResp != null && httpResponse.StatusCode == HttpStatusCode.Forbidden)
                        {
                            var response2 = new HttpResponseMessage(HttpStatusCode.Forbidden);
                            errorType = GarneBexErrorType.Forbidden;

                            throw new GarneBexException(
                                new GarneBexError(errorType, e, $"Url: {request.RequestUri.AbsoluteUri}, Message: {e.Message}"));
                        }
                        // For every other status, such as 404 or 500, the service-specific error
                        // type from the switch is used.
                        if (urlType == BaseUrlType.QuotePreferencesService)
                        {
                            throw e;
                        }

                        throw new GarneBexException(
                            new GarneBexError(errorType, e, $"Url: {request.RequestUri.AbsoluteUri}, Message: {e.Message}"));
                    }
                }
                else
                {
                    if (urlType == BaseUrlType.QuotePreferencesService)
                    {
                        throw e;
                    }

                    throw new GarneBexException(
                        new GarneBexError(errorType, e, $"Url: {request.RequestUri.AbsoluteUri}, Message: {e.Message}"));
                }
            }

            return response;
        }

        /// <summary>
        /// The whole body is read into memory before deserializing, so very large replies cost a
        /// full string.
        /// </summary>
        private static TRequestOrResponseType GetResponseContent(BaseUrlType urlType, bool ignoreResponseContent,
            WebResponse response)
        {
            var responseContent = default(TRequestOrResponseType);
            using (Stream responseStream = response.GetResponseStream())
            {
                string responseStr = string.Empty;

                // Only a Content-Encoding of exactly "gzip" is decompressed; "deflate" or a list
                // like "gzip, br" is read as plain text.
                responseStr = ReadStreamContent(response.Headers["Content-Encoding"] == "gzip", responseStream);                               

                // The service marks a reported error with this header even on a successful status,
                // so it must be checked before the body is parsed as TRequestOrResponseType.
                bool errorHeaderWasSet = response.Headers["Engagement-Manager-Error"] == "true";
                // For these two services a string type parameter returns the raw text, skipping
                // JSON parsing and the error header check.
                if (typeof(TRequestOrResponseType) == typeof(string)
                    && (urlType == BaseUrlType.StaticDataApplicationErrorLogging ||
                        urlType == BaseUrlType.DataMigrationAutomation))
                {
                    responseContent = (TRequestOrResponseType)(object)responseStr;
                }
                else
                {
                    responseContent = ReadJsonContent(responseStr, urlType, errorHeaderWasSet, ignoreResponseContent);
                }
            }

            return responseContent;
        }

        /// <summary>
        /// Always yields exactly one entry; a missing or empty header becomes "false", so callers
        /// can index it without a key check.
        /// </summary>
        private static void GetResponseHeaders(WebResponse response, out Dictionary<string, string> responseHeaders)
        {
            responseHeaders = new Dictionary<string, string>();
            string FetchedFromMELBETIX = response.Headers["Data-Fetched-From-MELBETIX"];
            if (!string.IsNullOrEmpty(FetchedFromMELBETIX))
                responseHeaders.Add("Data-Fetched-From-MELBETIX", FetchedFromMELBETIX);
            else
                responseHeaders.Add("Data-Fetched-From-MELBETIX", "false");
        }

        /// <summary>
        /// StreamReader detects the encoding from a byte order mark and otherwise assumes UTF-8.
        /// </summary>
        private static string ReadStreamContent(bool isGZipCompressed, Stream responseStream)
        {
                string responseStr;
                if (isGZipCompressed)
                {
                    using (var decompressionStream = new GZipStream(responseStream, CompressionMode.Decompress))
                    {
                        responseStr = new StreamReader(decompressionStream).ReadToEnd();
                    }
                }
                else
                {
                    using (var reader = new StreamReader(responseStream))
                    {
                        responseStr = reader.ReadToEnd();
                    }
                }

            return responseStr;
        }

        private static TRequestOrResponseType ReadJsonContent(string content, BaseUrlType urlType, bool errorHeaderWasSet, bool ignoreResponseContent = false)
        {
            TRequestOrResponseType responseContent = default(TRequestOrResponseType);

            // An empty body, or ignoreResponseContent, returns the default value even if the error
            // header was set.
            if (!string.IsNullOrWhiteSpace(content) && !ignoreResponseContent)
            {
                if (errorHeaderWasSet)
                {
                    var errorSerializer = new GenericJsonSerializer<GarneBexError>();
                    // Only these two services return a body in the GarneBexError shape; for others
                    // the body is discarded and a generic error is thrown.
                    if (urlType == BaseUrlType.Presentation || urlType == BaseUrlType.Service)
                    {
                        GarneBexError errorResponse = null;
                        try
                        {
                            // If the error body itself is not valid JSON, the parse failure
                            // becomes the inner exception of an UnknownException.
                            errorResponse = errorSerializer.Deserialize(content);
                        }
                        catch (Exception e)
                        {
                            errorResponse = new GarneBexError(GarneBexErrorType.UnknownException, e, null);
                        }
                        // Thrown outside the try so that this exception is not caught and
                        // rewrapped by the catch above.
                        throw new GarneBexException(errorResponse);
                    }
                    else
                    {
                        throw new GarneBexException(new GarneBexError(GarneBexErrorType.UnknownException, new Exception("There was a problem deserializing the error message."), null));
                    }
                }
                else
                {
                    var objSerializer = new GenericJsonSerializer<TRequestOrResponseType>();

                    try
                    {
                        // Any parse failure, including a type mismatch, surfaces as
                        // UnknownException with the parser's exception inside.
                        responseContent = objSerializer.Deserialize(content);
                    }
                    catch (Exception e)
                    {
                        throw new GarneBexException(new GarneBexError(GarneBexErrorType.UnknownException, e, null));
                    }
                }
            }

            return responseContent;
        }
    }
}
