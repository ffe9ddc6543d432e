/*
 * Sends one request body and reads the reply for a single payload type over WebRequest, mapping
 * every failure to GarneBexException. SendRequest writes JSON or plain text into the request
 * stream, and for a request with a body it has to run before any read call, because GetResponse
 * sends the request. ReadResponse and ReadResponseWithHeaders both run GetWebResponse, then
 * GetResponseContent, which decompresses through ReadStreamContent and parses or raises through
 * ReadJsonContent. ReadResponseStream skips parsing and hands back the raw stream. The class holds
 * no state; everything passes through arguments.
 */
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
    /// is rethrown as a GarneBexException.
    /// </summary>
    public static class RestServiceSyncMethods<TRequestOrResponseType>
    {
        /// <summary>
        /// The content type is matched by exact string equality, so "application/json" with no
        /// charset, or different casing, takes the ToString branch instead of JSON serialization.
        /// </summary>
        public static void SendRequest(WebRequest request, TRequestOrResponseType requestData)
        {
            // Disposing the writer flushes it and closes the request stream, which completes the
            // body before the response is requested.
            using (var requestStream = request.GetRequestStream())
            using (var writer = new StreamWriter(requestStream))
            {
                if (request.ContentType == "application/json; charset=utf-8")
                {
                    var serializer = new GenericJsonSerializer<TRequestOrResponseType>();
                    string json = serializer.Serialize(requestData);
                    writer.Write(json);
                }
                else
                {
                    // For a null reference value of requestData, this ToString call throws
                    // NullReferenceException before anything is written.
                    writer.Write(requestData.ToString());
                }
            }
        }

        /// <summary>
        /// The response stream is fully read and disposed inside GetResponseContent; with
        /// ignoreResponseContent set the result is the type's default unless the server flags an
        /// error.
        /// </summary>
        public static TRequestOrResponseType ReadResponse(WebRequest request, BaseUrlType urlType, bool ignoreResponseContent = false)
        {
            WebResponse response = GetWebResponse(request, urlType);
            TRequestOrResponseType responseContent = GetResponseContent(urlType, ignoreResponseContent, response);
            return responseContent;
        }

        /// <summary>
        /// The returned stream stays open and belongs to the caller, who must dispose it. Any
        /// failure, including 401 or 403, becomes General here, unlike GetWebResponse.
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
                // A failure is reported as a general error whatever the service.
                GarneBexErrorType errorType = GarneBexErrorType.General;

                throw new GarneBexException(
                    new GarneBexError(errorType, e, $"Url: {request.RequestUri.AbsoluteUri}, Message: {e.Message}"));
            }

            return response.GetResponseStream();
        }

        /// <summary>
        /// Content is parsed before headers are read, so a flagged or unparseable body throws
        /// before responseHeaders is filled.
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
        /// Returns only on success; every failure path below throws.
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
                GarneBexErrorType errorType = GarneBexErrorType.General;

                // A failure that is not a WebException skips the status checks and becomes
                // General.
                var webEx = e as WebException;

                if (webEx != null)
                {
                    // A WebException without a response, such as a timeout or name-resolution
                    // failure, gives null here; using accepts null and both status branches are
                    // skipped.
                    using (var errResp = webEx.Response)
                    {
                        var httpResponse = (HttpWebResponse)errResp;
                        // 401 and 403 override the general error type, so callers can sign in again.
                        if (errResp != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            var response2 = new HttpResponseMessage(HttpStatusCode.Unauthorized);
                            // Status 401 becomes InvalidAuthenticationGuid, while 403 below
                            // becomes UserAuthenticationFailed.
                            errorType = GarneBexErrorType.InvalidAuthenticationGuid;

                            throw new GarneBexException(
                                new GarneBexError(errorType, e, $"Url: {request.RequestUri.AbsoluteUri}, Message: {e.Message}"));
                        }
                        else if (errResp != null && httpResponse.StatusCode == HttpStatusCode.Forbidden)
                        {
                            var response2 = new HttpResponseMessage(HttpStatusCode.Forbidden);
                            errorType = GarneBexErrorType.UserAuthenticationFailed;

                            throw new GarneBexException(
                                new GarneBexError(errorType, e, $"Url: {request.RequestUri.AbsoluteUri}, Message: {e.Message}"));
                        }
                        // Every other status, such as 404 or 500, is a general error.
                        throw new GarneBexException(
                            new GarneBexError(errorType, e, $"Url: {request.RequestUri.AbsoluteUri}, Message: {e.Message}"));
                    }
                }
                else
                {
                    throw new GarneBexException(
                        new GarneBexError(errorType, e, $"Url: {request.RequestUri.AbsoluteUri}, Message: {e.Message}"));
                }
            }

            // Reached only when GetResponse succeeded, so the value is never null here.
            return response;
        }

        private static TRequestOrResponseType GetResponseContent(BaseUrlType urlType, bool ignoreResponseContent,
            WebResponse response)
        {
            var responseContent = default(TRequestOrResponseType);
            using (Stream responseStream = response.GetResponseStream())
            {
                string responseStr = string.Empty;

                // Only the exact value "gzip" triggers decompression; a missing header gives null
                // and the body is read as plain text.
                responseStr = ReadStreamContent(response.Headers["Content-Encoding"] == "gzip", responseStream);                               

                // The flag is true only for the exact header value "true"; a missing header or
                // "True" leaves it false.
                bool errorHeaderWasSet = response.Headers["Engagement-Manager-Error"] == "true";
                responseContent = ReadJsonContent(responseStr, urlType, errorHeaderWasSet, ignoreResponseContent);
            }

            return responseContent;
        }

        private static void GetResponseHeaders(WebResponse response, out Dictionary<string, string> responseHeaders)
        {
            // The dictionary always holds exactly this one key; a missing or empty header is
            // stored as "false", otherwise the value is copied as sent.
            responseHeaders = new Dictionary<string, string>();
            string FetchedFromMELBETIX = response.Headers["Data-Fetched-From-MELBETIX"];
            if (!string.IsNullOrEmpty(FetchedFromMELBETIX))
                responseHeaders.Add("Data-Fetched-From-MELBETIX", FetchedFromMELBETIX);
            else
                responseHeaders.Add("Data-Fetched-From-MELBETIX", "false");
        }

        /// <summary>
        /// StreamReader decodes as UTF-8 unless a byte order mark says otherwise, whatever charset
        /// the Content-Type header names.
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

        /// <summary>
        /// Takes the decompressed body text and either returns a parsed value, returns the default,
        /// or throws; it never returns normally when the error flag is set and the body has text.
        /// </summary>
        private static TRequestOrResponseType ReadJsonContent(string content, BaseUrlType urlType, bool errorHeaderWasSet, bool ignoreResponseContent = false)
        {
            TRequestOrResponseType responseContent = default(TRequestOrResponseType);

            // An empty body returns the default value; ignoreResponseContent skips the body but not
            // a reported error.
            if (!string.IsNullOrWhiteSpace(content) && (errorHeaderWasSet || !ignoreResponseContent))
            {
                // The server's own GarneBexError is thrown unchanged, so its error type, such as
                // an authentication type, reaches the caller as sent rather than as General.
                if (errorHeaderWasSet)
                {
                    var errorSerializer = new GenericJsonSerializer<GarneBexError>();
                    GarneBexError errorResponse = null;
                    try
                    {
                        // If the error body itself is not valid JSON, the parse failure
                        // becomes the inner exception of a general error.
                        errorResponse = errorSerializer.Deserialize(content);
                    }
                    catch (Exception e)
                    {
                        // The message is null because no server text could be recovered from the
                        // unparseable body.
                        errorResponse = new GarneBexError(GarneBexErrorType.General, e, null);
                    }
                    throw new GarneBexException(errorResponse);
                }
                else
                {
                    // The body is parsed straight into the payload type; the error header is the
                    // only signal that it holds an error object instead.
                    var objSerializer = new GenericJsonSerializer<TRequestOrResponseType>();

                    try
                    {
                        // Any parse failure, including a type mismatch, surfaces as
                        // General with the parser's exception inside.
                        responseContent = objSerializer.Deserialize(content);
                    }
                    catch (Exception e)
                    {
                        throw new GarneBexException(new GarneBexError(GarneBexErrorType.General, e, null));
                    }
                }
            }

            // The default is null for reference types and zero-valued for value types, so callers
            // cannot tell an empty body from an ignored one.
            return responseContent;
        }
    }
}
