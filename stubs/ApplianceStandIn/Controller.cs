// Stand-in for the SELRAFEN video controller, a device we don't have. It is not a rebuild of the
// device: it answers only the commands that NetworkAPI sends, in the reply shapes that the library's
// parsing code reads, and keeps the controller's state in memory, so every reply is computed from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using NetworkAPI;

namespace ApplianceStandIn
{
    /// <summary>
    /// The controller's state and its command handling, shared by every session.
    /// </summary>
    public partial class Controller
    {
        private static readonly HashSet<string> StartWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "NoBackground", "WindowsAlwaysOnTop", "NoWindowsFrame", "StaticCapture", "NoLayout"
        };
        private readonly Dictionary<string, Func<CommandLine, string>> commands =
            new Dictionary<string, Func<CommandLine, string>>(StringComparer.OrdinalIgnoreCase);
        private readonly object stateLock = new object();
        private readonly HashSet<string> capabilities;
        private readonly List<Board> boards = new List<Board>();
        private bool started;
        private bool schedulerStarted;
        private string currentLayout = string.Empty;

        /// <summary>
        /// Creates a controller with every capability but the ones left out, and three SELRAFEN boards.
        /// </summary>
        public Controller(IEnumerable<string> capabilitiesLeftOut)
        {
            capabilities = new HashSet<string>(Enum.GetNames(typeof(Appliance.Capability)), StringComparer.OrdinalIgnoreCase);
            capabilities.ExceptWith(capabilitiesLeftOut);
            boards.Add(new Board("SR1A0001", "SELRAFEN 4K-2", "2.4.1", "00:1B:7A:10:00:01", "41 C", false, "192.168.10.21", "255.255.255.0", "192.168.10.1"));
            boards.Add(new Board("SR1A0002", "SELRAFEN 4K-2", "2.4.1", "00:1B:7A:10:00:02", "39 C", true, "192.168.10.57", "255.255.255.0", "192.168.10.1"));
            boards.Add(new Board("SR2B0107", "SELRAFEN HD-4", "1.9.0", "00:1B:7A:20:01:07", string.Empty, false, "10.0.0.30", "255.0.0.0", "10.0.0.1"));

            commands["Status"] = Status;
            commands["Capabilities"] = c => string.Join("\r\n", Enum.GetNames(typeof(Appliance.Capability)).Where(capabilities.Contains));
            commands["Start"] = c => c.Arguments.All(StartWords.Contains) ? Toggle(ref started, true, "AlreadyStarted") : "InvalidParameters";
            commands["Stop"] = c => Toggle(ref started, false, "NotStarted");
            commands["ipxdevice"] = c => string.Join("\r\n", boards.Select(b => b.ToString()));
            commands["SetIPDevice"] = SetIPDevice;
            commands["SELRAFENDevice"] = c => List(boards.Select(b => b.SerialNumber));
            AddOutputCommands();
            AddSourceCommands();
            AddLayoutCommands();
            AddStreamingCommands();
        }

        /// <summary>
        /// An older controller: it lacks GetMonitorPosition, and Layout takes no /W.
        /// </summary>
        public bool Legacy { get; set; }

        /// <summary>
        /// Runs one command line and returns its reply, without the prompt.
        /// </summary>
        public string Execute(string line)
        {
            CommandLine command = new CommandLine(line);
            Func<CommandLine, string> handler;
            if (!commands.TryGetValue(command.Name, out handler))
            {
                return "InvalidCommand";
            }
            lock (stateLock)
            {
                try
                {
                    return handler(command);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is NullReferenceException)
                {
                    return "InvalidParameters";
                }
            }
        }

        private string Status(CommandLine command)
        {
            return Fields(
                "State", started ? "Started" : "NotStarted",
                "APILevel", "8",
                "CurrentLayout", currentLayout,
                "SystemTime", Now.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture),
                "Scheduler", schedulerStarted ? "Started" : "NotStarted");
        }

        private string SetIPDevice(CommandLine command)
        {
            Board board = boards.FirstOrDefault(b => b.SerialNumber.Equals(command.Argument(0), StringComparison.OrdinalIgnoreCase));
            if (board == null)
            {
                return "NotFound";
            }
            if (command.Option("DHCP") != null)
            {
                board.UseDHCP = true;
                return "OK";
            }
            string[] values = { command.Option("IPv4"), command.Option("IPv4Mask"), command.Option("IPv4Gateway") };
            if (!values.All(IsIPv4))
            {
                return "InvalidIPV4Format";
            }
            board.UseDHCP = false;
            board.IPv4 = values[0];
            board.IPv4Mask = values[1];
            board.IPv4Gateway = values[2];
            return "OK";
        }

        private static bool IsIPv4(string text)
        {
            IPAddress address;
            return text != null && text.Split('.').Length == 4
                && IPAddress.TryParse(text, out address) && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
        }

        /// <summary>
        /// Sets a state flag: OK, or the given status when it already has that value.
        /// </summary>
        private static string Toggle(ref bool flag, bool value, string alreadyStatus)
        {
            if (flag == value)
            {
                return alreadyStatus;
            }
            flag = value;
            return "OK";
        }

        /// <summary>
        /// "Name: value" lines from name/value pairs.
        /// </summary>
        private static string Fields(params string[] pairs)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                if (text.Length > 0)
                {
                    text.Append("\r\n");
                }
                text.Append(pairs[i]).Append(": ").Append(pairs[i + 1]);
            }
            return text.ToString();
        }

        /// <summary>
        /// One quoted name a line (nothing when there are none, which the library reads as an empty list).
        /// </summary>
        private static string List(IEnumerable<string> names)
        {
            return string.Join("\r\n", names.Select(n => "\"" + n + "\""));
        }

        private class Board
        {
            public Board(string serial, string product, string firmware, string mac, string temperature,
                bool dhcp, string ipv4, string mask, string gateway)
            {
                SerialNumber = serial;
                ProductName = product;
                Firmware = firmware;
                MacAddress = mac;
                Temperature = temperature;
                UseDHCP = dhcp;
                IPv4 = ipv4;
                IPv4Mask = mask;
                IPv4Gateway = gateway;
                IPv6 = "fe80::21b:7aff:fe" + mac.Substring(9, 2).ToLowerInvariant() + ":" + mac.Replace(":", string.Empty).Substring(8).ToLowerInvariant();
            }

            public string SerialNumber, ProductName, Firmware, MacAddress, Temperature, IPv4, IPv4Mask, IPv4Gateway, IPv6;
            public bool UseDHCP;

            public override string ToString()
            {
                return "HostBoardS/N: " + SerialNumber + "\r\n" + Fields(
                    "MacAddress", MacAddress,
                    "DHCP", UseDHCP ? "ON" : "OFF",
                    "IPv4", IPv4,
                    "IPv4SubnetMask", IPv4Mask,
                    "IPv4Gateway", IPv4Gateway,
                    "IPv6", IPv6,
                    "IPv6SubnetMask", "64",
                    "IPv6Gateway", "::",
                    "Firmware", Firmware,
                    "ProductName", ProductName,
                    "Board Temperature", Temperature);
            }
        }
    }
}
