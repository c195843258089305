/*
 * Holds the SDK settings as string-keyed entries in the inherited dictionary, storing enums as
 * lowercase strings and converting them back to enums in the property getters. A configuration is
 * built in one of three ways: from explicit arguments, from the "configuration" object of a JSON
 * file, or by wrapping an existing dictionary. The first two also pick the infodesk, session and
 * open API endpoints from the server zone and server type, store them as entries, and set the
 * global NZDebug log level. The internal endpoint properties then read those stored entries rather
 * than recomputing them.
 */
using System.Collections.Generic;

using GalraLin.Common;

namespace GalraLin.SDK
{
    /// <summary>
    /// SDK 초기화할 때 지정하는 설정 정보.
    /// </summary>
    [System.Serializable]
	public sealed class NZConfiguration : NZObject<string, object>
    {
        private static readonly string currentServerZone = "global";

        /// <summary>
        /// Entry keys in the backing dictionary. The JSON file's configuration object, and any
        /// dictionary passed to the wrapping constructor, must use these same names for the getters
        /// to find their values.
        /// </summary>
        private static readonly string keyAppId            = "appId";
        private static readonly string keyAppSecret        = "appSecret";
        private static readonly string keyAppVersion       = "appVersion";
        private static readonly string keyMarket           = "market";
        private static readonly string keyDebugLevel       = "debugLevel";

        private static readonly string keyServerType       = "serverType";
        private static readonly string keyServerZone       = "serverZone";
        private static readonly string keyUseGameFramework = "useGameFramework";
            

        private static readonly string keyInfodeskUrl      = "infodeskUrl";
        private static readonly string keySessionUrl       = "sessionUrl";
        private static readonly string keyOpenApiUrl       = "openApiUrl";

        /// <summary>
        /// Zone names are compared ignoring case in the endpoint lookups, so "KR" and "Global"
        /// match as well.
        /// </summary>
        private static readonly string serverZoneKR        = "kr";
        private static readonly string serverZoneGlobal    = "global";

        /// <summary>
        /// Stored forms of NZServerType. GetServerTypeString writes these, and
        /// GetServerTypeFromString reads them back ignoring case.
        /// </summary>
        private static readonly string serverTypeAlpha     = "alpha";
        private static readonly string serverTypeBeta      = "beta";
        private static readonly string serverTypeLive      = "live";

        /// <summary>
        /// Stored forms of NZDebugLevel. GetDebugLevelString writes these, and
        /// GetDebugLevelFromString reads them back ignoring case.
        /// </summary>
        private static readonly string debugLevelVerbose   = "verbose";
        private static readonly string debugLevelDebug     = "debug";
        private static readonly string debugLevelError     = "error";
        private static readonly string debugLevelNone      = "none";

        /// <summary>
        /// Endpoint table indexed by zone and server type. Only InfodeskUrl, SessionUrl and
        /// OpenApiUrl read it.
        /// </summary>
        private static readonly string infodeskUrlKRAlpha
            = "https://dev.platform.example:11401/v2/app";
        private static readonly string sessionUrlKRAlpha
            = "ws://dev.platform.example:11411/session";
        private static readonly string openApiUrlKRAlpha
            = "http://dev.platform.example:11421/service";

        private static readonly string infodeskUrlKRBeta
            = "https://beta-infodesk-ap-northeast-1-valrinor.platform.example/v2/app";
        private static readonly string sessionUrlKRBeta 
            = "wss://beta-session-ap-northeast-1-valrinor.platform.example/session";
        private static readonly string openApiUrlKRBeta
            = "https://beta-openapi-valrinor.platform.example/service";

        private static readonly string infodeskUrlKRLive 
            = "https://live-infodesk-ap-northeast-1-valrinor.platform.example/v2/app";
        private static readonly string sessionUrlKRLive 
            = "wss://live-session-ap-northeast-1-valrinor.platform.example/session";
        private static readonly string openApiUrlKRLive 
            = "https://openapi-valrinor.platform.example/service";

        /// <summary>
        /// The global alpha entries repeat the KR alpha values, so alpha resolves to the same
        /// endpoints in either zone.
        /// </summary>
        private static readonly string infodeskUrlGlobalAlpha
            = "https://dev.platform.example:11401/v2/app";
        private static readonly string sessionUrlGlobalAlpha
            = "ws://dev.platform.example:11411/session";
        private static readonly string openApiUrlGlobalAlpha
            = "http://dev.platform.example:11421/service";

        private static readonly string infodeskUrlGlobalBeta
            = "https://beta-infodesk-us-west-1-valrinor.platform.example/v2/app";
        private static readonly string sessionUrlGlobalBeta 
            = "wss://beta-session-us-west-1-valrinor.platform.example/session";
        private static readonly string openApiUrlGlobalBeta
            = "https://beta-openapi-us-west-1-valrinor.platform.example/service";

        private static readonly string infodeskUrlGlobalLive 
            = "https://live-infodesk-us-west-1-valrinor.platform.example/v2/app";
        private static readonly string sessionUrlGlobalLive 
            = "wss://live-session-us-west-1-valrinor.platform.example/session";
        private static readonly string openApiUrlGlobalLive 
            = "https://live-openapi-us-west-1-valrinor.platform.example/service";

        /// <summary>
        /// 앱 아이디.
        /// </summary>
        public string appId 
        {
            get { return SKObjectExt.GetValueOrDefault<string, string>(this, keyAppId, null); }
        }

        /// <summary>
        /// 앱 시크릿.
        /// </summary>
        public string appSecret 
        {
            get { return SKObjectExt.GetValueOrDefault<string, string>(this, keyAppSecret, null); }
        }

        /// <summary>
        /// 앱 버전.
        /// </summary>
        public string appVersion 
        {
            get { return SKObjectExt.GetValueOrDefault<string, string>(this, keyAppVersion, null); }
        }

        /// <summary>
        /// 마켓.
        /// </summary>
        public string market 
        {
            get { 
                string raw = SKObjectExt.GetValueOrDefault<string, string>(this, keyMarket, null);
                // Lowercases only the first character and keeps the rest, so "GooglePlay" becomes
                // "googlePlay" and "ONE" becomes "oNE". The stored value must be non-null and at
                // least one character long for Substring to succeed.
                return raw.Substring (0, 1).ToLower() + raw.Substring(1);
            }
        }

        /// <summary>
        /// 디버그 레벨.
        /// </summary>
        /// <value>The debug level.</value>
        public NZDebugLevel debugLevel 
        {
            get {
                string raw = SKObjectExt.GetValueOrDefault<string, string>(this, keyDebugLevel, null);
                // Converts on every read, so a JSON value such as "DEBUG" comes back as
                // NZDebugLevel.Debug, and any unrecognised text comes back as None.
                return GetDebugLevelFromString (raw);
            }
        }

        /// <summary>
        /// 서버 타입.
        /// </summary>
        public NZServerType serverType
        {
            get {
                string raw = SKObjectExt.GetValueOrDefault<string, string>(this, keyServerType, null);
                // Converts on every read. "Beta" or "BETA" yields Beta, and any other non-null
                // text yields Live.
                return GetServerTypeFromString (raw);
            }
        }

        public bool useGameFramework
        {
            get { return SKObjectExt.GetValueOrDefault<string, bool>(this, keyUseGameFramework, false); }
        }

        /// <summary>
        /// 서버 영역.
        /// </summary>
        internal string serverZone
        {
            // Read by the file-loading constructor after the backing dictionary is replaced, to
            // choose the endpoints.
            get { return SKObjectExt.GetValueOrDefault<string, string>(this, keyServerZone, null); }
        }

        /// <summary>
        /// Infodesk 주소.
        /// </summary>
        internal string infodeskUrl
        {
            get { return SKObjectExt.GetValueOrDefault<string, string>(this, keyInfodeskUrl, null); }
        }

        /// <summary>
        /// Session 서버 주소.
        /// </summary>
        internal string sessionUrl 
        {
            get { return SKObjectExt.GetValueOrDefault<string, string>(this, keySessionUrl, null); }
        }

        internal string openApiUrl 
        {
            get { return SKObjectExt.GetValueOrDefault<string, string>(this, keyOpenApiUrl, null); }
        }

        /// <summary>
        /// Each member maps one-to-one to a lowercase string through GetDebugLevelString and
        /// GetDebugLevelFromString. The same enum is assigned to NZDebug.logLevel.
        /// </summary>
        public enum NZDebugLevel
        {
            Verbose,
            Debug,
            Error,
            None,
        }

        /// <summary>
        /// 서버 타입.
        /// </summary>
        public enum NZServerType
        {
            /// <summary>
            /// Each member maps one-to-one to a lowercase string, and Live is the fallback in both
            /// directions of the conversion.
            /// </summary>
            Alpha,
            Beta,
            Live,
        }


		/// <summary>
		/// Stores the enums as their lowercase strings rather than as enum values, so the getters
		/// and ToString see the same form that a dictionary loaded from JSON would hold. The
		/// endpoint entries are computed once here from the arguments; the getters do not recompute
		/// them.
		/// </summary>
		internal NZConfiguration(
			string serverZone,
			NZServerType serverType,
			string appId,
			string appSecret,
			string appVersion,
			string market,
			NZDebugLevel debugLevel)
        {
            this[keyAppId        ] = appId;
            this[keyAppSecret    ] = appSecret;
            this[keyAppVersion   ] = appVersion;
            this[keyMarket       ] = market;
            this[keyDebugLevel   ] = GetDebugLevelString(debugLevel);

            this[keyServerZone   ] = serverZone;
            this[keyServerType   ] = GetServerTypeString(serverType);

            // serverZone must be non-null, because each lookup calls Equals on it. A zone other
            // than kr or global stores null for all three endpoints.
            this[keyInfodeskUrl ] = InfodeskUrl (serverZone, serverType);
            this[keySessionUrl  ] = SessionUrl (serverZone, serverType);
            this[keyOpenApiUrl  ] = OpenApiUrl (serverZone, serverType);

            // Sets the static log level for the whole SDK, so whichever configuration is
            // constructed last decides the logging.
            NZDebug.logLevel = debugLevel;
        }
        internal NZConfiguration ()
        {
            // The path is relative to the process working directory. The file must hold a
            // top-level object with a "configuration" entry.
            string jsonInString = System.IO.File.ReadAllText ("Assets/Resources/Valrinor/ValrinorSharedData.json");

            var instanceDict = NZJson.JsonToObject<Dictionary<string, object>> (jsonInString);
            
            // Replaces the backing dictionary with the file's configuration object. This must
            // happen first, because serverZone and serverType below read from it.
            _dictionary = (Dictionary<string, object>)instanceDict["configuration"];

            // Writes into the dictionary taken from the file and overwrites any endpoint entries
            // already there with the derived values.
            this[keyInfodeskUrl ] = InfodeskUrl (serverZone, serverType);
            this[keySessionUrl  ] = SessionUrl (serverZone, serverType);
            this[keyOpenApiUrl  ] = OpenApiUrl (serverZone, serverType);

            // Logs the chosen infodesk and session endpoints through Unity's console.
            UnityEngine.Debug.Log (this[keyInfodeskUrl]);
            UnityEngine.Debug.Log (this[keySessionUrl]);
            // Always Verbose here, whatever debugLevel the file holds; the debugLevel property
            // still reports the file's value.
            NZDebug.logLevel = NZDebugLevel.Verbose;
        }


        /// <summary>
        /// Wraps an existing dictionary without deriving endpoints or changing the log level. The
        /// endpoint getters therefore return only what the dictionary already holds.
        /// </summary>
        internal NZConfiguration (Dictionary<string, object> dic) : base(dic)
        {
        }
        
        /// <summary>
        /// Looks up the zone first, then the type. For example, ("KR", Beta) gives the KR beta
        /// infodesk entry, and ("global", Live) gives the global live entry.
        /// </summary>
        private string InfodeskUrl(string serverZone, NZServerType serverType)
        {
            if (serverZone.Equals (serverZoneKR, System.StringComparison.OrdinalIgnoreCase)) {
                if (serverType == NZServerType.Live) {
                    return infodeskUrlKRLive;
                } else if (serverType == NZServerType.Beta) {
                    return infodeskUrlKRBeta;
                } else if (serverType == NZServerType.Alpha) {
                    return infodeskUrlKRAlpha;
                }
            } else if (serverZone.Equals (serverZoneGlobal, System.StringComparison.OrdinalIgnoreCase)) {
                if (serverType == NZServerType.Live) {
                    return infodeskUrlGlobalLive;
                } else if (serverType == NZServerType.Beta) {
                    return infodeskUrlGlobalBeta;
                } else if (serverType == NZServerType.Alpha) {
                    return infodeskUrlGlobalAlpha;
                }
            }
            // Reached for an unknown zone, or for a serverType value outside the three defined
            // members.
            return null;
        }

        /// <summary>
        /// Same zone-then-type selection as InfodeskUrl, returning the session endpoint, with null
        /// for an unknown zone.
        /// </summary>
        private string SessionUrl(string serverZone, NZServerType serverType)
        {
            if (serverZone.Equals (serverZoneKR, System.StringComparison.OrdinalIgnoreCase)) {
                if (serverType == NZServerType.Live) {
                    return sessionUrlKRLive;
                } else if (serverType == NZServerType.Beta) {
                    return sessionUrlKRBeta;
                } else if (serverType == NZServerType.Alpha) {
                    return sessionUrlKRAlpha;
                }
            } else if (serverZone.Equals (serverZoneGlobal, System.StringComparison.OrdinalIgnoreCase)) {
                            if (serverType == NZServerType.Live) {
                    return sessionUrlGlobalLive;
                } else if (serverType == NZServerType.Beta) {
                    return sessionUrlGlobalBeta;
                } else if (serverType == NZServerType.Alpha) {
                    return sessionUrlGlobalAlpha;
                }
            }
            return null;
        }

        /// <summary>
        /// Same zone-then-type selection as InfodeskUrl, returning the open API endpoint, with null
        /// for an unknown zone.
        /// </summary>
        private string OpenApiUrl(string serverZone, NZServerType serverType)
        {
            if (serverZone.Equals (serverZoneKR, System.StringComparison.OrdinalIgnoreCase)) {
                    if (serverType == NZServerType.Live) {
                    return openApiUrlKRLive;
                } else if (serverType == NZServerType.Beta) {
                    return openApiUrlKRBeta;
                } else if (serverType == NZServerType.Alpha) {
                    return openApiUrlKRAlpha;
                }
            } else if (serverZone.Equals (serverZoneGlobal, System.StringComparison.OrdinalIgnoreCase)) {
                    if (serverType == NZServerType.Live) {
                    return openApiUrlGlobalLive;
                } else if (serverType == NZServerType.Beta) {
                    return openApiUrlGlobalBeta;
                } else if (serverType == NZServerType.Alpha) {
                    return openApiUrlGlobalAlpha;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a JSON-shaped string by plain formatting. Each value goes through its getter and
        /// back, so a stored "BETA" prints as "beta", an unrecognised server type prints as "live",
        /// and market has its first letter lowered. Endpoint entries and useGameFramework are not
        /// included.
        /// </summary>
        public override string ToString()
        {
            return "{" + string.Format(
                "\"serverZone\":\"{0}\","
                    + "\"serverType\":\"{1}\","
                    + "\"appId\":\"{2}\","
                    + "\"appSecret\":\"{3}\","
                    + "\"appVersion\":\"{4}\","
                    + "\"market\":\"{5}\","
                    + "\"debugLevel\":\"{6}\"",
                serverZone, GetServerTypeString(serverType), appId, appSecret, appVersion, market, GetDebugLevelString(debugLevel)) 
                    + "}";
        }

        /// <summary>
        /// Enum to stored string. Live is returned for any value outside the three members, for
        /// example (NZServerType)7.
        /// </summary>
        private static string GetServerTypeString(NZServerType serverType){
            if (serverType == NZServerType.Live) {
                return serverTypeLive;
            } else if (serverType == NZServerType.Beta) {
                return serverTypeBeta;
            } else if (serverType == NZServerType.Alpha) {
                return serverTypeAlpha;
            }
            return serverTypeLive;
        }

        /// <summary>
        /// Stored string to enum, ignoring case. serverTypeStr must be non-null, since Equals is
        /// called on it. Text that matches none of the three names maps to Live.
        /// </summary>
        private static NZServerType GetServerTypeFromString(string serverTypeStr){
            if (serverTypeStr.Equals (serverTypeLive, System.StringComparison.OrdinalIgnoreCase)) {
                return NZServerType.Live;
            } else if (serverTypeStr.Equals (serverTypeBeta, System.StringComparison.OrdinalIgnoreCase)) {
                return NZServerType.Beta;
            } else if (serverTypeStr.Equals (serverTypeAlpha, System.StringComparison.OrdinalIgnoreCase)) {
                return NZServerType.Alpha;
            }
            return NZServerType.Live;
        }

        /// <summary>
        /// Enum to stored string for the four defined levels, used by the main constructor and
        /// ToString.
        /// </summary>
        private static string GetDebugLevelString(NZDebugLevel debugLevel){
            if (debugLevel == NZDebugLevel.Verbose) {
                return debugLevelVerbose;
            } else if (debugLevel == NZDebugLevel.Debug) {
                return debugLevelDebug;
            } else if (debugLevel == NZDebugLevel.Error) {
                return debugLevelError;
            } else if (debugLevel == NZDebugLevel.None) {
                return debugLevelNone;
            }
            return serverTypeLive;
        }

        /// <summary>
        /// Stored string to enum, ignoring case. For example, "Error" yields Error, while "warn" or
        /// an empty string yields None. debugLevelStr must be non-null, since Equals is called on
        /// it.
        /// </summary>
        private static NZDebugLevel GetDebugLevelFromString(string debugLevelStr){
            if (debugLevelStr.Equals (debugLevelVerbose, System.StringComparison.OrdinalIgnoreCase)) {
                return NZDebugLevel.Verbose;
            } else if (debugLevelStr.Equals (debugLevelDebug, System.StringComparison.OrdinalIgnoreCase)) {
                return NZDebugLevel.Debug;
            } else if (debugLevelStr.Equals (debugLevelError, System.StringComparison.OrdinalIgnoreCase)) {
                return NZDebugLevel.Error;
            } else if (debugLevelStr.Equals (debugLevelNone, System.StringComparison.OrdinalIgnoreCase)) {
                return NZDebugLevel.None;
            }
            return NZDebugLevel.None;
        }
    }

}
