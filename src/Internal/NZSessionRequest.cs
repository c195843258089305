/*
 * Builds the request messages the client sends: each holds a scheme-style URI (auth, coupon,
 * infodesk, log, presence, profile, promotion), a header dictionary and a body dictionary. Static
 * factory methods check their inputs, fill the body from app configuration
 * (`NZCore.instance.configuration`), device data (`NZSystemInternal.instance`) and the caller's
 * account or auth data, then call a constructor. The factories wrapped in try/catch log any
 * exception through `NZDebug.Exception` and return null, so null means either rejected input or a
 * failure while building. `LoginRequest` chooses which login factory to call. A finished request
 * is turned into a JSON array string by `RequestString` and then Base64 by `EncodedRequestString`.
 */
using System.Collections.Generic;
using GalraLin.SDK;

namespace GalraLin.Internal
{
	/// <summary>
	/// Immutable apart from the header entry that `transactionNo` writes; the URI and the
	/// dictionary references are fixed at construction.
	/// </summary>
	public sealed class NZSessionRequest
	{
		/// <summary>
		/// Header key read and written by `transactionNo`; it is set in the static constructor
		/// rather than inline, so it holds its value before any member can use it.
		/// </summary>
		private static readonly string keyTransactionNo;
		/// <summary>
		/// Endpoint address; `ToString` writes it between quotes unchanged, while `RequestString`
		/// passes it to the JSON serializer.
		/// </summary>
		private string _uri;
		/// <summary>
		/// May be null when the three-argument constructor is given null; the `transactionNo`
		/// setter creates it on first write.
		/// </summary>
		private Dictionary<string, object> _header;
		/// <summary>
		/// Payload built by the factory methods; its key names come from the static key fields
		/// below.
		/// </summary>
		private Dictionary<string, object> _body;
		public string uri
		{
			get
			{
				return this._uri;
			}
		}
		/// <summary>
		/// Returns the live dictionary, so changes made by the caller change this request.
		/// </summary>
		public Dictionary<string, object> header
		{
			get
			{
				return this._header;
			}
		}
		public Dictionary<string, object> body
		{
			get
			{
				return this._body;
			}
		}
		/// <summary>
		/// Stored as a boxed int under the `txNo` header key rather than in a field, so it is sent
		/// as part of the header.
		/// </summary>
		public int transactionNo
		{
			get
			{
				// A missing header or a missing key both read as 0, so 0 cannot be told apart from
				// "never set".
				if (this._header != null && this._header.ContainsKey(NZSessionRequest.keyTransactionNo))
				{
					// Unboxing cast: the value must be a boxed `int`; a `long` or another type
					// stored under this key by other code would throw `InvalidCastException` here.
					return (int)this._header[NZSessionRequest.keyTransactionNo];
				}
				return 0;
			}
			set
			{
				if (this._header == null)
				{
					this._header = new Dictionary<string, object>();
				}
				// After the removal, the indexer assignment below adds the entry again with the
				// new value; setting 5 and then 7 leaves one `txNo` entry holding 7.
				if (this._header.ContainsKey(NZSessionRequest.keyTransactionNo))
				{
					this._header.Remove(NZSessionRequest.keyTransactionNo);
				}
				this._header[NZSessionRequest.keyTransactionNo] = value;
			}
		}
		/// <summary>
		/// Wire names for body fields. Each factory adds a given key at most once, because
		/// `Dictionary.Add` throws on a duplicate key, and that exception would be caught and
		/// turned into a null request.
		/// </summary>
		private static readonly string keySerialNo = "serialNo";
		private static readonly string keyIdpId = "idpId";
		private static readonly string keyAccessToken = "accessToken";
		private static readonly string keyZAT = "zat";
		private static readonly string keyLoginType = "loginType";
		/// <summary>
		/// The two values of the `loginType` body field; each login factory picks one from its
		/// `autoLogin` flag.
		/// </summary>
		private static readonly string keyLoginType_Auto = "auto";
		private static readonly string keyLoginType_Manual = "manual";
		private static readonly string keyPublicKeyUrl = "publicKeyUrl";
		private static readonly string keySignature = "signature";
		private static readonly string keySalt = "salt";
		private static readonly string keyTimestamp = "timestamp";
		private static readonly string keyBundleId = "bundleId";
		private static readonly string keyGspAppId = "gspAppId";
		private static readonly string keyGspAppSecret = "gspAppSecret";
		private static readonly string keyAppId = "appId";
		private static readonly string keyAppSecret = "appSecret";
		private static readonly string keyAppVer = "appVer";
		private static readonly string keySdkVer = "sdkVer";
		private static readonly string keyOS = "os";
		private static readonly string keyMarket = "market";
		private static readonly string keyLanguage = "lang";
		private static readonly string keyCountry = "country";
		private static readonly string keyDeviceId = "deviceId";
		private static readonly string keyTelecom = "telecom";
		private static readonly string keyDeviceModel = "deviceModel";
		private static readonly string keyOSVer = "osVer";
		private static readonly string keyNetwork = "network";
		private static readonly string keyPlayerId = "playerId";
		private static readonly string keyCouponCode = "couponCode";
		private static readonly string keyDeviceNick = "deviceNick";
		private static readonly string keyModUser = "modUser";
		private static readonly string keyCode = "code";
		private static readonly string keyTag1 = "tag1";
		private static readonly string keyTag2 = "tag2";
		private static readonly string keyLogBody = "logBody";
		private static readonly string keyEventId = "eventId";
		private static readonly string keyEventData = "eventData";
		private static readonly string keySequence = "seq";
		/// <summary>
		/// The wire name is plural although `HeartbeatRequest` stores a single `long` under it.
		/// </summary>
		private static readonly string keyHeartbeatInterval = "heartbeatIntervals";
		private static readonly string keyFields = "fields";
		private static readonly string keyPlayerIds = "playerIds";
		private static readonly string keyIdpCode = "idpCode";
		private static readonly string keyIdpIds = "idpIds";
		private static readonly string keyCustomProperty = "customProperty";
		private static readonly string keyAgreement = "agreement";
		/// <summary>
		/// Keeps the given header reference, which may be null; `transactionNo` copes with a null
		/// header, but `ToString` then passes null to the serializer.
		/// </summary>
		internal NZSessionRequest(string uri, Dictionary<string, object> header, Dictionary<string, object> body)
		{
			this._uri = uri;
			this._header = header;
			this._body = body;
		}
		/// <summary>
		/// Used by every factory in this class; it always starts with an empty header, so the
		/// factories never add header entries themselves.
		/// </summary>
		internal NZSessionRequest(string uri, Dictionary<string, object> body)
		{
			this._uri = uri;
			this._header = new Dictionary<string, object>();
			this._body = body;
		}
		/// <summary>
		/// Static field initializers run before this body, so every key field has its value before
		/// the type is first used.
		/// </summary>
		static NZSessionRequest()
		{
			NZSessionRequest.keyTransactionNo = "txNo";
		}
		public override string ToString() { return "{" + string.Format("\"uri\":\"{0}\",\"header\":{1},\"body\":{2}", uri, GalraLin.Common.NZJson.ObjectToJson(header), GalraLin.Common.NZJson.ObjectToJson(body)) + "}"; }
		/// <summary>
		/// Wire form: a three-element JSON array [uri, header, body] read by position, so the order
		/// of the list items must not change.
		/// </summary>
		public string RequestString() { return GalraLin.Common.NZJson.ObjectToJson(new List<object>() { this._uri, this._header, this._body }); }
		/// <summary>
		/// Base64 of the UTF-8 bytes of `RequestString`; the output has 4 characters for every 3
		/// bytes, rounded up, so a 10-byte request becomes 16 characters.
		/// </summary>
		public string EncodedRequestString()
		{
			string plain = RequestString();
			byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes(plain);
			return System.Convert.ToBase64String(messageBytes);
		}
		/// <summary>
		/// A valid account is needed even when a valid `authData` would be used, and any null or
		/// invalid account returns null before auth data is looked at.
		/// </summary>
		public static NZSessionRequest LoginRequest(NZAccount account, NZAuthData authData)
		{
			if (account == null || !account.IsValid())
			{
				return null;
			}
			// A valid auth data takes priority: it leads to a ZAT login marked automatic
			// (`autoLogin` true), and the account's provider is not used.
			if (authData != null && authData.IsValid())
			{
				return NZSessionRequest.ZATLoginRequest(authData, true);
			}
			// Without valid auth data, the provider code picks the login endpoint, each marked
			// manual (`autoLogin` false); a code that matches no branch falls through to null.
			if (account.idpCode.Equals(NZAccount.NZIdpCode.Device))
			{
				return NZSessionRequest.DeviceLoginRequest(account, false);
			}
			else if (account.idpCode.Equals(NZAccount.NZIdpCode.Facebook))
			{
				return NZSessionRequest.FacebookLoginRequest(account, false);
			}
			else if (account.idpCode.Equals(NZAccount.NZIdpCode.AppleGameCenter))
			{
				return NZSessionRequest.AppleGameCenterLoginRequest(account, false);
			}
			else if (account.idpCode.Equals(NZAccount.NZIdpCode.GSP))
			{
				return NZSessionRequest.GSPLoginRequest(account, false);
			}
			else if (account.idpCode.Equals(NZAccount.NZIdpCode.Steam))
			{
				return NZSessionRequest.SteamLoginRequest(account, false);
			}
			return null;
		}
		/// <summary>
		/// The `zat` field carries `authData.valrinorAccessToken` and `playerId` names the player;
		/// no account is needed, and the device fields are read from the current system state.
		/// </summary>
		public static NZSessionRequest ZATLoginRequest(NZAuthData authData, bool autoLogin)
		{
			// If anything in the body-building throws, for example a duplicate key, the catch
			// block logs it and the method returns null.
			try
			{
				if (authData == null || !authData.IsValid())
				{
					return null;
				}
				string uri = "auth://v2/zat/login";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyAppSecret, NZCore.instance.configuration.appSecret);
				body.Add(NZSessionRequest.keyPlayerId, authData.playerId);
				body.Add(NZSessionRequest.keyZAT, authData.valrinorAccessToken);
				body.Add(NZSessionRequest.keyDeviceId, NZSystemInternal.instance.deviceId);
				body.Add(NZSessionRequest.keyCountry, NZSystemInternal.instance.countryCode);
				body.Add(NZSessionRequest.keyLanguage, NZSystemInternal.instance.languageCode);
				body.Add(NZSessionRequest.keyAppVer, NZCore.instance.configuration.appVersion);
				body.Add(NZSessionRequest.keySdkVer, NZUnity.sdkVersion);
				body.Add(NZSessionRequest.keyOS, NZSystemInternal.instance.os);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				body.Add(NZSessionRequest.keyTelecom, NZSystemInternal.instance.telecom);
				body.Add(NZSessionRequest.keyDeviceModel, NZSystemInternal.instance.deviceModel);
				body.Add(NZSessionRequest.keyOSVer, NZSystemInternal.instance.osVersion);
				body.Add(NZSessionRequest.keyNetwork, NZSystemInternal.instance.networkType);
				// "auto" when `autoLogin` is true, otherwise "manual"; `LoginRequest` passes true
				// here.
				body.Add(NZSessionRequest.keyLoginType, autoLogin ? NZSessionRequest.keyLoginType_Auto : NZSessionRequest.keyLoginType_Manual);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Unlike the other provider logins, this one sends no `idpId`; the account's `userId` goes
		/// under the `deviceId` key instead of the system device id.
		/// </summary>
		public static NZSessionRequest DeviceLoginRequest(NZAccount account, bool autoLogin)
		{
			try
			{
				if (account == null || !account.IsValid())
				{
					return null;
				}
				string uri = "auth://v2/auth/loginValrinorDevice2";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyAppSecret, NZCore.instance.configuration.appSecret);
				// The `deviceId` field here holds `account.userId`, not
				// `NZSystemInternal.instance.deviceId`.
				body.Add(NZSessionRequest.keyDeviceId, account.userId);
				// The system serial number is sent as well; the Facebook and Apple Game Center
				// logins do not send it.
				body.Add(NZSessionRequest.keySerialNo, NZSystemInternal.instance.serialNo);
				body.Add(NZSessionRequest.keyAccessToken, account.accessToken);
				body.Add(NZSessionRequest.keyCountry, NZSystemInternal.instance.countryCode);
				body.Add(NZSessionRequest.keyLanguage, NZSystemInternal.instance.languageCode);
				body.Add(NZSessionRequest.keyAppVer, NZCore.instance.configuration.appVersion);
				body.Add(NZSessionRequest.keySdkVer, NZUnity.sdkVersion);
				body.Add(NZSessionRequest.keyOS, NZSystemInternal.instance.os);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				body.Add(NZSessionRequest.keyTelecom, NZSystemInternal.instance.telecom);
				body.Add(NZSessionRequest.keyDeviceModel, NZSystemInternal.instance.deviceModel);
				body.Add(NZSessionRequest.keyOSVer, NZSystemInternal.instance.osVersion);
				body.Add(NZSessionRequest.keyNetwork, NZSystemInternal.instance.networkType);
				body.Add(NZSessionRequest.keyLoginType, autoLogin ? NZSessionRequest.keyLoginType_Auto : NZSessionRequest.keyLoginType_Manual);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Sends the account's user id as `idpId` and its access token; the system's own device id
		/// goes in `deviceId`.
		/// </summary>
		public static NZSessionRequest FacebookLoginRequest(NZAccount account, bool autoLogin)
		{
			try
			{
				if (account == null || !account.IsValid())
				{
					return null;
				}
				string uri = "auth://v2/auth/loginFacebook";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyAppSecret, NZCore.instance.configuration.appSecret);
				body.Add(NZSessionRequest.keyIdpId, account.userId);
				body.Add(NZSessionRequest.keyDeviceId, NZSystemInternal.instance.deviceId);
				body.Add(NZSessionRequest.keyAccessToken, account.accessToken);
				body.Add(NZSessionRequest.keyCountry, NZSystemInternal.instance.countryCode);
				body.Add(NZSessionRequest.keyLanguage, NZSystemInternal.instance.languageCode);
				body.Add(NZSessionRequest.keyAppVer, NZCore.instance.configuration.appVersion);
				body.Add(NZSessionRequest.keySdkVer, NZUnity.sdkVersion);
				body.Add(NZSessionRequest.keyOS, NZSystemInternal.instance.os);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				body.Add(NZSessionRequest.keyTelecom, NZSystemInternal.instance.telecom);
				// The device model is read from `NZSystem.deviceModel`, while the other login
				// builders read it from `NZSystemInternal.instance`.
				body.Add(NZSessionRequest.keyDeviceModel, GalraLin.SDK.NZSystem.deviceModel);
				body.Add(NZSessionRequest.keyOSVer, NZSystemInternal.instance.osVersion);
				body.Add(NZSessionRequest.keyNetwork, NZSystemInternal.instance.networkType);
				body.Add(NZSessionRequest.keyLoginType, autoLogin ? NZSessionRequest.keyLoginType_Auto : NZSessionRequest.keyLoginType_Manual);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Sends no access token; instead the account's `publicKeyUrl`, `signature`, `salt` and
		/// `timestamp` are sent, together with the app `bundleId`.
		/// </summary>
		public static NZSessionRequest AppleGameCenterLoginRequest(NZAccount account, bool autoLogin)
		{
			try
			{
				if (account == null || !account.IsValid())
				{
					return null;
				}
				string uri = "auth://v2/auth/loginAppleGameCenter";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyAppSecret, NZCore.instance.configuration.appSecret);
				body.Add(NZSessionRequest.keyIdpId, account.userId);
				body.Add(NZSessionRequest.keyDeviceId, NZSystemInternal.instance.deviceId);
				body.Add(NZSessionRequest.keyCountry, NZSystemInternal.instance.countryCode);
				body.Add(NZSessionRequest.keyLanguage, NZSystemInternal.instance.languageCode);
				body.Add(NZSessionRequest.keyAppVer, NZCore.instance.configuration.appVersion);
				body.Add(NZSessionRequest.keySdkVer, NZUnity.sdkVersion);
				body.Add(NZSessionRequest.keyOS, NZSystemInternal.instance.os);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				body.Add(NZSessionRequest.keyTelecom, NZSystemInternal.instance.telecom);
				body.Add(NZSessionRequest.keyDeviceModel, NZSystemInternal.instance.deviceModel);
				body.Add(NZSessionRequest.keyOSVer, NZSystemInternal.instance.osVersion);
				body.Add(NZSessionRequest.keyNetwork, NZSystemInternal.instance.networkType);
				// These four values come from the account object as they are; this method does not
				// check them apart from `account.IsValid()`.
				body.Add(NZSessionRequest.keyPublicKeyUrl, account.publicKeyUrl);
				body.Add(NZSessionRequest.keySignature, account.signature);
				body.Add(NZSessionRequest.keySalt, account.salt);
				body.Add(NZSessionRequest.keyTimestamp, account.timestamp);
				body.Add(NZSessionRequest.keyBundleId, NZSystemInternal.instance.bundleId);
				body.Add(NZSessionRequest.keyLoginType, autoLogin ? NZSessionRequest.keyLoginType_Auto : NZSessionRequest.keyLoginType_Manual);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Same fields as the Steam login, plus the account's own `gspAppId` and `gspAppSecret`,
		/// which are sent next to the app-level `appId` and `appSecret`.
		/// </summary>
		public static NZSessionRequest GSPLoginRequest(NZAccount account, bool autoLogin)
		{
			try
			{
				if (account == null || !account.IsValid())
				{
					return null;
				}
				string uri = "auth://v2/auth/loginGSP";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyAppSecret, NZCore.instance.configuration.appSecret);
				body.Add(NZSessionRequest.keyIdpId, account.userId);
				body.Add(NZSessionRequest.keyDeviceId, NZSystemInternal.instance.deviceId);
				body.Add(NZSessionRequest.keySerialNo, NZSystemInternal.instance.serialNo);
				body.Add(NZSessionRequest.keyAccessToken, account.accessToken);
				body.Add(NZSessionRequest.keyCountry, NZSystemInternal.instance.countryCode);
				body.Add(NZSessionRequest.keyLanguage, NZSystemInternal.instance.languageCode);
				body.Add(NZSessionRequest.keyAppVer, NZCore.instance.configuration.appVersion);
				body.Add(NZSessionRequest.keySdkVer, NZUnity.sdkVersion);
				body.Add(NZSessionRequest.keyOS, NZSystemInternal.instance.os);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				body.Add(NZSessionRequest.keyTelecom, NZSystemInternal.instance.telecom);
				body.Add(NZSessionRequest.keyDeviceModel, NZSystemInternal.instance.deviceModel);
				body.Add(NZSessionRequest.keyOSVer, NZSystemInternal.instance.osVersion);
				body.Add(NZSessionRequest.keyNetwork, NZSystemInternal.instance.networkType);
				body.Add(NZSessionRequest.keyGspAppId, account.gspAppId);
				body.Add(NZSessionRequest.keyGspAppSecret, account.gspAppSecret);
				body.Add(NZSessionRequest.keyLoginType, autoLogin ? NZSessionRequest.keyLoginType_Auto : NZSessionRequest.keyLoginType_Manual);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Sends `idpId`, `deviceId`, `serialNo` and `accessToken` along with the common client
		/// fields; it has no provider-specific fields.
		/// </summary>
		public static NZSessionRequest SteamLoginRequest(NZAccount account, bool autoLogin)
		{
			try
			{
				if (account == null || !account.IsValid())
				{
					return null;
				}
				string uri = "auth://v2/auth/loginSteam";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyAppSecret, NZCore.instance.configuration.appSecret);
				body.Add(NZSessionRequest.keyIdpId, account.userId);
				body.Add(NZSessionRequest.keyDeviceId, NZSystemInternal.instance.deviceId);
				body.Add(NZSessionRequest.keySerialNo, NZSystemInternal.instance.serialNo);
				body.Add(NZSessionRequest.keyAccessToken, account.accessToken);
				body.Add(NZSessionRequest.keyCountry, NZSystemInternal.instance.countryCode);
				body.Add(NZSessionRequest.keyLanguage, NZSystemInternal.instance.languageCode);
				body.Add(NZSessionRequest.keyAppVer, NZCore.instance.configuration.appVersion);
				body.Add(NZSessionRequest.keySdkVer, NZUnity.sdkVersion);
				body.Add(NZSessionRequest.keyOS, NZSystemInternal.instance.os);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				body.Add(NZSessionRequest.keyTelecom, NZSystemInternal.instance.telecom);
				body.Add(NZSessionRequest.keyDeviceModel, NZSystemInternal.instance.deviceModel);
				body.Add(NZSessionRequest.keyOSVer, NZSystemInternal.instance.osVersion);
				body.Add(NZSessionRequest.keyNetwork, NZSystemInternal.instance.networkType);
				body.Add(NZSessionRequest.keyLoginType, autoLogin ? NZSessionRequest.keyLoginType_Auto : NZSessionRequest.keyLoginType_Manual);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Sends the player id and the ZAT token along with app and platform fields; no country,
		/// language or device details beyond the device id.
		/// </summary>
		public static NZSessionRequest ZATLogoutRequest(NZAuthData authData)
		{
			try
			{
				if (authData == null || !authData.IsValid())
				{
					return null;
				}
				string uri = "auth://v2/zat/logout";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyAppSecret, NZCore.instance.configuration.appSecret);
				body.Add(NZSessionRequest.keyPlayerId, authData.playerId);
				body.Add(NZSessionRequest.keyAppVer, NZCore.instance.configuration.appVersion);
				body.Add(NZSessionRequest.keySdkVer, NZUnity.sdkVersion);
				body.Add(NZSessionRequest.keyOS, NZSystemInternal.instance.os);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				// The device id comes from `NZSystem.deviceId` here, while the ZAT login and
				// refresh read `NZSystemInternal.instance.deviceId`.
				body.Add(NZSessionRequest.keyDeviceId, NZSystem.deviceId);
				body.Add(NZSessionRequest.keyZAT, authData.valrinorAccessToken);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Same identity fields as the logout (`playerId` and `zat`) but with a different endpoint;
		/// the refreshed token is not handled here.
		/// </summary>
		public static NZSessionRequest ZATRefreshRequest(NZAuthData authData)
		{
			try
			{
				if (authData == null || !authData.IsValid())
				{
					return null;
				}
				string uri = "auth://v2/zat/refreshToken";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyAppSecret, NZCore.instance.configuration.appSecret);
				body.Add(NZSessionRequest.keyAppVer, NZCore.instance.configuration.appVersion);
				body.Add(NZSessionRequest.keySdkVer, NZUnity.sdkVersion);
				body.Add(NZSessionRequest.keyOS, NZSystemInternal.instance.os);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				body.Add(NZSessionRequest.keyDeviceId, NZSystemInternal.instance.deviceId);
				body.Add(NZSessionRequest.keyPlayerId, authData.playerId);
				body.Add(NZSessionRequest.keyZAT, authData.valrinorAccessToken);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Both a valid auth data and a non-empty code are required; null or "" for the code
		/// returns null before anything else is built.
		/// </summary>
		public static NZSessionRequest UseCouponRequest(NZAuthData authData, string couponCode)
		{
			try
			{
				if (authData == null || !authData.IsValid())
				{
					return null;
				}
				if (string.IsNullOrEmpty(couponCode))
				{
					return null;
				}
				// Sends only `appId`, `playerId` and `couponCode`, without the app secret or
				// device fields.
				string uri = "coupon://v2/coupon/useForApp";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyPlayerId, authData.playerId);
				body.Add(NZSessionRequest.keyCouponCode, couponCode);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Has no parameters and no input checks; it is built only from configuration and device
		/// state, so it needs no logged-in player.
		/// </summary>
		public static NZSessionRequest InfodeskRequest()
		{
			try
			{
				string uri = "infodesk://v2/getAppClient";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyAppVer, NZCore.instance.configuration.appVersion);
				body.Add(NZSessionRequest.keySdkVer, NZUnity.sdkVersion);
				body.Add(NZSessionRequest.keyOS, NZSystemInternal.instance.os);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				body.Add(NZSessionRequest.keyLanguage, NZSystemInternal.instance.languageCode);
				body.Add(NZSessionRequest.keyDeviceId, NZSystemInternal.instance.deviceId);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Both a valid auth data and a non-empty nickname are required; the player id is sent
		/// under the `modUser` key, not `playerId`.
		/// </summary>
		public static NZSessionRequest registerWhitelistRequest(NZAuthData authData, string deviceNickname)
		{
			try
			{
				if (authData == null || !authData.IsValid())
				{
					return null;
				}
				if (string.IsNullOrEmpty(deviceNickname))
				{
					return null;
				}
				string uri = "infodesk://v2/registerWhitelist";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyDeviceId, NZSystemInternal.instance.deviceId);
				body.Add(NZSessionRequest.keyDeviceNick, deviceNickname);
				body.Add(NZSessionRequest.keyModUser, authData.playerId);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// The player id is read from `NZCore.instance.localPlayer` instead of from a passed auth
		/// data, so no validity check is made.
		/// </summary>
		public static NZSessionRequest LogRequest(string code, string tag1, string tag2, Dictionary<string, object> logBody)
		{
			try
			{
				string uri = "log://v2/writePlayerLogForApp";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyPlayerId, NZCore.instance.localPlayer.playerId);
				body.Add(NZSessionRequest.keyCode, code);
				// A null tag is left out of the body; an empty string is still sent.
				if (tag1 != null)
				{
					body.Add(NZSessionRequest.keyTag1, tag1);
				}
				if (tag2 != null)
				{
					body.Add(NZSessionRequest.keyTag2, tag2);
				}
				// Unlike the tags, `logBody` is always added, even when it is null.
				body.Add(NZSessionRequest.keyLogBody, logBody);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Uses a v3 path while the other builders use v2; null `eventData` leaves the `eventData`
		/// key out.
		/// </summary>
		public static NZSessionRequest EventLogRequest(string eventId, Dictionary<string, object> eventData)
		{
			try
			{
				string uri = "log://v3/app/writeEventLog";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyPlayerId, NZCore.instance.localPlayer.playerId);
				body.Add(NZSessionRequest.keyEventId, eventId);
				if (eventData != null)
				{
					body.Add(NZSessionRequest.keyEventData, eventData);
				}
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Sequence and interval are stored as `long` under the `seq` and `heartbeatIntervals`
		/// keys.
		/// </summary>
		public static NZSessionRequest HeartbeatRequest(NZAuthData authData, long sequence, long interval)
		{
			try
			{
				if (authData == null || !authData.IsValid())
				{
					return null;
				}
				string uri = "presence://v2/player/heartbeat";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyPlayerId, authData.playerId);
				body.Add(NZSessionRequest.keyOS, NZSystemInternal.instance.os);
				body.Add(NZSessionRequest.keyCountry, NZSystemInternal.instance.countryCode);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				body.Add(NZSessionRequest.keyDeviceId, NZSystemInternal.instance.deviceId);
				body.Add(NZSessionRequest.keySequence, sequence);
				body.Add(NZSessionRequest.keyHeartbeatInterval, interval);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Has no null or validity check on `authData`; a null value makes the `playerId` read
		/// below throw, which is caught and logged, so null is returned.
		/// </summary>
		public static NZSessionRequest LocalPlayerRequest(NZAuthData authData)
		{
			try
			{
				string uri = "profile://v2/player/getLocal";
				// Profile fields requested from the server; these five names are literals, not the
				// static key fields, so renaming a key field does not change them.
				List<string> fields = new List<string>();
				fields.Add("playerId");
				fields.Add("customProperty");
				fields.Add("pushOption");
				fields.Add("secureProperty");
				fields.Add("agreement");
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyPlayerId, authData.playerId);
				body.Add(NZSessionRequest.keyFields, fields);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// A null or empty id list returns null; the caller's list is stored by reference, so
		/// changes made to it before serialization show up in the request.
		/// </summary>
		public static NZSessionRequest LoadPlayersRequest(List<string> playerIds)
		{
			try
			{
				if (playerIds == null || playerIds.Count == 0)
				{
					return null;
				}
				string uri = "profile://v2/player/getList";
				// Asks only for id and custom property, a subset of what `LocalPlayerRequest` asks
				// for.
				List<string> fields = new List<string>();
				fields.Add("playerId");
				fields.Add("customProperty");
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyPlayerIds, playerIds);
				body.Add(NZSessionRequest.keyFields, fields);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Looks players up by provider code and provider ids; both must be present, and the extra
		/// `idpId` field is requested so each result can be matched back to the id that found it.
		/// </summary>
		public static NZSessionRequest LoadPlayersWithIdpIdsRequest(string idpCode, List<string> idpIds)
		{
			try
			{
				if (string.IsNullOrEmpty(idpCode))
				{
					return null;
				}
				if (idpIds == null || idpIds.Count == 0)
				{
					return null;
				}
				string uri = "profile://v2/player/getListWithIdpId";
				List<string> fields = new List<string>();
				fields.Add("playerId");
				fields.Add("customProperty");
				fields.Add("idpId");
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyIdpCode, idpCode);
				body.Add(NZSessionRequest.keyIdpIds, idpIds);
				body.Add(NZSessionRequest.keyFields, fields);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Only null is rejected; an empty dictionary is still sent as an update.
		/// </summary>
		public static NZSessionRequest SaveCustomPropertiesRequest(NZAuthData authData, Dictionary<string, object> customProperties)
		{
			try
			{
				if (authData == null || !authData.IsValid())
				{
					return null;
				}
				if (customProperties == null)
				{
					return null;
				}
				string uri = "profile://v2/player/update";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyPlayerId, authData.playerId);
				body.Add(NZSessionRequest.keyCustomProperty, customProperties);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// Same shape as `SaveCustomPropertiesRequest`, with the dictionary sent under `agreement`;
		/// null is rejected and an empty dictionary passes.
		/// </summary>
		public static NZSessionRequest SaveAgreementRequest(NZAuthData authData, Dictionary<string, object> agreements)
		{
			try
			{
				if (authData == null || !authData.IsValid())
				{
					return null;
				}
				if (agreements == null)
				{
					return null;
				}
				string uri = "profile://v2/player/setAgreement";
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyPlayerId, authData.playerId);
				body.Add(NZSessionRequest.keyAgreement, agreements);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
		/// <summary>
		/// The body is the same for both kinds; `isHidden` only replaces the starting-popup URI
		/// with the hidden-promotions URI.
		/// </summary>
		public static NZSessionRequest LoadPromotionsRequest(NZAuthData authData, bool isHidden)
		{
			try
			{
				if (authData == null || !authData.IsValid())
				{
					return null;
				}
				string uri = "promotion://v2/getStartingPopupPromotions";
				if (isHidden)
				{
					uri = "promotion://v2/getHiddenPromotions";
				}
				Dictionary<string, object> body = new Dictionary<string, object>();
				body.Add(NZSessionRequest.keyAppId, NZCore.instance.configuration.appId);
				body.Add(NZSessionRequest.keyPlayerId, authData.playerId);
				body.Add(NZSessionRequest.keyMarket, NZCore.instance.configuration.market);
				return new NZSessionRequest(uri, body);
			}
			catch (System.Exception exception)
			{
				GalraLin.Common.NZDebug.Exception(exception);
			}
			return null;
		}
	}
}
