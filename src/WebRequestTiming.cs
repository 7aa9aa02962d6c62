/*
 * Wraps a native web request timing so shared code can start it. Shared code can then stop it
 * either bare or with a URL, status code and reason. Each call forwards directly to the native
 * object.
 */
using Prisatix.OneAgent.Forms.Core;
using PrisatixAndroid;

namespace Prisatix
{
    public class WebRequestTiming : IWebRequestTiming
    {
        private PrisatixAndroid.WebRequestTiming webRequestTiming;

        public WebRequestTiming(PrisatixAndroid.WebRequestTiming timing)
        {
            webRequestTiming = timing;
        }

        public void StartWebRequestTiming()
        {
            webRequestTiming.StartWebRequestTiming();
        }

        public void StopWebRequestTiming()
        {
            webRequestTiming.StopWebRequestTiming();
        }

        public void StopWebRequestTiming(string url, int statusCode, string reason)
        {
            webRequestTiming.StopWebRequestTiming(url, statusCode, reason);
        }
    }
}
