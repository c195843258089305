// Stand-in for the platform's open API and session servers and for the game server: starts them
// on 127.0.0.1, on the ports of its arguments or of the alpha endpoints.
using System;

namespace Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int openApiPort = args.Length > 0 ? int.Parse(args[0]) : 11421;
            int sessionPort = args.Length > 1 ? int.Parse(args[1]) : 11411;
            var server = new PlatformServer(openApiPort, sessionPort);
            Console.WriteLine($"open API on http://127.0.0.1:{openApiPort}/service, session on ws://127.0.0.1:{sessionPort}/session");
            server.WaitForShutdown();
        }
    }
}
