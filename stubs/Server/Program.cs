// Stand-in for the product's back-end web service: the console program that starts it.
using System;
using System.Threading;

namespace GarneBex.Stubs.Server
{
    public static class Program
    {
        /// <summary>Usage: Server.exe PORT. Serves http://127.0.0.1:PORT/ until the process is ended.</summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: Server.exe PORT");
                return 2;
            }
            new BackEndServer().Start(port);
            Console.WriteLine("Back-end stand-in listening on http://127.0.0.1:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
