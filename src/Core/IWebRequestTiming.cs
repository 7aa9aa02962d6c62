/*
 * The timing of one web request, started before it is sent and stopped when it ends.
 */
namespace Prisatix.OneAgent.Forms.Core
{
    public interface IWebRequestTiming
    {
        void StartWebRequestTiming();

        void StopWebRequestTiming();

        void StopWebRequestTiming(string url, int statusCode, string reason);
    }
}
