// Stand-in for the game's server: the console entry that serves GameServerHost on the loopback URL given as argument.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
            using (var host = new GameServerHost(url))
            {
                host.Start();
                Console.WriteLine($"GameServer: listening on {host.Url}");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                stop.Wait();
            }
        }
    }
}
