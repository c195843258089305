/*
 * Checks how NZConfiguration is built: from the shipped file by the parameterless constructor,
 * from positional arguments, and from a dictionary of text values. Endpoint URLs follow zone and
 * stage, and market, stage and level text are normalised. The file and positional constructors
 * also write the chosen level into the static NZDebug.logLevel, which all later tests share, so a
 * test that changes it sets it back.
 */
using System.Collections.Generic;
using GalraLin.Common;
using GalraLin.SDK;
using Xunit;
using static GalraLin.SDK.NZConfiguration;

namespace GalraLin.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void ShippedFileSelectsTheAlphaEndpointsAndVerboseLogging()
        {
            // Set to None first so that the Verbose checked below can only have come from the
            // constructor; the shipped file's Debug level still yields Verbose logging.
            NZDebug.logLevel = NZDebugLevel.None;
            var configuration = new NZConfiguration();
            Assert.Equal("sample-app", configuration.appId);
            Assert.Equal(NZServerType.Alpha, configuration.serverType);
            Assert.Equal(NZDebugLevel.Debug, configuration.debugLevel);
            Assert.False(configuration.useGameFramework);
            Assert.Equal("ws://dev.platform.example:11411/session", configuration.sessionUrl);
            Assert.Equal("http://dev.platform.example:11421/service", configuration.openApiUrl);
            Assert.Equal(NZDebugLevel.Verbose, NZDebug.logLevel);
        }

        /// <summary>
        /// Zone text matches without case, as the KR and Global rows show. Alpha gives the same
        /// three endpoints in both zones, while Beta and Live differ by zone. An unknown zone such
        /// as mars leaves all three URLs null rather than failing.
        /// </summary>
        [Theory]
        [InlineData("kr", NZServerType.Alpha, "https://dev.platform.example:11401/v2/app", "ws://dev.platform.example:11411/session", "http://dev.platform.example:11421/service")]
        [InlineData("KR", NZServerType.Beta, "https://beta-infodesk-ap-northeast-1-valrinor.platform.example/v2/app", "wss://beta-session-ap-northeast-1-valrinor.platform.example/session", "https://beta-openapi-valrinor.platform.example/service")]
        [InlineData("kr", NZServerType.Live, "https://live-infodesk-ap-northeast-1-valrinor.platform.example/v2/app", "wss://live-session-ap-northeast-1-valrinor.platform.example/session", "https://openapi-valrinor.platform.example/service")]
        [InlineData("global", NZServerType.Alpha, "https://dev.platform.example:11401/v2/app", "ws://dev.platform.example:11411/session", "http://dev.platform.example:11421/service")]
        [InlineData("Global", NZServerType.Beta, "https://beta-infodesk-us-west-1-valrinor.platform.example/v2/app", "wss://beta-session-us-west-1-valrinor.platform.example/session", "https://beta-openapi-us-west-1-valrinor.platform.example/service")]
        [InlineData("global", NZServerType.Live, "https://live-infodesk-us-west-1-valrinor.platform.example/v2/app", "wss://live-session-us-west-1-valrinor.platform.example/session", "https://live-openapi-us-west-1-valrinor.platform.example/service")]
        [InlineData("mars", NZServerType.Live, null, null, null)]
        public void EndpointsFollowZoneAndStage(string zone, NZServerType type, string infodeskUrl, string sessionUrl, string openApiUrl)
        {
            // Arguments in order: zone, stage, app id, app secret, app version, market, debug
            // level.
            var configuration = new NZConfiguration(zone, type, "app", "secret", "1.0", "GooglePlay", NZDebugLevel.Error);
            Assert.Equal(infodeskUrl, configuration.infodeskUrl);
            Assert.Equal(sessionUrl, configuration.sessionUrl);
            Assert.Equal(openApiUrl, configuration.openApiUrl);
        }

        [Fact]
        public void CodeBuiltConfigurationStoresTextAndSetsTheLogLevel()
        {
            // This constructor changes the global log level to Error, which is why the test ends
            // by restoring Verbose.
            var configuration = new NZConfiguration("kr", NZServerType.Beta, "app", "secret", "1.0", "GooglePlay", NZDebugLevel.Error);
            Assert.Equal(NZDebugLevel.Error, NZDebug.logLevel);
            // GooglePlay is stored with its first letter lowered. ToString writes the settings as
            // JSON in this key order, with stage and level names lowercased.
            Assert.Equal("googlePlay", configuration.market);
            Assert.Equal("{\"serverZone\":\"kr\",\"serverType\":\"beta\",\"appId\":\"app\",\"appSecret\":\"secret\","
                + "\"appVersion\":\"1.0\",\"market\":\"googlePlay\",\"debugLevel\":\"error\"}", configuration.ToString());
            // Restores the shared level so later tests log as the shipped file would.
            NZDebug.logLevel = NZDebugLevel.Verbose;
        }

        [Fact]
        public void LevelsAndStagesAreReadFromTextWithoutCase()
        {
            // Enum names are matched without case, so ERROR gives Error and Beta gives Beta.
            var known = new NZConfiguration(new Dictionary<string, object> { { "debugLevel", "ERROR" }, { "serverType", "Beta" } });
            Assert.Equal(NZDebugLevel.Error, known.debugLevel);
            Assert.Equal(NZServerType.Beta, known.serverType);
            // Unrecognised text does not throw: an unknown level falls back to None and an unknown
            // stage falls back to Live.
            var unknown = new NZConfiguration(new Dictionary<string, object> { { "debugLevel", "loud" }, { "serverType", "gamma" } });
            Assert.Equal(NZDebugLevel.None, unknown.debugLevel);
            Assert.Equal(NZServerType.Live, unknown.serverType);
            // A key present with a null value is treated like a missing one, so GetValueOrDefault
            // returns the supplied Error default.
            var empty = new NZConfiguration(new Dictionary<string, object> { { "debugLevel", null } });
            Assert.Equal(NZDebugLevel.Error, SKObjectExt.GetValueOrDefault(empty, "debugLevel", NZDebugLevel.Error));
        }
    }
}
