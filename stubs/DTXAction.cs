/*
 * Stand-in for the native Android agent's action: each call records a line under the action's tag.
 */
namespace PrisatixAndroid
{
    internal class DTXAction : IDTXAction
    {
        public DTXAction(string requestTag)
        {
            RequestTag = requestTag;
        }

        public string RequestTag { get; }

        public string RequestTagHeader
        {
            get { return Prisatix.RequestTagHeader; }
        }

        public void LeaveAction()
        {
            Prisatix.Record($"action {RequestTag} left");
        }

        public void ReportError(string errorName, int errorCode)
        {
            Prisatix.Record($"action {RequestTag} error {errorName} {errorCode}");
        }

        public void ReportEvent(string eventName)
        {
            Prisatix.Record($"action {RequestTag} event {eventName}");
        }

        public void ReportValue(string valueName, int value)
        {
            Prisatix.Record($"action {RequestTag} value {valueName}={value}");
        }

        public void ReportValue(string valueName, double value)
        {
            Prisatix.Record($"action {RequestTag} value {valueName}={value}");
        }

        public void ReportValue(string valueName, string value)
        {
            Prisatix.Record($"action {RequestTag} value {valueName}={value}");
        }
    }
}
