/*
 * Logs in by device identity over HTTP, and reads typed values out of NZObject dictionaries. Login
 * posts the app credentials in headers and the version, platform, market and device identifiers in
 * a JSON body. It then reports success with the device id and the returned access token, or
 * failure with two nulls. The extension methods return a stored value cast to the requested type,
 * match enum types by member name, and otherwise fall back to the caller's default.
 */
using System;
using System.Collections.Generic;
using GalraLin.Common;
using GalraLin.Internal;

namespace GalraLin.SDK
{
    public sealed class NZDeviceAuth
    {
        public static void Login(Action<bool, string, string> callback)
        {
            DeviceLoginViaHTTP(callback);
        }

        private static void DeviceLoginViaHTTP(Action<bool, string, string> callback)
        {
            NZDebug.Verbose("DeviceLoginViaHTTP");

            var url = NZCore.instance.configuration.openApiUrl + "/createValrinorDevice2Token";
            var headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/json";
            headers["appId"] = NZCore.instance.configuration.appId;
            headers["appSecret"] = NZCore.instance.configuration.appSecret;

            var body = new Dictionary<string, object>();
            body.Add("appVer", NZCore.instance.configuration.appVersion);
            body.Add("sdkVer", NZUnity.sdkVersion);
            body.Add("os", NZSystemInternal.instance.os);
            body.Add("market", NZCore.instance.configuration.market);
            body.Add("deviceId", NZSystemInternal.instance.deviceId);
            body.Add("serialNo", NZSystemInternal.instance.serialNo);
            // The response text is parsed when res is true and logged as the error otherwise.
            NZWWW.Request(NZUnity.instance.controller, url, NZWWW.NZHttpMethod.Post, headers, body, (res, text) =>
            {
                if (res)
                {
                    NZDebug.Debug("NZDeviceAuth::DeviceLoginViaHTTP Success.");
                    var dict = NZJson.JsonToObject<Dictionary<string, object>>(text);
                    // A success response without an accessToken key makes the dictionary indexer
                    // throw here, and the callback is not called.
                    var accessToken = (string)dict["accessToken"];
                    
                    // The device id passed back is the local one, not read from the response.
                    if (callback != null) callback(true, NZSystemInternal.instance.deviceId, accessToken);
                }
                else
                {
                    NZDebug.Error("NZDeviceAuth::DeviceLoginViaHTTP Fail. error : " + text);
                    if (callback != null) callback(false, null, null);
                }
            });
        }
    }

    internal static class SKObjectExt
    {

        public static TReturn GetValueOrDefault<TKey, TReturn>(this NZObject<TKey, object> dictionary, TKey key,
            TReturn defaultValue)
        {
            // Enum targets go to the name-based lookup, which reads the stored value as a string
            // instead of casting it.
            if (typeof(TReturn).IsEnum)
            {
                return dictionary.GetEnumValueOrDefault(key, defaultValue);
            }
            if (dictionary.ContainsKey(key))
                try
                {
                    // A stored value of another type yields the default; a stored null comes back
                    // as null for a reference type rather than the default.
                    return (TReturn)dictionary[key];
                }
                catch (InvalidCastException)
                {
                    return defaultValue;
                }

            return defaultValue;
        }

        public static TReturn GetEnumValueOrDefault<TKey, TReturn>(this NZObject<TKey, object> dictionary, TKey key, TReturn defaultValue)
        {
            // A missing key or a null value becomes the empty string here, so the lookup below finds
            // no name and returns the default.
            var value = dictionary.GetValueOrDefault<TKey, string>(key, string.Empty) ?? string.Empty;

            // Names are compared after lowering both sides, so a stored "red" matches a member
            // named Red; a numeric string matches no name and gives the default.
            foreach (var enumValue in Enum.GetValues(typeof(TReturn)))
            {
                if (enumValue.ToString().ToLower() == value.ToLower())
                {
                    return (TReturn)enumValue;
                }
            }
            return defaultValue;
        }

    }
}
