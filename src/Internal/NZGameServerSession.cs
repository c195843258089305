/*
 * Routes game-server requests and pushed messages through one shared session connection. The
 * connection is opened on the configured session URL the first time a request finds it closed;
 * registering a listener does not open it.
 */
using System;
using System.Collections.Generic;
using GalraLin.SDK;

namespace GalraLin.Internal
{
    /// <summary>
    /// The session to the game server, opened on the first request.
    /// </summary>
    internal sealed class NZGameServerSession
    {
        public static readonly NZGameServerSession instance = new NZGameServerSession();

        private readonly NZSessionConnection session = new NZSessionConnection(true);

        public void SendRequest(NZSessionRequest request, Action<NZResult, Dictionary<string, object>> callback)
        {
            // Checked on every request, so a connection that has closed is reopened before the
            // send.
            if (!this.session.IsOpen())
            {
                this.session.Open(NZCore.instance.configuration.sessionUrl);
            }
            this.session.Send(request, callback);
        }

        public void RegisterGameServerMessageListener(Action<string, Dictionary<string, object>> listener)
        {
            this.session.AddOnlinePushListener(listener);
        }

        public void UnregisterGameServerMessageListener(Action<string, Dictionary<string, object>> listener)
        {
            this.session.RemoveOnlinePushListener(listener);
        }
    }
}
