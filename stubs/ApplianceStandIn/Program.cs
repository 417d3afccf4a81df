// Stand-in for the SELRAFEN video controller (see Controller.cs): serves its telnet sessions,
// and its HTTPS web service when asked, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Threading;

namespace ApplianceStandIn
{
    /// <summary>
    /// mono ApplianceStandIn.exe [--port N] [--password P] [--without Capability[,Capability]] [--https-port N] [--legacy yes]
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the stand-in and serves until the process is ended.
        /// </summary>
        public static int Main(string[] args)
        {
            int port = 23;
            int httpsPort = 0;
            string password = null;
            bool legacy = false;
            List<string> without = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--https-port": httpsPort = int.Parse(args[i + 1]); break;
                    case "--password": password = args[i + 1]; break;
                    case "--without": without.AddRange(args[i + 1].Split(',')); break;
                    case "--legacy": legacy = args[i + 1] == "yes"; break;
                    default:
                        Console.Error.WriteLine("usage: ApplianceStandIn.exe [--port N] [--password P] [--without Capability[,Capability]] [--https-port N] [--legacy yes]");
                        return 2;
                }
            }

            Controller controller = new Controller(without) { Legacy = legacy };
            ApplianceServer server = new ApplianceServer(controller, port, password);
            Console.WriteLine("SELRAFEN controller stand-in: telnet on 127.0.0.1:" + server.Port);
            if (httpsPort != 0)
            {
                HttpsServer https = new HttpsServer(controller, httpsPort);
                Console.WriteLine("SELRAFEN controller stand-in: HTTPS on 127.0.0.1:" + https.Port);
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
