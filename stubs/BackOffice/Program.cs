// Stand-in for the back-office service (see BackOfficeServer.cs): the console program.
//   dotnet run --project stubs/BackOffice -- <port> [data file]
// listens on http://127.0.0.1:<port>/ (port 0 takes a free one) and prints the URL to give the app;
// it runs until Enter is pressed, or, with its input redirected, until it is stopped.
using System;
using System.Threading;

namespace BackOffice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || port < 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: BackOffice <port> [data file]");
                return 2;
            }

            using (var server = new BackOfficeServer(args.Length > 1 ? args[1] : null).Start(port))
            {
                Console.WriteLine("Back-office stand-in listening; service URL: " + server.Url);
                if (Console.IsInputRedirected)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                Console.ReadLine();
            }
            return 0;
        }
    }
}
