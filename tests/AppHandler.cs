/*
 * The app's own HTTP handler in the tests: keeps the request it is sent and answers it as told.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Tests
{
    public class AppHandler : HttpMessageHandler
    {
        private readonly Func<HttpResponseMessage> answer;

        public AppHandler(Func<HttpResponseMessage> answer)
        {
            this.answer = answer;
        }

        public HttpRequestMessage Request { get; private set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Request = request;
            return Task.FromResult(answer());
        }
    }
}
