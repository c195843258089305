using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GalraLin.SDK;
using Stubs;
using Xunit;

// The SDK keeps its state in singletons, so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalraLin.Tests
{
    /// <summary>
    /// The stand-in platform server, started once for the test run on free loopback ports, and
    /// the frame loop that Unity would run.
    /// </summary>
    internal static class StandIn
    {
        private static readonly Lazy<int[]> ports = new Lazy<int[]>(() =>
        {
            int[] free = { FreePort(), FreePort() };
            new PlatformServer(free[0], free[1]);
            return free;
        });

        /// <summary>
        /// A configuration built in code that points at the stand-in.
        /// </summary>
        public static NZConfiguration Configuration(string appSecret = "test-secret")
        {
            return new NZConfiguration(new Dictionary<string, object>
            {
                { "appId", "test-app" },
                { "appSecret", appSecret },
                { "appVersion", "2.0.0" },
                { "market", "AppStore" },
                { "openApiUrl", $"http://127.0.0.1:{ports.Value[0]}/service" },
                { "sessionUrl", $"ws://127.0.0.1:{ports.Value[1]}/session" },
            });
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs the SDK's frames until done, for at most ten seconds; tells whether it got done.
        /// </summary>
        public static bool RunFrames(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                NZUnity.instance.controller.Update();
                Thread.Sleep(10);
            }
            NZUnity.instance.controller.Update();
            return done();
        }
    }
}
