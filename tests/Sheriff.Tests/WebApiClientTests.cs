/*
 * Tests DataContractClientBase through TestClient. A ReplyHandler stands in for the network, so
 * each test builds the HTTP reply and inspects the request the client sent. One test checks the
 * request's URI, method, Basic credentials and XML body, plus the echoed round trip of a
 * QueryInfo. The others check that error replies surface, after TrySimplify, as
 * ApplicationException or UnauthorizedAccessException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DataAccess;
using TelviTix;
using WebApi.Client.Http;
using Xunit;

namespace Sheriff.Tests
{
    public class TestError : ExceptionResponse<TestError>
    {
        /// <summary>
        /// Only Message and ExceptionMessage are copied. The error test expects ExceptionMessage's
        /// text to become the thrown exception's message.
        /// </summary>
        protected override void CopyFrom(TestError obj)
        {
            Message = obj.Message;
            ExceptionMessage = obj.ExceptionMessage;
        }
    }

    /// <summary>
    /// Answers every request with the reply the test builds, and keeps the last request.
    /// </summary>
    public class ReplyHandler : HttpMessageHandler
    {
        public Func<HttpRequestMessage, string, HttpResponseMessage> Reply;
        public HttpRequestMessage Request;
        public string Body;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Request = request;
            // The body is read before the reply is built, so an echoing Reply can send it back. A
            // request without content gives null.
            Body = request.Content == null ? null : await request.Content.ReadAsStringAsync();
            // Reply must be set before the first request is sent.
            return Reply(request, Body);
        }
    }

    public class TestClient : DataContractClientBase<TestError>
    {
        /// <summary>
        /// The trailing slash on the base address lets "sql/echo" append to it, giving the URI
        /// asserted below.
        /// </summary>
        public TestClient(HttpMessageHandler handler) : base(handler, "http://sheriff.test/api/", "user", "pwd") { }

        /// <summary>
        /// Sending and receiving the same type lets an echoed body deserialize back into an equal
        /// QueryInfo.
        /// </summary>
        public QueryInfo Post(QueryInfo query) => HttpPostObject<QueryInfo, QueryInfo>("sql/echo", query);
    }

    public class WebApiClientTests
    {
        static HttpResponseMessage Xml(string xml, HttpStatusCode status = HttpStatusCode.OK) =>
            new HttpResponseMessage(status) { Content = new StringContent(xml, Encoding.UTF8, "application/xml") };

        [Fact]
        public void PostsAndReadsDataContractXmlWithBasicAuthentication()
        {
            var handler = new ReplyHandler { Reply = (request, body) => Xml(body) };
            var reply = new TestClient(handler).Post(new QueryInfo("SELECT 1 WHERE A = @a", new[] { "@a" }, new object[] { 5 }));

            Assert.Equal("http://sheriff.test/api/sql/echo", handler.Request.RequestUri.ToString());
            Assert.Equal(HttpMethod.Post, handler.Request.Method);
            Assert.Equal("Basic", handler.Request.Headers.Authorization.Scheme);
            // The Basic parameter is the base64 of "user:pwd", the credentials given to the base
            // constructor.
            Assert.Equal("user:pwd", Encoding.ASCII.GetString(Convert.FromBase64String(handler.Request.Headers.Authorization.Parameter)));
            Assert.Equal("application/xml", handler.Request.Content.Headers.ContentType.MediaType);
            Assert.StartsWith("<QueryInfo ", handler.Body);
            Assert.Equal("SELECT 1 WHERE A = @a", reply.Query);
            Assert.Equal(new object[] { 5 }, reply.ParamValues);
        }

        [Theory]
        [InlineData("application/xml")]
        [InlineData("application/json")]
        [InlineData("wrapped")]
        public void ErrorBodiesBecomeTheServersException(string kind)
        {
            const string error = "<TestError><Message>Error</Message><ExceptionMessage>No existe la actividad.</ExceptionMessage></TestError>";
            var handler = new ReplyHandler
            {
                Reply = (request, body) => kind switch
                {
                    "application/json" => new HttpResponseMessage(HttpStatusCode.BadRequest) { Content = new StringContent("\"" + error.Replace("/", "\\/") + "\"", Encoding.UTF8, kind) },
                    "wrapped" => Xml(DataContractSerialization.Serialize(DataFormat.Xml, error), HttpStatusCode.InternalServerError),
                    _ => Xml(error, HttpStatusCode.BadRequest),
                }
            };
            var ex = Assert.ThrowsAny<Exception>(() => new TestClient(handler).Post(new QueryInfo())).TrySimplify();
            // All three reply shapes must end as ApplicationException carrying the server's
            // ExceptionMessage.
            Assert.IsType<ApplicationException>(ex);
            Assert.Equal("No existe la actividad.", ex.Message);
        }

        [Fact]
        public void UnauthorizedRepliesIgnoreTheBody()
        {
            // A 401 still gets a TestError body; the expected UnauthorizedAccessException shows
            // that the body is not used.
            var handler = new ReplyHandler { Reply = (request, body) => Xml("<TestError/>", HttpStatusCode.Unauthorized) };
            var ex = Assert.ThrowsAny<Exception>(() => new TestClient(handler).Post(new QueryInfo())).TrySimplify();
            Assert.IsType<UnauthorizedAccessException>(ex);
        }
    }
}
