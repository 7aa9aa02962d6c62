/*
 * Example app: times a GET of the URL given as first argument, reports on an action and a child
 * action, identifies a user, sets a location and shuts down, so that the agent prints the beacon.
 */
using Prisatix.OneAgent.Forms.Core;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Example
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            IPrisatix agent = new Prisatix.Prisatix();
            agent.setBeaconHeaders(new Dictionary<string, string> { { "X-App", "example" } });

            var httpClient = new HttpClient();
            agent.SetupHttpClient(httpClient);
            var response = await httpClient.GetAsync(args[0]);
            Console.WriteLine((int)response.StatusCode);

            var action = agent.EnterAction("Checkout");
            var childAction = agent.EnterAction("Pay", action);
            childAction.ReportEvent("card accepted");
            childAction.ReportValue("amount", 42.5);
            childAction.ReportError("receipt failed", 3);
            agent.IdentifyUser("alice", action);
            agent.SetGPSLocation(48.2, 16.37);
            childAction.LeaveAction();
            action.LeaveAction();
            agent.Shutdown();
        }
    }
}
