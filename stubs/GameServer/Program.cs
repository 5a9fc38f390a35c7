// Stand-in of the game's own server (Config.ProfileServerUrl): the program, listening on 127.0.0.1 until stopped.
using System;
using System.Globalization;

namespace GameServerStandIn
{
    public static class Program
    {
        public const int DefaultPort = 5080;

        /// <summary>
        /// Port from "--port N" on the command line, else GAME_SERVER_PORT, else 5080 (Config's default address); the
        /// inbox and offers from the feed file of "--feed FILE", else GAME_SERVER_FEED (Store.Feed).
        /// </summary>
        public static int Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            string feed = Environment.GetEnvironmentVariable("GAME_SERVER_FEED");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = args[i + 1];
                if (args[i] == "--feed") feed = args[i + 1];
            }
            int number = DefaultPort;
            if (!string.IsNullOrEmpty(port) && !int.TryParse(port, NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                Console.Error.WriteLine("not a port: " + port);
                return 2;
            }

            using (StandInServer server = StandInServer.Start(number))
            {
                server.Log = Console.WriteLine;
                if (!string.IsNullOrEmpty(feed)) server.Store.Feed(feed);
                Console.WriteLine("game server stand-in on " + server.Url + " (Ctrl+C stops it)");
                server.WaitForShutdown();
            }
            return 0;
        }
    }
}
