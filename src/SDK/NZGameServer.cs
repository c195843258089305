/*
 * Sends game server requests through the shared NZGameServerSession after stamping the body with
 * app credentials, the current player id and the access token. It also forwards listener
 * registration and removal to that same session.
 */
using System;
using System.Collections.Generic;

using GalraLin.Internal;

namespace GalraLin.SDK
{
	public class NZGameServer
	{
        
		public NZGameServer ()
		{
		}

		/// <summary>
		/// Writes the four fields into the caller's own body dictionary and replaces any entries
		/// with those keys. body, NZApplication.configuration and NZLocalPlayer.currentPlayer must
		/// be non-null. The timeout parameter is not passed on. The session's content reaches the
		/// callback wrapped under the "response" key, the key the ResponseId attribute names.
		/// </summary>
		[ResponseId("response")]
		public static void Request(
			string uri, 
			Dictionary<string, Object> header, 
			Dictionary<string, Object> body, 
			long timeout,
			Action<NZResult, Dictionary<string, object>> callback)
		{
			GalraLin.Common.NZDebug.Verbose("NZGameServer::Request : " + uri);

			body ["appId"] = NZApplication.configuration.appId;
			body ["appSecret"] = NZApplication.configuration.appSecret;
			body ["playerId"] = NZLocalPlayer.currentPlayer.playerId;
			body ["zat"] = NZAuth.accessToken;

			NZGameServerSession.instance.SendRequest(
				new NZSessionRequest(uri, header, body), 
				(NZResult result, Dictionary<string, object> content) => {
					callback(result, new Dictionary<string, object>(){{"response", content}});
			});
		}

		/// <summary>
		/// Only forwards to the session singleton, which holds the listener list.
		/// </summary>
		public static void RegisterGameServerMessageListener(Action<string, Dictionary<string, Object>> listener)
		{
			NZGameServerSession.instance.RegisterGameServerMessageListener (listener);
		}

		public static void UnregisterGameServerMessageListener(Action<string, Dictionary<string, Object>> listener)
		{
			NZGameServerSession.instance.UnregisterGameServerMessageListener (listener);
		}
	}
}
