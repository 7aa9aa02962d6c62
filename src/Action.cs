/*
 * Wraps a native agent action handle so shared cross-platform code can report events, values and
 * errors against it through IAction. Every call forwards unchanged to the wrapped native object,
 * including leaving the action.
 */
using Prisatix.OneAgent.Forms.Core;
using System;

namespace Prisatix
{
    public class Action : IAction
    {
        private PrisatixAndroid.IDTXAction action;

        public Action(PrisatixAndroid.IDTXAction action)
        {
            this.action = action;
        }

        /// <summary>
        /// Exposes the wrapped native handle so the bridge can unwrap a parent action when it
        /// enters a child action or identifies a user under that action.
        /// </summary>
        public PrisatixAndroid.IDTXAction GetAction()
        {
            return action;
        }

        public string GetRequestTag()
        {
            return action.RequestTag;
        }

        public string GetRequestTagHeader()
        {
            return action.RequestTagHeader;
        }

        public void LeaveAction()
        {
            action.LeaveAction();
        }

        public void ReportError(string errorName, int errorCode)
        {
            action.ReportError(errorName, errorCode);
        }

        public void ReportEvent(string eventName)
        {
            action.ReportEvent(eventName);
        }

        public void ReportValue(string valueName, int value)
        {
            action.ReportValue(valueName, value);
        }

        public void ReportValue(string valueName, double value)
        {
            action.ReportValue(valueName, value);
        }

        public void ReportValue(string valueName, string value)
        {
            action.ReportValue(valueName, value);
        }
    }
}
