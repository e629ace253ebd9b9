// The stand-in game server as a console program: `dotnet run --project stubs/GameServer [PORT] [--levels DIR]`.
// It listens on 127.0.0.1 only, on PORT (0 or none: a free one), prints the port it uses and runs until it
// is stopped (Ctrl-C).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            string levels = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--levels" && i + 1 < args.Length) levels = args[++i];
                else if (!int.TryParse(args[i], out port))
                {
                    Console.Error.WriteLine("usage: GameServer [PORT] [--levels DIR]");
                    return 2;
                }
            }
            var server = Server.Start(port, levels);
            Console.WriteLine("port " + server.Port);
            Console.WriteLine("Pomelo and HTTP on 127.0.0.1:" + server.Port + "; the game's server address: " + server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
