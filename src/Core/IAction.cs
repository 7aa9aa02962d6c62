/*
 * A user action that shared code reports events, values and errors against until it is left.
 */
namespace Prisatix.OneAgent.Forms.Core
{
    public interface IAction
    {
        string GetRequestTag();

        string GetRequestTagHeader();

        void LeaveAction();

        void ReportError(string errorName, int errorCode);

        void ReportEvent(string eventName);

        void ReportValue(string valueName, int value);

        void ReportValue(string valueName, double value);

        void ReportValue(string valueName, string value);
    }
}
