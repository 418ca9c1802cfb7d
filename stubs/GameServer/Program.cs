// Stand-in for the game's backend server: starts BackendServer by hand.
// Usage: dotnet run --project stubs/GameServer [port]   (or env GAME_SERVER_PORT; default 5080)
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string arg = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = 5080;
            if (!string.IsNullOrEmpty(arg) && (!int.TryParse(arg, out port) || port < 0 || port > 65535))
            {
                Console.Error.WriteLine("Bad port: " + arg);
                return 2;
            }
            using var server = new BackendServer().Start(port);
            Console.WriteLine("GameServer listening on " + server.BaseUrl);
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); });
            // Stops when stdin closes, unless stdin is /dev/null (started in the background).
            bool devNull = Console.IsInputRedirected && new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null";
            if (!devNull)
                new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
            int shown = 0;
            while (!stop.Wait(200))
            {
                var reqs = server.Requests;
                for (; shown < reqs.Count; shown++) Console.WriteLine(reqs[shown]);
            }
            Console.WriteLine("GameServer stopped");
            return 0;
        }
    }
}
