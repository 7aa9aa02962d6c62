/*
 * The action handed back for an action that was never entered; every call on it does nothing.
 */
namespace Prisatix.OneAgent.Forms.Core
{
    public class NullAction : IAction
    {
        public string GetRequestTag()
        {
            return null;
        }

        public string GetRequestTagHeader()
        {
            return null;
        }

        public void LeaveAction()
        {
        }

        public void ReportError(string errorName, int errorCode)
        {
        }

        public void ReportEvent(string eventName)
        {
        }

        public void ReportValue(string valueName, int value)
        {
        }

        public void ReportValue(string valueName, double value)
        {
        }

        public void ReportValue(string valueName, string value)
        {
        }
    }
}
