/*
 * Stand-in for the native Android agent's static API. It collects the current visit's calls as
 * lines of a pending beacon and sends them, under a line with the beacon headers, to standard
 * output when events are flushed. Nothing is recorded while the data collection level is Off or
 * after shutdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrisatixAndroid
{
    public static class Prisatix
    {
        public const string RequestTagHeader = "x-prisatix";

        private static readonly List<string> pending = new List<string>();
        private static Dictionary<string, string> beaconHeaders = new Dictionary<string, string>();
        private static int visit = 1;
        private static int actionCount;
        private static bool shutDown;

        public static Conf.DataCollectionLevel DataCollectionLevel { get; set; } = Conf.DataCollectionLevel.UserBehavior;

        public static bool CrashReportingOptedIn { get; set; }

        internal static void Record(FormattableString line)
        {
            lock (pending)
            {
                if (!shutDown && DataCollectionLevel != Conf.DataCollectionLevel.Off)
                {
                    pending.Add(FormattableString.Invariant(line));
                }
            }
        }

        public static IDTXAction EnterAction(string name)
        {
            return EnterAction(name, null);
        }

        public static IDTXAction EnterAction(string name, IDTXAction parent)
        {
            string tag;
            lock (pending)
            {
                tag = $"PX_{visit}_{++actionCount}";
            }
            Record($"action {tag} entered {name}{(parent == null ? "" : " under " + parent.RequestTag)}");
            return new DTXAction(tag);
        }

        public static WebRequestTiming GetWebRequestTiming(string requestTag)
        {
            return new WebRequestTiming(requestTag);
        }

        public static void EndVisit()
        {
            Record($"visit {visit} ended");
            lock (pending)
            {
                visit++;
                actionCount = 0;
            }
        }

        public static void Shutdown()
        {
            FlushEvents();
            shutDown = true;
        }

        public static void IdentifyUser(string user)
        {
            IdentifyUser(user, null);
        }

        public static void IdentifyUser(string user, IDTXAction action)
        {
            Record($"user {user} identified{(action == null ? "" : " in " + action.RequestTag)}");
        }

        public static void SetGpsLocation(Android.Locations.Location location)
        {
            Record($"location {location.Latitude} {location.Longitude}");
        }

        public static void FlushEvents()
        {
            lock (pending)
            {
                if (pending.Count > 0)
                {
                    Console.WriteLine("beacon " + string.Join(" ", beaconHeaders.Select(header => header.Key + "=" + header.Value)));
                    pending.ForEach(Console.WriteLine);
                    pending.Clear();
                }
            }
        }

        public static void SetBeaconHeaders(Dictionary<string, string> headers)
        {
            beaconHeaders = headers;
        }
    }
}
