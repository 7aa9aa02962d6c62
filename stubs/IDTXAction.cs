/*
 * Stand-in for the native Android agent's action handle.
 */
namespace PrisatixAndroid
{
    public interface IDTXAction
    {
        string RequestTag { get; }

        string RequestTagHeader { get; }

        void LeaveAction();

        void ReportError(string errorName, int errorCode);

        void ReportEvent(string eventName);

        void ReportValue(string valueName, int value);

        void ReportValue(string valueName, double value);

        void ReportValue(string valueName, string value);
    }
}
