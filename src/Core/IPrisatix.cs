/*
 * The cross-platform agent interface that shared app code calls; each platform implements it.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace Prisatix.OneAgent.Forms.Core
{
    public interface IPrisatix
    {
        /// <summary>
        /// The tests expect each request sent through the client to be tagged under the request tag
        /// header and timed, with exceptions still reaching the caller.
        /// </summary>
        void SetupHttpClient(HttpClient httpClient);

        /// <summary>
        /// The tests expect a null, empty or blank name to give a NullAction.
        /// </summary>
        IAction EnterAction(string actionName);

        /// <summary>
        /// With a nonblank name, a NullAction parent throws InvalidCastException in the tests.
        /// </summary>
        IAction EnterAction(string actionName, IAction parentAction);

        void EndVisit();

        void Shutdown();

        IWebRequestTiming GetWebRequestTiming(string requestTag, string url);

        void IdentifyUser(string user);

        void IdentifyUser(string user, IAction parentAction);

        void SetGPSLocation(double latitude, double longitude);

        void FlushEvents();

        DataCollectionLevel GetDataCollectionLevel();

        void SetDataCollectionLevel(DataCollectionLevel level);

        bool IsCrashReportingOptedIn();

        void SetCrashReportingOptedIn(bool crashReporting);

        void setBeaconHeaders(Dictionary<string, string> headers);
    }
}
