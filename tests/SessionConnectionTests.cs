/*
 * Runs one NZSessionConnection against a local WebSocket server that accepts the connection but
 * never sends anything. Three requests each reach their callback with code 2001: one that times
 * out, one sent on a never-opened connection, and one still pending when the connection is closed.
 * The static NZTransaction.timeoutMilliseconds is changed between steps and restored afterwards.
 */
using System.Collections.Generic;
using GalraLin.Internal;
using GalraLin.SDK;
using WebSocketSharp.Server;
using Xunit;

namespace GalraLin.Tests
{
    /// <summary>
    /// The session connection's own rules, against a server that never answers.
    /// </summary>
    public class SessionConnectionTests
    {
        /// <summary>
        /// Overrides no handlers, so the server accepts messages and never replies.
        /// </summary>
        private sealed class SilentBehavior : WebSocketBehavior
        {
        }

        [Fact]
        public void PendingAndUnsentRequestsFailWith2001OnTimeoutAndOnClose()
        {
            var server = new WebSocketServer(System.Net.IPAddress.Loopback, StandIn.FreePort());
            server.AddWebSocketService<SilentBehavior>("/session");
            server.Start();
            // Saved so the finally block can restore this shared static value for other tests.
            int timeout = NZTransaction.timeoutMilliseconds;
            try
            {
                var connection = new NZSessionConnection();
                connection.Open($"ws://127.0.0.1:{server.Port}/session");
                Assert.True(connection.IsOpen());

                // A 200 ms limit lets the first request expire quickly.
                NZTransaction.timeoutMilliseconds = 200;
                var timedOut = new List<NZResult>();
                connection.Send(new NZSessionRequest("test://v1/wait", new Dictionary<string, object>()), (result, content) => timedOut.Add(result));
                Assert.True(StandIn.RunFrames(() => timedOut.Count > 0));
                Assert.Equal(2001, timedOut[0].code);

                var unsent = new List<NZResult>();
                new NZSessionConnection().Send(new NZSessionRequest("test://v1/wait", new Dictionary<string, object>()), (result, content) => unsent.Add(result));
                Assert.True(StandIn.RunFrames(() => unsent.Count > 0));
                Assert.Equal(2001, unsent[0].code);

                // Long enough that only Close can end this request.
                NZTransaction.timeoutMilliseconds = 60000;
                var closed = new List<NZResult>();
                connection.Send(new NZSessionRequest("test://v1/wait", new Dictionary<string, object>()), (result, content) => closed.Add(result));
                connection.Close();
                Assert.True(StandIn.RunFrames(() => closed.Count > 0));
                Assert.Equal(2001, closed[0].code);
                // The timed-out request is not reported a second time when the connection closes.
                Assert.Single(timedOut);
                Assert.False(connection.IsOpen());
            }
            finally
            {
                NZTransaction.timeoutMilliseconds = timeout;
                server.Stop();
            }
        }
    }
}
