// Stand-in for the game's PHP player server: `dotnet run --project stubs/GameServer -- PORT` serves until stopped.
using System;
using System.Threading;

namespace GameServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out int port) || port < 1 || port > 65535)
            {
                Console.Error.WriteLine("usage: GameServer PORT");
                return 2;
            }
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true; // leave through Main, closing the listener
                stop.Set();
            };
            using (var server = new Server(port))
            {
                server.Start();
                Console.WriteLine("game server on http://127.0.0.1:" + port + "/");
                stop.WaitOne(); // set only by Ctrl+C
            }
            return 0;
        }
    }
}
