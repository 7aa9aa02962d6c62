/*
 * Tests of each job of the Android agent, through IPrisatix as an app holds it, reading the beacon
 * that the native stand-in flushes to standard output.
 */
using Prisatix.OneAgent.Forms.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test reads the lines it caused from the beacon, but PrisatixAndroid.Prisatix keeps its
    /// state in static fields, so the constructor drains what earlier tests left and Dispose
    /// restores the collection level.
    /// </summary>
    public class PrisatixTests : IDisposable
    {
        private readonly IPrisatix agent = new Prisatix.Prisatix();

        public PrisatixTests()
        {
            // Flushes to a discarded writer, so the first Beacon call in a test holds only that
            // test's lines.
            Beacon();
        }

        public void Dispose()
        {
            // DataCollectionLevelIsSetAndReadBack ends at Performance, and a level of Off would
            // make Record drop every line in later tests.
            agent.SetDataCollectionLevel(DataCollectionLevel.UserBehavior);
        }

        /// <summary>
        /// Runs send, or FlushEvents when send is null, with standard output redirected, and
        /// returns the printed lines without empty ones; when nothing was pending the flush prints
        /// nothing and the array is empty.
        /// </summary>
        private string[] Beacon(System.Action send = null)
        {
            var output = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            (send ?? agent.FlushEvents)();
            Console.SetOut(output);
            return writer.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The test reads the agent's tag header from appHandler.Request, so the request reaches
        /// the app's handler after the agent has tagged it.
        /// </summary>
        private HttpClient InstrumentedClient(Func<HttpResponseMessage> answer, out AppHandler appHandler)
        {
            appHandler = new AppHandler(answer);
            var httpClient = new HttpClient(appHandler);
            agent.SetupHttpClient(httpClient);
            return httpClient;
        }

        [Fact]
        public async Task HttpClientRequestIsTaggedAndTimed()
        {
            // A null client is passed first, and the test goes on only if that call returns
            // without throwing.
            agent.SetupHttpClient(null);
            var httpClient = InstrumentedClient(() => new HttpResponseMessage(HttpStatusCode.NotFound), out var appHandler);

            var response = await httpClient.GetAsync("http://shop.test/cart?id=1");

            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            // Single requires exactly one tag header value on the request the app's handler
            // received.
            var tag = appHandler.Request.Headers.GetValues(PrisatixAndroid.Prisatix.RequestTagHeader).Single();
            var beacon = Beacon();
            // The full URL, query included, serves as the action name.
            Assert.Contains($"action {tag} entered http://shop.test/cart?id=1", beacon);
            // The timing line ends with the URL, the status code as a number and the reason
            // phrase, here 404 and Not Found.
            Assert.Contains(beacon, line => line.StartsWith($"timing {tag} stopped") && line.EndsWith("http://shop.test/cart?id=1 404 Not Found"));
            Assert.Contains($"action {tag} left", beacon);
        }

        [Fact]
        public async Task HttpClientExceptionsReachTheCallerAndLeaveTheAction()
        {
            // The handler throws instead of answering, and the exception must still reach
            // GetAsync's caller.
            var httpClient = InstrumentedClient(() => throw new WebException("unreachable"), out _);
            await Assert.ThrowsAsync<WebException>(() => httpClient.GetAsync("http://shop.test/"));
            var beacon = Beacon();
            // A failed request is timed with status -1 and reason Exception.
            Assert.Contains(beacon, line => line.StartsWith("timing") && line.EndsWith("http://shop.test/ -1 Exception"));
            Assert.Contains(beacon, line => line.EndsWith(" left"));

            httpClient = InstrumentedClient(() => throw new HttpRequestException("refused"), out _);
            await Assert.ThrowsAsync<HttpRequestException>(() => httpClient.GetAsync("http://shop.test/"));
            beacon = Beacon();
            Assert.Contains(beacon, line => line.StartsWith("timing") && line.EndsWith("http://shop.test/ -1 Exception"));
            Assert.Contains(beacon, line => line.EndsWith(" left"));
        }

        [Fact]
        public void ActionReportsEachCall()
        {
            var action = agent.EnterAction("Checkout");
            action.ReportEvent("opened");
            action.ReportValue("items", 3);
            action.ReportValue("total", 12.5);
            action.ReportValue("coupon", "WINTER");
            action.ReportError("declined", 51);
            action.LeaveAction();

            var tag = action.GetRequestTag();
            Assert.Equal(PrisatixAndroid.Prisatix.RequestTagHeader, action.GetRequestTagHeader());
            // Skip(1) drops the first line, which lists the beacon headers; 12.5 prints with a
            // point in any culture because Record formats lines with the invariant culture.
            Assert.Equal(new[]
            {
                $"action {tag} entered Checkout",
                $"action {tag} event opened",
                $"action {tag} value items=3",
                $"action {tag} value total=12.5",
                $"action {tag} value coupon=WINTER",
                $"action {tag} error declined 51",
                $"action {tag} left"
            }, Beacon().Skip(1));
        }

        [Fact]
        public void BlankActionNameGivesNullActionAndRecordsNothing()
        {
            // Null, empty and whitespace-only names all count as blank, and with a blank name even
            // a NullAction parent gives a NullAction child.
            foreach (var name in new[] { null, "", "  " })
            {
                var action = agent.EnterAction(name);
                var child = agent.EnterAction(name, action);
                action.ReportEvent("ignored");
                Assert.IsType<NullAction>(action);
                Assert.IsType<NullAction>(child);
            }
            // Nothing was recorded, so the flush prints not even the header line.
            Assert.Empty(Beacon());
        }

        [Fact]
        public void ChildActionIsRecordedUnderItsParent()
        {
            var parent = agent.EnterAction("Checkout");
            var child = agent.EnterAction("Pay", parent);

            Assert.Contains($"action {child.GetRequestTag()} entered Pay under {parent.GetRequestTag()}", Beacon());
            // A nonblank name with a NullAction parent throws instead.
            Assert.Throws<InvalidCastException>(() => agent.EnterAction("Pay", new NullAction()));
        }

        [Fact]
        public void WebRequestTimedByHand()
        {
            var timing = agent.GetWebRequestTiming("PX_tag", "http://shop.test/");
            timing.StartWebRequestTiming();
            timing.StopWebRequestTiming("http://shop.test/", 500, "Internal Server Error");

            Assert.Contains(Beacon(), line => line.StartsWith("timing PX_tag stopped") && line.EndsWith("http://shop.test/ 500 Internal Server Error"));
        }

        [Fact]
        public void UserIsIdentifiedAloneAndUnderAnAction()
        {
            var action = agent.EnterAction("Login");
            agent.IdentifyUser("alice");
            agent.IdentifyUser("bob", action);

            var beacon = Beacon();
            Assert.Contains("user alice identified", beacon);
            Assert.Contains($"user bob identified in {action.GetRequestTag()}", beacon);
        }

        [Fact]
        public void GpsLocationIsRecorded()
        {
            agent.SetGPSLocation(48.2, -16.37);

            Assert.Contains("location 48.2 -16.37", Beacon());
        }

        [Fact]
        public void DataCollectionLevelIsSetAndReadBack()
        {
            foreach (var level in new[] { DataCollectionLevel.Off, DataCollectionLevel.UserBehavior, DataCollectionLevel.Performance })
            {
                agent.SetDataCollectionLevel(level);
                Assert.Equal(level, agent.GetDataCollectionLevel());
            }
            // 7 is no defined level; the test expects it to read back as Performance.
            agent.SetDataCollectionLevel((DataCollectionLevel)7);
            Assert.Equal(DataCollectionLevel.Performance, agent.GetDataCollectionLevel());
        }

        [Fact]
        public void CrashReportingIsOptedInAndOut()
        {
            agent.SetCrashReportingOptedIn(true);
            Assert.True(agent.IsCrashReportingOptedIn());
            agent.SetCrashReportingOptedIn(false);
            Assert.False(agent.IsCrashReportingOptedIn());
        }

        [Fact]
        public void BeaconHeadersHeadTheBeacon()
        {
            agent.setBeaconHeaders(new Dictionary<string, string> { { "Authorization", "token" } });
            // The action gives the beacon a pending line; without one the flush prints no header
            // line and Beacon()[0] would throw.
            agent.EnterAction("Start");

            Assert.Equal("beacon Authorization=token", Beacon()[0]);
        }

        [Fact]
        public void EndVisitStartsNewTagsAndShutdownFlushes()
        {
            var before = agent.EnterAction("Before").GetRequestTag();
            agent.EndVisit();
            var after = agent.EnterAction("After").GetRequestTag();
            Assert.Contains(Beacon(), line => line.StartsWith("visit") && line.EndsWith("ended"));
            // Tags look like PX_1_3; cutting from the last underscore leaves the visit part, for
            // example PX_1 before EndVisit and PX_2 after it.
            Assert.NotEqual(before.Remove(before.LastIndexOf('_')), after.Remove(after.LastIndexOf('_')));

            agent.EnterAction("Last");
            // Shutdown flushes the pending lines itself, so it runs as Beacon's send step to
            // capture them.
            var beacon = Beacon(agent.Shutdown);
            // Shutdown leaves the private static shutDown flag set, which would stop every later
            // test from recording, so reflection clears it.
            typeof(PrisatixAndroid.Prisatix).GetField("shutDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            Assert.Contains(beacon, line => line.EndsWith("entered Last"));
        }
    }
}
