/*
 * Wraps an HttpClient to call a web API whose payloads are data-contract serialized as JSON, XML
 * or binary. Every constructor chains to the one taking a handler, base URI and authorization
 * header, so the base URI is normalized and the client is built in one place. The per-verb Get,
 * Post, Put and Delete helpers are thin wrappers over HttpRequest, HttpRequestStream and
 * HttpRequestObject, which set the Content-Type and Accept headers from a DataFormat. Non-success
 * responses go through ParseErrInfo, which turns the error body into an exception. Synchronous
 * helpers block on the async core with Wait or Result, so failures reach callers wrapped in
 * AggregateException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using TelviTix;
using WebApi.Client.Http;

namespace WebApi.Client.Http
{
    /// <summary>
    /// TError must be an ExceptionResponse of itself with a parameterless constructor, so
    /// ParseErrInfo can build it from the error body and ask it for the exception to throw.
    /// </summary>
    public class DataContractClientBase<TError> : IDisposable where TError : ExceptionResponse<TError>, new()
    {
        /// <summary>
        /// Shared by every request and released only by Dispose(true), so derived classes must not
        /// dispose it themselves.
        /// </summary>
        protected HttpClient http;

        bool disposed;

        /// <summary>
        /// The Basic header is sent only when both userName and password are non-null. Otherwise
        /// the header is null and no Authorization header is set. The credentials are the ASCII
        /// bytes of userName + ":" + password, encoded by Tools.ToBase64String.
        /// </summary>
        public DataContractClientBase(HttpMessageHandler handler, string baseUri, string userName, string password)
            : this(handler, baseUri, userName == null || password == null ? null
                          : new AuthenticationHeaderValue("Basic", Tools.ToBase64String(Encoding.ASCII.GetBytes(userName + ":" + password))))
        {
        }

        public DataContractClientBase(string baseUri, string userName, string password)
            : this(new HttpClientHandler(), baseUri, userName, password)
        {
        }

        /// <summary>
        /// DataFormat.Detect means the format is chosen per type in HttpRequest&lt;T&gt; and
        /// HttpRequestObject.
        /// </summary>
        protected DataFormat defaultDataFormat = DataFormat.Xml;
        protected string baseUri = null;

        public DataContractClientBase(HttpMessageHandler handler, string baseUri, AuthenticationHeaderValue authorizationHeader)
        {
            // TrimEnd removes every trailing slash before one is added back, so callers may pass
            // the base with or without one. A null baseUri throws here.
            this.baseUri = baseUri.TrimEnd('/') + "/";
            http = new HttpClient(handler);
            // With a null header, any Authorization default already on the client stays as it is.
            if (authorizationHeader != null)
                http.DefaultRequestHeaders.Authorization = authorizationHeader;
            Debug.Print("Se creó el objeto Http.");
        }

        public DataContractClientBase(string baseUri, AuthenticationHeaderValue authorizationHeader)
            : this(new HttpClientHandler(), baseUri, authorizationHeader)
        {

        }

        /// <summary>
        /// Builds the exception to throw for a failed response. A 401 is checked first, so its body
        /// is never read. An empty body, or a media type other than JSON or XML, yields an
        /// ApplicationException carrying the reason phrase.
        /// </summary>
        protected virtual async Task<Exception> ParseErrInfo(HttpResponseMessage response)
        {
            using (Stream errStream = await response.Content.ReadAsStreamAsync())
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                    return new UnauthorizedAccessException(response.ReasonPhrase);
                else if (errStream != null && errStream.Length > 0)
                {
                    if ("application/json" == response.Content.Headers.ContentType.MediaType)
                    {
                        // The JSON body is expected to be a single JSON string whose value is the
                        // XML text of TError. It is unwrapped to that string before being parsed.
                        DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(string));
                        using (MemoryStream xmlStream = ((string)jsonSerializer.ReadObject(errStream)).ToStream())
                        {
                            TError error = SettingsBase<TError>.Create(xmlStream);
                            return error.CreateException();
                        }
                    }
                    else if ("application/xml" == response.Content.Headers.ContentType.MediaType)
                    {
                        // Intenta parsear como si fuera un error del servidor.
                        string errInfo = errStream.ReadAllText();
                        // A body beginning with "<string " is a data-contract serialized string
                        // wrapping the real error XML. ReadAllText has moved the position, so the
                        // stream is rewound before it is deserialized again.
                        if (errInfo.StartsWith("<string "))
                        {
                            errStream.Position = 0;
                            errInfo = (string)new DataContractSerializer(typeof(string)).ReadObject(errStream);
                        }
                        // Otherwise the body text itself is taken as the TError XML.
                        using (MemoryStream xmlStream = errInfo.ToStream())
                        {
                            TError error = SettingsBase<TError>.Create(xmlStream);
                            return error.CreateException();
                        }
                    }
                    else
                        return new ApplicationException(response.ReasonPhrase);
                }
                else
                    return new ApplicationException(response.ReasonPhrase);
            }
        }
        /// <summary>
        /// Sends a stream with no response body expected. A null input throws ArgumentNullException
        /// before any request is made.
        /// </summary>
        protected virtual async Task HttpRequest(HttpMethod method, string uri, Stream input, DataFormat inputFormat)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            else if (input.CanSeek)
                input.Position = 0;
            // Seekable inputs were rewound above, so a stream just filled by serialization is sent
            // from its start rather than from its end.
            using (HttpRequestMessage request = new HttpRequestMessage(method, this.baseUri + uri) { Content = new StreamContent(input) })
            {
                // Only Json, Xml and Binary map to a media type. Detect or any other value throws
                // NotImplementedException, so callers must resolve Detect first.
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/" +
                    (inputFormat == DataFormat.Json ? "json" :
                     inputFormat == DataFormat.Xml ? "xml" :
                     inputFormat == DataFormat.Binary ? "octet-stream" : throw new NotImplementedException()));
                HttpResponseMessage response = await http.SendAsync(request).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw await ParseErrInfo(response);
            }
        }
        /// <summary>
        /// Serializes input in memory and sends it. Wait blocks until the send completes, so the
        /// MemoryStream is not disposed while the request is still reading it.
        /// </summary>
        protected virtual void HttpRequest<T>(HttpMethod method, string uri, T input)
        {
            // With DataFormat.Detect, types marked [DataContract] are sent as JSON and all other
            // types as XML.
            DataFormat inputFormat = defaultDataFormat == DataFormat.Detect ?
                   (typeof(T).GetCustomAttribute<System.Runtime.Serialization.DataContractAttribute>() != null ? DataFormat.Json : DataFormat.Xml) :
                   defaultDataFormat;
            using (Stream stream = new MemoryStream())
            {
                DataContractSerialization.Serialize(stream, inputFormat, input);
                HttpRequest(method, uri, stream, inputFormat).Wait();
            }
        }
        /// <summary>
        /// Sends a request with no body and throws the parsed error on a non-success status.
        /// </summary>
        protected virtual async Task HttpRequest(HttpMethod method, string uri)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(method, this.baseUri + uri))
            {
                HttpResponseMessage response = await http.SendAsync(request).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw await ParseErrInfo(response);
            }
        }
        /// <summary>
        /// Unlike the other helpers, this never throws for an error status. It returns the code,
        /// for example 404, for the caller to inspect.
        /// </summary>
        protected virtual async Task<HttpStatusCode> HttpRequestStatus(HttpMethod method, string uri)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(method, this.baseUri + uri))
            {
                HttpResponseMessage response = await http.SendAsync(request).ConfigureAwait(false);
                return response.StatusCode;
            }
        }
        /// <summary>
        /// With an input, any method is allowed and both headers are set. A null inputFormat falls
        /// to NotImplementedException, because it matches no case. Without an input only GET is
        /// accepted; any other method throws ArgumentNullException.
        /// </summary>
        protected virtual async Task<Stream> HttpRequestStream(HttpMethod method, string uri, Stream input, DataFormat? inputFormat, DataFormat outputFormat)
        {
            if (input != null)
            {
                if (input.CanSeek)
                    input.Position = 0;
                using (HttpRequestMessage request = new HttpRequestMessage(method, this.baseUri + uri) { Content = new StreamContent(input) })
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/" +
                        (outputFormat == DataFormat.Json ? "json" :
                         outputFormat == DataFormat.Xml ? "xml" :
                         outputFormat == DataFormat.Binary ? "octet-stream" : throw new NotImplementedException())));
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/" +
                        (inputFormat == DataFormat.Json ? "json" :
                         inputFormat == DataFormat.Xml ? "xml" :
                         inputFormat == DataFormat.Binary ? "octet-stream" : throw new NotImplementedException()));
                    HttpResponseMessage response = await http.SendAsync(request).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        throw await ParseErrInfo(response);
                    // The returned stream is the response content, and disposing it is the
                    // caller's job.
                    return await response.Content.ReadAsStreamAsync();
                }
            }
            else if (method == HttpMethod.Get)
            {
                using (HttpRequestMessage request = new HttpRequestMessage(method, this.baseUri + uri))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/" +
                        (outputFormat == DataFormat.Json ? "json" :
                         outputFormat == DataFormat.Xml ? "xml" :
                         outputFormat == DataFormat.Binary ? "octet-stream" : throw new NotImplementedException())));
                    HttpResponseMessage response = await http.SendAsync(request).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        throw await ParseErrInfo(response);
                    return await response.Content.ReadAsStreamAsync();
                }
            }
            else
                throw new ArgumentNullException("input");
        }
        /// <summary>
        /// The response format follows T when defaultDataFormat is Detect. For example, a
        /// [DataContract] type is requested and read as JSON, and any other type as XML.
        /// </summary>
        protected virtual T HttpRequestObject<T>(HttpMethod method, string uri, Stream input, DataFormat? inputFormat)
        {
            DataFormat outputFormat = defaultDataFormat == DataFormat.Detect ?
                   (typeof(T).GetCustomAttribute<System.Runtime.Serialization.DataContractAttribute>() != null ? DataFormat.Json : DataFormat.Xml) :
                   defaultDataFormat;
            // Result blocks until the whole request finishes, and the stream is disposed as soon
            // as deserialization returns.
            using (Stream stream = HttpRequestStream(method, uri, input, inputFormat, outputFormat).Result)
                return DataContractSerialization.Deserialize<T>(stream, outputFormat);
        }
        /// <summary>
        /// With Detect, the request format follows T2 and the response format follows T1, so a
        /// request may go out as XML and be read back as JSON.
        /// </summary>
        protected virtual T1 HttpRequestObject<T1, T2>(HttpMethod method, string uri, T2 input)
        {
            DataFormat inputFormat = defaultDataFormat == DataFormat.Detect ?
                    (typeof(T2).GetCustomAttribute<System.Runtime.Serialization.DataContractAttribute>() != null ? DataFormat.Json : DataFormat.Xml) :
                    defaultDataFormat;
            using (MemoryStream stream = new MemoryStream())
            {
                DataContractSerialization.Serialize(stream, inputFormat, input);
                // HttpRequestStream rewinds the stream, so the serialized bytes are sent from
                // their start.
                return HttpRequestObject<T1>(method, uri, stream, inputFormat);
            }
        }
        protected virtual Stream HttpGetStream(string uri, Stream input, DataFormat inputFormat, DataFormat outputFormat)
            => HttpRequestStream(HttpMethod.Get, uri, input, inputFormat, outputFormat).Result;
        protected virtual Stream HttpGetStream(string uri, DataFormat outputFormat)
            => HttpRequestStream(HttpMethod.Get, uri, null, null, outputFormat).Result;
        /// <summary>
        /// GetStringAsync raises HttpRequestException on an error status, so ParseErrInfo is not
        /// used and TError is never built here.
        /// </summary>
        protected virtual async Task<string> HttpGetString(string uri)
        {
            return await http.GetStringAsync(this.baseUri + uri).ConfigureAwait(false);
        }
        protected virtual T HttpGetObject<T>(string uri, Stream input, DataFormat inputFormat)
            => HttpRequestObject<T>(HttpMethod.Get, uri, input, inputFormat);
        protected virtual T HttpGetObject<T>(string uri)
            => HttpRequestObject<T>(HttpMethod.Get, uri, null, null);
        protected virtual T1 HttpGetObject<T1, T2>(string uri, T2 input)
            => HttpRequestObject<T1, T2>(HttpMethod.Get, uri, input);
        protected virtual Stream HttpPostStream(string uri, Stream input, DataFormat inputFormat, DataFormat outputFormat)
            => HttpRequestStream(HttpMethod.Post, uri, input, inputFormat, outputFormat).Result;
        /// <summary>
        /// Xml is passed only to fill the Accept header, and the response body is discarded.
        /// </summary>
        protected virtual void HttpPostStream(string uri, Stream input, DataFormat inputFormat)
            => _ = HttpRequestStream(HttpMethod.Post, uri, input, inputFormat, DataFormat.Xml).Result;
        protected virtual T HttpPostStream<T>(string uri, Stream input, DataFormat inputFormat)
            => HttpRequestObject<T>(HttpMethod.Post, uri, input, inputFormat);
        protected virtual T1 HttpPostObject<T1, T2>(string uri, T2 input)
            => HttpRequestObject<T1, T2>(HttpMethod.Post, uri, input);
        protected virtual void HttpPostObject<T>(string uri, T input)
            => HttpRequest(HttpMethod.Post, uri, input);
        protected virtual void HttpPostRequest(string uri)
            => HttpRequest(HttpMethod.Post, uri).Wait();
        protected virtual Stream HttpPutStream(string uri, Stream input, DataFormat inputFormat, DataFormat outputFormat)
            => HttpRequestStream(HttpMethod.Put, uri, input, inputFormat, outputFormat).Result;
        /// <summary>
        /// As with the POST version, the Xml output format only sets Accept and the response is
        /// ignored.
        /// </summary>
        protected virtual void HttpPutStream(string uri, Stream input, DataFormat inputFormat)
            => _ = HttpRequestStream(HttpMethod.Put, uri, input, inputFormat, DataFormat.Xml).Result;
        protected virtual T HttpPutStream<T>(string uri, Stream input, DataFormat inputFormat)
            => HttpRequestObject<T>(HttpMethod.Put, uri, input, inputFormat);
        protected virtual T1 HttpPutObject<T1, T2>(string uri, T2 input)
            => HttpRequestObject<T1, T2>(HttpMethod.Put, uri, input);
        protected virtual void HttpPutObject<T>(string uri, T input)
            => HttpRequest(HttpMethod.Put, uri, input);
        protected virtual void HttpPutRequest(string uri)
            => HttpRequest(HttpMethod.Put, uri).Wait();
        protected virtual Stream HttpDeleteStream(string uri, Stream input, DataFormat inputFormat, DataFormat outputFormat)
            => HttpRequestStream(HttpMethod.Delete, uri, input, inputFormat, outputFormat).Result;
        protected virtual T HttpDeleteStream<T>(string uri, Stream input, DataFormat inputFormat)
            => HttpRequestObject<T>(HttpMethod.Delete, uri, input, inputFormat);
        protected virtual T1 HttpDeleteObject<T1, T2>(string uri, T2 input)
            => HttpRequestObject<T1, T2>(HttpMethod.Delete, uri, input);
        protected virtual void HttpDeleteObject<T>(string uri, T input)
            => HttpRequest(HttpMethod.Delete, uri, input);
        protected virtual void HttpDeleteRequest(string uri)
            => HttpRequest(HttpMethod.Delete, uri).Wait();
        /// <summary>
        /// The disposed flag makes repeated calls harmless. The HttpClient is released only on the
        /// disposing path, not when called with false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                    http.Dispose();
                disposed = true;
            }
        }
        public virtual void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released the client, so there is nothing left for a
            // finalizer in a derived class to clean up.
            GC.SuppressFinalize(this);
        }
    }
}
