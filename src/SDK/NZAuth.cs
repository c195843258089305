using System;
using System.Collections.Generic;
using GalraLin.Internal;

namespace GalraLin.SDK
{
    /// <summary>
    /// The platform's sign-in of the player the game hands in.
    /// </summary>
    public static class NZAuth
    {
        /// <summary>
        /// The signed-in player's zat; null before sign-in.
        /// </summary>
        public static string accessToken
        {
            get { return NZCore.instance.authData == null ? null : NZCore.instance.authData.valrinorAccessToken; }
        }

        /// <summary>
        /// Signs in with the account, or with the zat of an earlier sign-in, on the platform
        /// session.
        /// </summary>
        public static void Login(NZAccount account, Action<NZResult> callback)
        {
            var request = NZSessionRequest.LoginRequest(account, NZCore.instance.authData);
            if (request == null)
            {
                callback(new NZResult(-1, "invalid account"));
                return;
            }

            var session = NZCore.instance.session;
            if (!session.IsOpen())
            {
                session.Open(NZCore.instance.configuration.sessionUrl);
            }
            session.Send(request, (NZResult result, Dictionary<string, object> content) => {
                if (result.code == 0)
                {
                    var playerId = (string)content["playerId"];
                    NZCore.instance.authData = new NZAuthData(playerId, (string)content["zat"]);
                    NZCore.instance.localPlayer = new NZLocalPlayer(playerId);
                }
                callback(result);
            });
        }
    }
}
