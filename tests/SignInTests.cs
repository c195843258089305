/*
 * Drives the sign-in flows against StandIn's local platform server. Device sign-in returns a
 * device id and token, and platform sign-in with that account sets NZAuth.accessToken and
 * NZLocalPlayer.currentPlayer. Once signed in, a game-server request is answered and pushed
 * messages reach the registered listeners. Waits run frames through StandIn.RunFrames until the
 * callback arrives, as a host would call Update each frame. The constructor clears the shared
 * sign-in state so no test inherits a player or ZAT.
 */
using System.Collections.Generic;
using GalraLin.Internal;
using GalraLin.SDK;
using Xunit;

namespace GalraLin.Tests
{
    /// <summary>
    /// The sign-ins and the game server's requests and messages, as a game joins them, against the
    /// stand-in platform server.
    /// </summary>
    public class SignInTests
    {
        /// <summary>
        /// Resets configuration, auth data and local player in the NZCore singleton, so each test
        /// begins signed out with the app secret restored.
        /// </summary>
        public SignInTests()
        {
            NZCore.instance.configuration = StandIn.Configuration();
            NZCore.instance.authData = null;
            NZCore.instance.localPlayer = null;
        }

        private static (bool? success, string deviceId, string token) DeviceLogin()
        {
            // Non-null starting values let the empty-secret case show that the callback really
            // passed a null id and token.
            bool? success = null;
            string deviceId = "unset";
            string token = "unset";
            NZDeviceAuth.Login((result, id, accessToken) =>
            {
                success = result;
                deviceId = id;
                token = accessToken;
            });
            // Fails the test if no result arrives within RunFrames' ten-second limit.
            Assert.True(StandIn.RunFrames(() => success != null));
            return (success, deviceId, token);
        }

        private static NZAccount DeviceAccount()
        {
            var login = DeviceLogin();
            Assert.True(login.success);
            return new NZAccount { idpCode = NZAccount.NZIdpCode.Device, userId = login.deviceId, accessToken = login.token };
        }

        private static NZResult Login(NZAccount account)
        {
            NZResult login = null;
            NZAuth.Login(account, result => login = result);
            Assert.True(StandIn.RunFrames(() => login != null));
            return login;
        }

        [Fact]
        public void DeviceSignInGivesATokenForTheDeviceAndFailsWithoutTheAppSecret()
        {
            var account = DeviceAccount();
            Assert.Equal(NZSystem.deviceId, account.userId);
            Assert.False(string.IsNullOrEmpty(account.accessToken));

            // With an empty app secret, the device sign-in reports failure and gives null for both
            // id and token.
            NZCore.instance.configuration = StandIn.Configuration(appSecret: "");
            Assert.Equal((false, null, null), DeviceLogin());
        }

        [Fact]
        public void PlatformSignInKeepsThePlayerAndSignsInAgainWithItsZat()
        {
            var account = DeviceAccount();
            Assert.Equal(0, Login(account).code);
            string playerId = NZLocalPlayer.currentPlayer.playerId;
            string zat = NZAuth.accessToken;
            Assert.False(string.IsNullOrEmpty(playerId));
            Assert.False(string.IsNullOrEmpty(zat));

            // The device token is no longer good; only a ZAT login can succeed now.
            account.accessToken = "not-issued";
            // The second sign-in succeeds on the ZAT kept from the first. It keeps the same player
            // id and replaces the ZAT with a new one.
            Assert.Equal(0, Login(account).code);
            Assert.Equal(playerId, NZLocalPlayer.currentPlayer.playerId);
            Assert.NotEqual(zat, NZAuth.accessToken);

            NZResult invalid = null;
            // The callback is checked without running any frames, so for an empty user id it is
            // called before Login returns, with a non-zero code.
            NZAuth.Login(new NZAccount { idpCode = NZAccount.NZIdpCode.Device, userId = "" }, result => invalid = result);
            Assert.NotNull(invalid);
            Assert.NotEqual(0, invalid.code);
        }

        [Fact]
        public void DeviceSignInWithATokenNotIssuedForTheDeviceFails()
        {
            // With no stored ZAT, since the constructor cleared it, a bad device token cannot be
            // rescued. The sign-in fails and leaves no ZAT and no current player.
            var account = DeviceAccount();
            account.accessToken = "not-issued";
            Assert.NotEqual(0, Login(account).code);
            Assert.Null(NZAuth.accessToken);
            Assert.Null(NZLocalPlayer.currentPlayer);
        }

        [Fact]
        public void GameServerRequestIsAnsweredAndItsMessagesReachTheListeners()
        {
            var account = DeviceAccount();
            Assert.Equal(0, Login(account).code);

            var heard = new List<string>();
            var unregisteredHeard = new List<string>();
            // Each listener receives the message URI and body; this one records the playerId from
            // the body.
            System.Action<string, Dictionary<string, object>> listener = (uri, body) => heard.Add(uri + " " + body["playerId"]);
            System.Action<string, Dictionary<string, object>> unregistered = (uri, body) => unregisteredHeard.Add(uri);
            var onceHeard = new List<string>();
            System.Action<string, Dictionary<string, object>> once = null;
            // Unregisters itself from inside its own callback, so it must hear exactly one message
            // while the other listener keeps receiving later ones.
            once = (uri, body) =>
            {
                onceHeard.Add(uri);
                NZGameServer.UnregisterGameServerMessageListener(once);
            };
            NZGameServer.RegisterGameServerMessageListener(once);
            NZGameServer.RegisterGameServerMessageListener(listener);
            NZGameServer.RegisterGameServerMessageListener(unregistered);
            // Registered and removed at once, so it must hear nothing.
            NZGameServer.UnregisterGameServerMessageListener(unregistered);
            try
            {
                NZResult reply = null;
                Dictionary<string, object> content = null;
                // Sends score 42 with an empty second dictionary and a 10000 timeout. The reply's
                // response entry carries the body back.
                NZGameServer.Request("game://v1/score", new Dictionary<string, object>(),
                    new Dictionary<string, object> { { "score", 42 } }, 10000, (result, response) =>
                    {
                        reply = result;
                        content = (Dictionary<string, object>)response["response"];
                    });
                string playerId = NZLocalPlayer.currentPlayer.playerId;
                // Waits for both the reply and the message the game server sends to listeners for
                // this request.
                Assert.True(StandIn.RunFrames(() => reply != null && heard.Count == 1));
                Assert.Equal(0, reply.code);
                // The answer echoes the score, parsed as a long, adds the player id and leaves out
                // the ZAT.
                Assert.Equal(42L, content["score"]);
                Assert.Equal(playerId, content["playerId"]);
                Assert.False(content.ContainsKey("zat"));
                Assert.Equal("game://v1/score " + playerId, heard[0]);

                // Signing in again makes the server push an online message. Only the
                // still-registered listener receives it, since once has removed itself.
                Assert.Equal(0, Login(account).code);
                Assert.True(StandIn.RunFrames(() => heard.Count == 2));
                Assert.Equal("push://v1/online/onMessage " + playerId, heard[1]);
                Assert.Empty(unregisteredHeard);
                Assert.Equal(new[] { "game://v1/score" }, onceHeard);
            }
            finally
            {
                // Removes the listener even when an assertion fails, so it does not stay
                // registered for later tests.
                NZGameServer.UnregisterGameServerMessageListener(listener);
            }
        }
    }
}
