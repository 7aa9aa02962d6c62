/*
 * Implements the cross-platform agent interface on Android by forwarding each call to the static
 * native agent API and translating between shared and native types. HTTP instrumentation swaps an
 * HttpClient's private inner handler, through reflection, for an HttpHandler that times each
 * request. Entering an action returns an Action wrapper, or a NullAction when the name is blank.
 * The overloads that take a parent action expect one of those Action wrappers back.
 */
using Prisatix.OneAgent.Forms.Core;
using System;
using System.Collections.Generic;

namespace Prisatix
{
    public class Prisatix : IPrisatix
    {
        public void SetupHttpClient(System.Net.Http.HttpClient httpClient)
        {
            // A null client is ignored and nothing is instrumented.
            if (httpClient != null)
            {
                var httpMessageInvokerType = typeof(System.Net.Http.HttpMessageInvoker);
                var flags = System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // Tries the private instance field "handler" first and then "_handler"; if neither
                // is found, the client stays unwrapped and its requests are not timed.
                var fieldInfo = httpMessageInvokerType.GetField("handler", flags) ?? httpMessageInvokerType.GetField("_handler", flags);

                if (fieldInfo != null)
                {
                    // The existing handler becomes HttpHandler's inner handler, so requests still
                    // reach it after timing is added. Calling this twice on the same client wraps
                    // it twice, so each request is then timed twice.
                    var handler = (System.Net.Http.HttpMessageHandler)fieldInfo.GetValue(httpClient);
                    var prisatixHandler = new HttpHandler(handler);
                    fieldInfo.SetValue(httpClient, prisatixHandler);
                }
            }
        }

        public IAction EnterAction(string actionName)
        {
            // Null, empty or whitespace-only names yield a NullAction instead of a native action.
            if (String.IsNullOrWhiteSpace(actionName))
            {
                return new NullAction();
            }
            else
            {
                var action = PrisatixAndroid.Prisatix.EnterAction(actionName);
                return new Action(action);
            }
        }

        public IAction EnterAction(string actionName, IAction parentAction)
        {
            if (String.IsNullOrWhiteSpace(actionName))
            {
                return new NullAction();
            }
            else
            {
                // parentAction must be an Action created by this class. Any other IAction makes
                // the cast throw InvalidCastException, and a null parent throws
                // NullReferenceException at GetAction.
                var nativeParentAction = (Action)parentAction;
                var action = PrisatixAndroid.Prisatix.EnterAction(actionName, nativeParentAction.GetAction());
                return new Action(action);
            }
        }


        public void EndVisit()
        {
            PrisatixAndroid.Prisatix.EndVisit();
        }

        public void Shutdown()
        {
            PrisatixAndroid.Prisatix.Shutdown();
        }

        public IWebRequestTiming GetWebRequestTiming(string requestTag, string url)
        {
            // The url argument is not passed on, because the native timing is looked up by the
            // request tag alone.
            var nativeTiming = PrisatixAndroid.Prisatix.GetWebRequestTiming(requestTag);
            return new WebRequestTiming(nativeTiming);
        }

        public void IdentifyUser(string user)
        {
            PrisatixAndroid.Prisatix.IdentifyUser(user);
        }

        public void IdentifyUser(string user, IAction parentAction)
        {
            // This has the same precondition as EnterAction with a parent: only an Action wrapper
            // from this class can be used.
            var nativeParentAction = (Action)parentAction;
            PrisatixAndroid.Prisatix.IdentifyUser(user, nativeParentAction.GetAction());
        }

        public void SetGPSLocation(double latitude, double longitude)
        {
            // Only latitude and longitude are filled in before the Location is handed to the
            // native agent.
            var location = new Android.Locations.Location("")
            {
                Latitude = latitude,
                Longitude = longitude
            };
            PrisatixAndroid.Prisatix.SetGpsLocation(location);
        }

        public void FlushEvents()
        {
            PrisatixAndroid.Prisatix.FlushEvents();
        }


        public DataCollectionLevel GetDataCollectionLevel()
        {
            // Any native level other than UserBehavior or Performance is reported as Off.
            if (PrisatixAndroid.Prisatix.DataCollectionLevel == PrisatixAndroid.Conf.DataCollectionLevel.UserBehavior)
            {
                return DataCollectionLevel.UserBehavior;
            }
            else if (PrisatixAndroid.Prisatix.DataCollectionLevel == PrisatixAndroid.Conf.DataCollectionLevel.Performance)
            {
                return DataCollectionLevel.Performance;
            }
            else
            {
                return DataCollectionLevel.Off;
            }
        }

        public void SetDataCollectionLevel(DataCollectionLevel level)
        {
            switch (level)
            {
                case DataCollectionLevel.Off:
                    PrisatixAndroid.Prisatix.DataCollectionLevel = PrisatixAndroid.Conf.DataCollectionLevel.Off;
                    break;
                case DataCollectionLevel.Performance:
                    PrisatixAndroid.Prisatix.DataCollectionLevel = PrisatixAndroid.Conf.DataCollectionLevel.Performance;
                    break;
                case DataCollectionLevel.UserBehavior:
                    PrisatixAndroid.Prisatix.DataCollectionLevel = PrisatixAndroid.Conf.DataCollectionLevel.UserBehavior;
                    break;
                // Values outside the three defined members leave the native level unchanged.
                default:
                    break;
            }
        }

        public bool IsCrashReportingOptedIn()
        {
            return PrisatixAndroid.Prisatix.CrashReportingOptedIn;
        }

        public void SetCrashReportingOptedIn(bool crashReporting)
        {
            PrisatixAndroid.Prisatix.CrashReportingOptedIn = crashReporting;
        }

        public void setBeaconHeaders(Dictionary<string, string> headers)
        {
            PrisatixAndroid.Prisatix.SetBeaconHeaders(headers);
        }
    }
}
