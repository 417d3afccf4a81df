/*
 * Connects to an Appliance at the host and port given on the command line, prints its started
 * state, API level and the names of what it holds, then disconnects. Exit code 2 means too few
 * arguments, 1 a failed Connect, 0 success; every Get call runs only after Connect returns OK.
 */
using NetworkAPI;
using System;
using System.Collections.Generic;

namespace NetworkAPIExample
{
    /// <summary>
    /// mono NetworkAPIExample.exe HOST [PORT] [PASSWORD]: lists what a SELRAFEN controller holds.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: NetworkAPIExample.exe HOST [PORT] [PASSWORD]");
                return 2;
            }
            // The port defaults to 23 when only the host is given; int.Parse throws on a
            // non-numeric port.
            var appliance = new Appliance(args[0], args.Length > 1 ? int.Parse(args[1]) : 23);
            // Without a third argument an empty string is passed as the password.
            Appliance.CommandStatus status = appliance.Connect(args.Length > 2 ? args[2] : string.Empty);
            if (status != Appliance.CommandStatus.OK)
            {
                Console.WriteLine("Connect: " + status);
                return 1;
            }

            appliance.GetAPILevel(out int apiLevel);
            Console.WriteLine("Started: " + appliance.IsStarted + ", API level " + apiLevel);
            appliance.GetSources(out string[] sources);
            // The ?? guard prints an empty list when the out array comes back null.
            Console.WriteLine("Sources: " + string.Join(", ", sources ?? new string[0]));
            appliance.GetLayouts(out string[] layouts);
            foreach (string layout in layouts ?? new string[0])
            {
                // Each layout name is queried in turn; only the window list is used for its count,
                // and the other out value is discarded.
                appliance.GetLayoutAndWindows(layout, out _, out List<Appliance.StreamingWindow> windows);
                Console.WriteLine("Layout: " + layout + " (" + windows.Count + " windows)");
            }
            appliance.GetEncoderNames(out string[] encoders);
            Console.WriteLine("Encoders: " + string.Join(", ", encoders ?? new string[0]));
            appliance.GetRtspServerNames(out string[] rtspServers);
            Console.WriteLine("RTSP servers: " + string.Join(", ", rtspServers ?? new string[0]));
            appliance.GetRecordingNames(out string[] recordings);
            Console.WriteLine("Recordings: " + string.Join(", ", recordings ?? new string[0]));
            appliance.GetSELRAFENBoards(out Appliance.SELRAFENInfo[] boards);
            foreach (Appliance.SELRAFENInfo board in boards)
            {
                Console.WriteLine("Board: " + board.SerialNumber + " " + board.IPv4IPAddress);
            }
            // Reached only on the success path; the early returns above skip it.
            appliance.Disconnect();
            return 0;
        }
    }
}
