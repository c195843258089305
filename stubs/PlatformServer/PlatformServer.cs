// Stand-in for the platform's open API and session servers and for the game server, in memory for
// its run: issues device tokens, signs players in with them or with their zat, and answers and
// relays the game server's requests of signed-in players.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Stubs
{
    public sealed class PlatformServer
    {
        private readonly object stateLock = new object();
        private readonly Dictionary<string, string> deviceTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> devicePlayers = new Dictionary<string, string>();
        private readonly Dictionary<string, string> playerZats = new Dictionary<string, string>();

        /// <summary>
        /// The open sessions, each with the lock that lets one send at a time.
        /// </summary>
        private readonly Dictionary<WebSocket, SemaphoreSlim> sessions = new Dictionary<WebSocket, SemaphoreSlim>();

        private readonly WebApplication app;

        public PlatformServer(int openApiPort, int sessionPort)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{openApiPort}", $"http://127.0.0.1:{sessionPort}");
            this.app = builder.Build();
            this.app.UseWebSockets();
            this.app.MapPost("/service/createValrinorDevice2Token", CreateDeviceToken);
            this.app.Map("/session", Session);
            this.app.StartAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Serves until the process is asked to stop (Ctrl+C or SIGTERM).
        /// </summary>
        public void WaitForShutdown()
        {
            this.app.WaitForShutdown();
        }

        private async Task<IResult> CreateDeviceToken(HttpRequest request)
        {
            string text = await new StreamReader(request.Body, Encoding.UTF8).ReadToEndAsync();
            Console.WriteLine($"-> POST {request.Path} {text}");
            int status = 401;
            string reply;
            string deviceId = null;
            try
            {
                deviceId = (string)JsonNode.Parse(text)?["deviceId"];
            }
            catch (Exception)
            {
            }
            if (string.IsNullOrEmpty(request.Headers["appId"]) || string.IsNullOrEmpty(request.Headers["appSecret"]))
            {
                reply = "appId and appSecret are required";
            }
            else if (string.IsNullOrEmpty(deviceId))
            {
                reply = "deviceId is required";
            }
            else
            {
                string accessToken = Guid.NewGuid().ToString("N");
                lock (this.stateLock)
                {
                    this.deviceTokens[deviceId] = accessToken;
                }
                status = 200;
                reply = new JsonObject { ["accessToken"] = accessToken }.ToJsonString();
            }
            Console.WriteLine($"<- {status} {reply}");
            return Results.Text(reply, status == 200 ? "application/json" : "text/plain", Encoding.UTF8, status);
        }

        private async Task Session(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                return;
            }
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            lock (this.sessions)
            {
                this.sessions[socket] = new SemaphoreSlim(1);
            }
            try
            {
                var buffer = new byte[4096];
                var message = new MemoryStream();
                while (true)
                {
                    var received = await socket.ReceiveAsync(buffer, CancellationToken.None);
                    if (received.MessageType == WebSocketMessageType.Close)
                    {
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                        break;
                    }
                    message.Write(buffer, 0, received.Count);
                    if (!received.EndOfMessage)
                    {
                        continue;
                    }
                    string reply = HandleSessionMessage(Encoding.UTF8.GetString(message.ToArray()), out string broadcast);
                    message.SetLength(0);
                    await Send(socket, reply);
                    if (broadcast != null)
                    {
                        WebSocket[] open;
                        lock (this.sessions)
                        {
                            open = this.sessions.Keys.ToArray();
                        }
                        foreach (var session in open)
                        {
                            await Send(session, broadcast);
                        }
                    }
                }
            }
            catch (WebSocketException)
            {
            }
            finally
            {
                lock (this.sessions)
                {
                    this.sessions.Remove(socket);
                }
            }
        }

        private async Task Send(WebSocket socket, string text)
        {
            SemaphoreSlim sending;
            lock (this.sessions)
            {
                if (!this.sessions.TryGetValue(socket, out sending))
                {
                    return;
                }
            }
            await sending.WaitAsync();
            try
            {
                await socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (WebSocketException)
            {
            }
            finally
            {
                sending.Release();
            }
        }

        /// <summary>
        /// Answers one [uri, header, body] message; broadcast is the push or game-server message
        /// it causes for every open session, or null.
        /// </summary>
        public string HandleSessionMessage(string text, out string broadcast)
        {
            Console.WriteLine($"-> {text}");
            var message = JsonNode.Parse(text).AsArray();
            string uri = (string)message[0];
            var body = message[2] as JsonObject ?? new JsonObject();
            string playerId = (string)body["playerId"];
            string zat = (string)body["zat"];
            int status = 0;
            string desc = "success";
            JsonObject content = null;
            broadcast = null;
            lock (this.stateLock)
            {
                if (uri == "auth://v2/auth/loginValrinorDevice2" || uri == "auth://v2/zat/login")
                {
                    string deviceId = (string)body["deviceId"];
                    if (uri == "auth://v2/auth/loginValrinorDevice2")
                    {
                        if (deviceId == null || !this.deviceTokens.TryGetValue(deviceId, out var token) || token != (string)body["accessToken"])
                        {
                            status = 401;
                            desc = "the accessToken was not issued for this device";
                        }
                        else if (!this.devicePlayers.TryGetValue(deviceId, out playerId))
                        {
                            playerId = Guid.NewGuid().ToString("N");
                            this.devicePlayers[deviceId] = playerId;
                        }
                    }
                    else if (playerId == null || !this.playerZats.TryGetValue(playerId, out var current) || current != zat)
                    {
                        status = 401;
                        desc = "the zat is not this player's";
                    }
                    if (status == 0)
                    {
                        this.playerZats[playerId] = Guid.NewGuid().ToString("N");
                        content = new JsonObject { ["playerId"] = playerId, ["zat"] = this.playerZats[playerId] };
                        broadcast = new JsonArray("push://v1/online/onMessage", new JsonObject(), new JsonObject { ["playerId"] = playerId }).ToJsonString();
                    }
                }
                else if (playerId == null || !this.playerZats.TryGetValue(playerId, out var current) || current != zat)
                {
                    status = 401;
                    desc = "the player is not signed in";
                }
                else
                {
                    content = (JsonObject)body.DeepClone();
                    content.Remove("appSecret");
                    content.Remove("zat");
                    broadcast = new JsonArray(uri, new JsonObject { ["txNo"] = 0 }, content.DeepClone()).ToJsonString();
                }
            }
            var replyBody = new JsonObject { ["status"] = status, ["desc"] = desc };
            if (content != null)
            {
                replyBody["content"] = content;
            }
            string reply = new JsonArray(uri, message[1]?.DeepClone(), replyBody).ToJsonString();
            Console.WriteLine($"<- {reply}");
            if (broadcast != null)
            {
                Console.WriteLine($"<= {broadcast}");
            }
            return reply;
        }
    }
}
