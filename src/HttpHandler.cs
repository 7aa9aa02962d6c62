/*
 * Times each HTTP request sent through an instrumented HttpClient. For every request it opens a
 * native action named after the absolute URL and tags the request with that action's tag. It then
 * measures the round trip to the inner handler and closes the action afterwards.
 */
using PrisatixAndroid;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Prisatix
{
    internal class HttpHandler : DelegatingHandler
    {
        public HttpHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {

        }

        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            IDTXAction webAction = PrisatixAndroid.Prisatix.EnterAction(request.RequestUri.AbsoluteUri);
            var requestTag = webAction.RequestTag;
            PrisatixAndroid.WebRequestTiming timing = PrisatixAndroid.Prisatix.GetWebRequestTiming(requestTag);
            string requestTagHeaderName = PrisatixAndroid.Prisatix.RequestTagHeader;

            request.Headers.Add(requestTagHeaderName, requestTag);
            // Timing starts only after the tag header is added, so the header setup is not
            // measured.
            timing.StartWebRequestTiming();

            try
            {
                var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                // Records the status code and reason phrase for any response that arrives,
                // including non-success codes.
                timing.StopWebRequestTiming(request.RequestUri.AbsoluteUri, (int)response.StatusCode, response.ReasonPhrase);
                return response;
            }
            catch (Exception)
            {
                // Any exception (network error, timeout, cancellation) stops the timing with status -1.
                timing.StopWebRequestTiming(request.RequestUri.AbsoluteUri, -1, "Exception");
                // do not swallow the exception, rethrow it for the Xamarin developer
                throw;
            }
            finally
            {
                // Runs on every path, so the action is closed whether the send succeeds or throws.
                webAction.LeaveAction();
            }
        }
    }
}
