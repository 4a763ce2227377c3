// Stand-in for the online services that the logbook program calls (see Server.cs): starts the
// server from the command line until Enter is pressed or the process is stopped.
//   mono OnlineServices.exe [--http-port 8089] [--ftp-port 8021] [--data <folder>]
using System;
using System.IO;
using System.Threading;

namespace OnlineServices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int httpPort = 8089, ftpPort = 8021;
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineServicesData");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--http-port")
                    httpPort = int.Parse(args[i + 1]);
                else if (args[i] == "--ftp-port")
                    ftpPort = int.Parse(args[i + 1]);
                else if (args[i] == "--data")
                    data = args[i + 1];
            }
            using (var server = new Server(data, httpPort, ftpPort))
            {
                server.Start();
                Console.WriteLine("Online services stand-in: http://localhost:" + httpPort + "/ and ftp://localhost:" + ftpPort + "/ (data " + server.DataFolder + ")");
                Console.WriteLine("Press Enter to stop.");
                if (Console.In.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
