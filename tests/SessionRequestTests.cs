/*
 * Checks the request builders of NZSessionRequest, the JSON wire form of a request, and what
 * NZJson returns when parsing. Login requests take appId from NZCore.instance.configuration, which
 * the constructor sets before every test. Builders return null instead of a request when their
 * input is rejected.
 */
using System.Collections.Generic;
using GalraLin.Common;
using GalraLin.Internal;
using GalraLin.SDK;
using Xunit;

namespace GalraLin.Tests
{
    public class SessionRequestTests
    {
        /// <summary>
        /// xUnit builds a fresh instance for each test, so every test starts with StandIn's
        /// configuration, whose appId is test-app.
        /// </summary>
        public SessionRequestTests()
        {
            NZCore.instance.configuration = StandIn.Configuration();
        }

        /// <summary>
        /// Device sign-in has its own URI and sends the user id as deviceId. Every other provider
        /// listed here uses a login URI named after it and sends the user id as idpId.
        /// </summary>
        [Theory]
        [InlineData(NZAccount.NZIdpCode.Device, "auth://v2/auth/loginValrinorDevice2", "deviceId")]
        [InlineData(NZAccount.NZIdpCode.Facebook, "auth://v2/auth/loginFacebook", "idpId")]
        [InlineData(NZAccount.NZIdpCode.AppleGameCenter, "auth://v2/auth/loginAppleGameCenter", "idpId")]
        [InlineData(NZAccount.NZIdpCode.GSP, "auth://v2/auth/loginGSP", "idpId")]
        [InlineData(NZAccount.NZIdpCode.Steam, "auth://v2/auth/loginSteam", "idpId")]
        public void LoginRequestFollowsTheIdentityProvider(NZAccount.NZIdpCode idpCode, string uri, string userIdKey)
        {
            // Null auth data gives a manual login.
            var request = NZSessionRequest.LoginRequest(new NZAccount { idpCode = idpCode, userId = "user-1", accessToken = "token" }, null);
            Assert.Equal(uri, request.uri);
            Assert.Equal("user-1", request.body[userIdKey]);
            Assert.Equal("manual", request.body["loginType"]);
            Assert.Equal("test-app", request.body["appId"]);
            // serialNo is optional in the body, but when present it must equal the system serial
            // number.
            if (request.body.ContainsKey("serialNo"))
            {
                Assert.Equal(NZSystemInternal.instance.serialNo, request.body["serialNo"]);
            }
        }

        [Fact]
        public void ValidAuthDataMakesAnAutomaticZatLogin()
        {
            var account = new NZAccount { idpCode = NZAccount.NZIdpCode.Facebook, userId = "user-1" };
            // Auth data with a non-empty ZAT switches to the ZAT login with loginType auto. An
            // empty ZAT falls back to the provider's login.
            var request = NZSessionRequest.LoginRequest(account, new NZAuthData("player-1", "zat-1"));
            Assert.Equal("auth://v2/zat/login", request.uri);
            Assert.Equal("zat-1", request.body["zat"]);
            Assert.Equal("auto", request.body["loginType"]);
            Assert.Equal("auth://v2/auth/loginFacebook", NZSessionRequest.LoginRequest(account, new NZAuthData("player-1", "")).uri);
        }

        [Fact]
        public void RejectedInputGivesNull()
        {
            // The builder returns null for required input that is missing or empty: no account, an
            // empty user id, an empty coupon code, an empty player list, auth data without a
            // player id, or no local player.
            var authData = new NZAuthData("player-1", "zat-1");
            Assert.Null(NZSessionRequest.LoginRequest(null, authData));
            Assert.Null(NZSessionRequest.LoginRequest(new NZAccount { userId = "" }, authData));
            Assert.Null(NZSessionRequest.UseCouponRequest(authData, ""));
            Assert.Null(NZSessionRequest.LoadPlayersRequest(new List<string>()));
            Assert.Null(NZSessionRequest.HeartbeatRequest(new NZAuthData(null, "zat-1"), 1, 30));
            Assert.Null(NZSessionRequest.LocalPlayerRequest(null));
        }

        [Fact]
        public void OptionalTagsAndEventDataAreLeftOut()
        {
            NZCore.instance.localPlayer = new NZLocalPlayer("player-1");
            // A null second tag drops the tag2 key, while a null log body still keeps the logBody
            // key. EventLogRequest instead omits eventData when it is null.
            var log = NZSessionRequest.LogRequest("code", "tag", null, null);
            Assert.Equal("tag", log.body["tag1"]);
            Assert.False(log.body.ContainsKey("tag2"));
            Assert.True(log.body.ContainsKey("logBody"));
            Assert.False(NZSessionRequest.EventLogRequest("event", null).body.ContainsKey("eventData"));
        }

        [Fact]
        public void WireFormIsAnArrayOfUriHeaderAndBody()
        {
            // The non-ASCII character checks that the wire text keeps it literal rather than
            // escaping it.
            var request = new NZSessionRequest("game://v1/é", new Dictionary<string, object> { { "n", 1 } });
            request.transactionNo = 7;
            string expected = "[\"game://v1/é\",{\"txNo\":7},{\"n\":1}]";
            // The request is a JSON array of the URI, a header holding the transaction number, and
            // the body. The encoded form is Base64 of that text's UTF-8 bytes, and serialising
            // leaves transactionNo as it was set.
            Assert.Equal(expected, request.RequestString());
            Assert.Equal(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(expected)), request.EncodedRequestString());
            Assert.Equal(7, request.transactionNo);
        }

        [Fact]
        public void JsonComesBackAsPlainObjects()
        {
            // Parsed JSON uses plain types: objects become Dictionary<string, object> and arrays
            // List<object>. Whole numbers become long (hence 1L), decimals become double, and
            // date-like text stays a string.
            var parsed = NZJson.JsonToObject<List<object>>("[{\"a\": [1, 2.5, \"2026-01-01T00:00:00Z\", null, true]}]");
            var list = (List<object>)((Dictionary<string, object>)parsed[0])["a"];
            Assert.Equal(new object[] { 1L, 2.5, "2026-01-01T00:00:00Z", null, true }, list.ToArray());
        }
    }
}
