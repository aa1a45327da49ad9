// Stand-in for the game's web server: command-line entry point.
// Usage: dotnet run --project stubs/GameServer [-- --port N] [--ban PLAYERID ...]
// Settings also come from GAMESERVER_PORT and GAMESERVER_BANNED (comma list); default port 8089.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8089;
            var server = new Server();
            string envPort = Environment.GetEnvironmentVariable("GAMESERVER_PORT");
            if (!string.IsNullOrEmpty(envPort)) port = int.Parse(envPort);
            string envBanned = Environment.GetEnvironmentVariable("GAMESERVER_BANNED");
            if (!string.IsNullOrEmpty(envBanned))
            {
                foreach (string id in envBanned.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    server.Ban(id);
                }
            }
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--ban" && i + 1 < args.Length)
                {
                    server.Ban(args[++i]);
                }
                else
                {
                    Console.Error.WriteLine("usage: GameServer [--port N] [--ban PLAYERID]...");
                    return 2;
                }
            }

            server.Log = line => Console.WriteLine(line);
            int bound = server.Start(port);
            Console.WriteLine("game server stand-in listening on 127.0.0.1:" + bound);

            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                done.Set();
            };
            if (Console.IsInputRedirected)
            {
                var stdin = new Thread(() =>
                {
                    while (Console.In.ReadLine() != null)
                    {
                    }
                    done.Set();
                });
                stdin.IsBackground = true;
                stdin.Start();
            }
            done.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
