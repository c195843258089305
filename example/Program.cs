// A game's use of the SDK, standing in for the game and for Unity's frame loop: signs the device
// in, signs the player in to the platform, then sends one request to the game server.
// Usage: dotnet run --project example -- <uri> '<json body>'
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GalraLin.Common;
using GalraLin.SDK;

public static class Program
{
    public static int Main(string[] args)
    {
        string uri = args.Length > 0 ? args[0] : "game://v1/echo";
        var body = NZJson.JsonToObject<Dictionary<string, object>>(args.Length > 1 ? args[1] : "{}");

        bool? deviceSignedIn = null;
        string deviceId = null;
        string deviceToken = null;
        NZDeviceAuth.Login((success, id, token) =>
        {
            deviceSignedIn = success;
            deviceId = id;
            deviceToken = token;
        });
        RunFrames(() => deviceSignedIn != null);
        Console.WriteLine($"device sign-in: {deviceSignedIn}, deviceId {deviceId}, accessToken {deviceToken}");
        if (deviceSignedIn != true)
        {
            return 1;
        }

        NZResult login = null;
        var account = new NZAccount { idpCode = NZAccount.NZIdpCode.Device, userId = deviceId, accessToken = deviceToken };
        NZAuth.Login(account, result => login = result);
        RunFrames(() => login != null);
        if (login == null || login.code != 0)
        {
            Console.WriteLine($"platform sign-in failed: {login?.code} {login?.description}");
            return 1;
        }
        Console.WriteLine($"playerId: {NZLocalPlayer.currentPlayer.playerId}");

        bool messageReceived = false;
        NZResult reply = null;
        NZGameServer.RegisterGameServerMessageListener((messageUri, message) =>
        {
            Console.WriteLine($"game-server message {messageUri}: {NZJson.ObjectToJson(message)}");
            messageReceived = true;
        });
        NZGameServer.Request(uri, new Dictionary<string, object>(), body, 10000, (result, content) =>
        {
            reply = result;
            Console.WriteLine($"reply {result.code} {result.description}: {NZJson.ObjectToJson(content["response"])}");
        });
        RunFrames(() => reply != null && messageReceived);
        return reply != null && reply.code == 0 ? 0 : 1;
    }

    /// <summary>
    /// Calls the SDK controller's Update once a frame until done, or for at most 15 seconds.
    /// </summary>
    private static void RunFrames(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed < TimeSpan.FromSeconds(15))
        {
            NZUnity.instance.controller.Update();
            Thread.Sleep(16);
        }
    }
}
