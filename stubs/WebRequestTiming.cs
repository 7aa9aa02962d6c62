/*
 * Stand-in for the native Android agent's web request timing: stopping it records the request's
 * tag, and the milliseconds since its start.
 */
using System.Diagnostics;

namespace PrisatixAndroid
{
    public class WebRequestTiming
    {
        private readonly string requestTag;
        private readonly Stopwatch stopwatch = new Stopwatch();

        internal WebRequestTiming(string requestTag)
        {
            this.requestTag = requestTag;
        }

        public void StartWebRequestTiming()
        {
            stopwatch.Restart();
        }

        public void StopWebRequestTiming()
        {
            Prisatix.Record($"timing {requestTag} stopped after {stopwatch.ElapsedMilliseconds} ms");
        }

        public void StopWebRequestTiming(string url, int statusCode, string reason)
        {
            Prisatix.Record($"timing {requestTag} stopped after {stopwatch.ElapsedMilliseconds} ms: {url} {statusCode} {reason}");
        }
    }
}
