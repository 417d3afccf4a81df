/*
 * AddOutputCommands fills the class's shared commands table with handlers that turn a parsed
 * command line into a reply string, either data or a status word such as OK, InvalidIndex or
 * NotStarted. The handlers keep all their state in memory: the output layout, mode, bezels and
 * colour settings, from which monitor sizes and positions are derived; a clock offset applied to
 * DateTime.Now; and a fixed folder tree. They also keep schedule items and client data on the
 * controller record or on records found in the layouts table. Mouse and Keyboard only validate
 * their arguments and report whether the controller is started.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ApplianceStandIn
{
    /// <summary>
    /// Output and modes, date and time, scheduling, controller client data, images, files and remote input.
    /// </summary>
    public partial class Controller
    {
        private static readonly string[] OutputLayouts = { "1x1", "2x1", "1x2", "2x2", "3x1", "3x3" };
        private static readonly string[] Modes = { "1920x1080@60", "1920x1080@50", "1280x720@60", "3840x2160@30" };
        private static readonly string[] TimeZones =
        {
            "(UTC) Coordinated Universal Time", "(UTC+01:00) Brussels, Copenhagen, Madrid, Paris",
            "(UTC-05:00) Eastern Time (US & Canada)", "(UTC+09:00) Osaka, Sapporo, Tokyo"
        };
        private static readonly string[] FaceNames = { "Arial", "Courier New", "Tahoma", "Times New Roman", "Verdana" };
        private const string ImageFolder = @"C:\SELRAFEN\Images";

        private readonly Dictionary<string, List<string>> folders = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase)
        {
            { @"C:\", new List<string> { @"C:\SELRAFEN", @"C:\Program Files" } },
            { @"C:\SELRAFEN", new List<string> { ImageFolder, @"C:\SELRAFEN\Media" } },
            { ImageFolder, new List<string> { ImageFolder + @"\logo.png", ImageFolder + @"\background.bmp" } },
            { @"C:\SELRAFEN\Media", new List<string> { @"C:\SELRAFEN\Media\intro.mp4" } },
            { @"C:\Program Files", new List<string> { @"C:\Program Files\Browser", @"C:\Program Files\Clock" } }
        };
        private readonly Dictionary<string, string> installedApps = new Dictionary<string, string>
        {
            { "Browser", @"C:\Program Files\Browser\browser.exe" },
            { "Clock", @"C:\Program Files\Clock\clock.exe" }
        };
        private readonly Record controllerData = new Record();
        private string outputLayout = "2x1";
        private int modeIndex;
        private int colorDecimation = 444;
        private bool tenBitMode;
        private int horizontalBezel;
        private int verticalBezel;
        private TimeSpan clockOffset = TimeSpan.Zero;
        private int timeZone;
        private bool ntpEnabled = true;

        private DateTime Now
        {
            get { return DateTime.Now + clockOffset; }
        }

        private void AddOutputCommands()
        {
            commands["Output"] = c => Fields(
                "Mode", Modes[modeIndex],
                "OutputLayout", outputLayout,
                "TotalSize", TotalSize.Width + "x" + TotalSize.Height,
                "HorizontalBezel", horizontalBezel.ToString(),
                "VerticalBezel", verticalBezel.ToString(),
                "ColorDecimation", colorDecimation.ToString(),
                "10BitMode", tenBitMode ? "ON" : "OFF");
            commands["GetOutputLayouts"] = c => string.Join("\r\n", OutputLayouts);
            commands["SetOutputLayout"] = SetOutputLayout;
            commands["GetModes"] = c => string.Join("\r\n", Modes);
            commands["SetMode"] = SetMode;
            commands["GetMonitorPosition"] = GetMonitorPosition;
            commands["StartScheduler"] = c => Toggle(ref schedulerStarted, true, "AlreadyStarted");
            commands["StopScheduler"] = c => Toggle(ref schedulerStarted, false, "AlreadyStopped");
            commands["SetScheduleItem"] = SetScheduleItem;
            commands["DeleteScheduleItem"] = DeleteScheduleItem;
            commands["GetScheduleItems"] = c => string.Join("\r\n", AllScheduleItems());
            commands["GetDateTime"] = c => Fields(
                "SystemTime", Now.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture),
                "Time Zone", TimeZones[timeZone],
                "NTP Enabled", ntpEnabled ? "YES" : "NO");
            commands["SetDateTime"] = SetDateTime;
            commands["GetTimeZones"] = c => string.Join("\r\n", TimeZones);
            commands["SetTimeZone"] = c => SetIndex(ref timeZone, c.Argument(0), TimeZones.Length);
            commands["GetControllerClientData"] = c => GetClientData(controllerData, c.Argument(0), c.Argument(1));
            commands["SetControllerClientData"] = c => SetClientData(controllerData, c.Argument(0), c.Argument(1), c.Argument(2));
            commands["DeleteControllerClientData"] = c => controllerData.ClientData.Remove(c.Argument(0) + "/" + c.Argument(1)) ? "OK" : "NotFound";
            commands["GetFaceNames"] = c => List(FaceNames);
            commands["Image"] = c => c.Option("p") != null ? ImageFolder
                : folders[ImageFolder].Count == 0 ? "NoImages" : List(folders[ImageFolder]);
            commands["Dir"] = Dir;
            commands["GetInstalledApps"] = c => !started ? "NotStarted" : string.Join("\r\n", installedApps.Select(a => a.Key + ":" + a.Value));
            commands["Mouse"] = Mouse;
            commands["Keyboard"] = Keyboard;
        }

        private System.Drawing.Size MonitorSize
        {
            get
            {
                string[] size = Modes[modeIndex].Split('x', '@');
                return new System.Drawing.Size(int.Parse(size[0]), int.Parse(size[1]));
            }
        }

        private System.Drawing.Size Monitors
        {
            get
            {
                string[] layout = outputLayout.Split('x');
                return new System.Drawing.Size(int.Parse(layout[0]), int.Parse(layout[1]));
            }
        }

        private System.Drawing.Size TotalSize
        {
            get
            {
                return new System.Drawing.Size(
                    Monitors.Width * MonitorSize.Width + (Monitors.Width - 1) * horizontalBezel,
                    Monitors.Height * MonitorSize.Height + (Monitors.Height - 1) * verticalBezel);
            }
        }

        private string SetOutputLayout(CommandLine command)
        {
            string layout = command.Argument(0);
            if (!OutputLayouts.Contains(layout, StringComparer.OrdinalIgnoreCase))
            {
                return layout != null && layout.Split('x', 'X').Length == 2 ? "UnsupportedLayout" : "InvalidParameters";
            }
            int horizontal = int.Parse(command.Option("HB") ?? "0");
            int vertical = int.Parse(command.Option("VB") ?? "0");
            if (horizontal < 0 || vertical < 0)
            {
                return "InvalidParameters";
            }
            outputLayout = layout.ToLowerInvariant();
            horizontalBezel = horizontal;
            verticalBezel = vertical;
            return "OK";
        }

        private string SetMode(CommandLine command)
        {
            int index = int.Parse(command.Argument(0));
            if (index < 0 || index >= Modes.Length)
            {
                return "InvalidIndex";
            }
            int decimation = int.Parse(command.Option("CD") ?? colorDecimation.ToString());
            if (decimation != 444 && decimation != 422 && decimation != 420)
            {
                return "InvalidParameters";
            }
            modeIndex = index;
            colorDecimation = decimation;
            tenBitMode = command.Option("CD") != null ? command.Option("10Bit") != null : tenBitMode;
            return "OK";
        }

        private string GetMonitorPosition(CommandLine command)
        {
            if (Legacy)
            {
                return "InvalidCommand";
            }
            int index = int.Parse(command.Argument(0));
            if (index < 0 || index >= Monitors.Width * Monitors.Height)
            {
                return "InvalidIndex";
            }
            int left = index % Monitors.Width * (MonitorSize.Width + horizontalBezel);
            int top = index / Monitors.Width * (MonitorSize.Height + verticalBezel);
            return left + "," + top + "," + (left + MonitorSize.Width) + "," + (top + MonitorSize.Height);
        }

        /// <summary>
        /// SetScheduleItem ["layout" [window]] Append &lt;schedule&gt;: the schedule is the rest of the line.
        /// </summary>
        private string SetScheduleItem(CommandLine command)
        {
            int append = command.Arguments.FindIndex(a => a.Equals("Append", StringComparison.OrdinalIgnoreCase));
            int at = command.Text.IndexOf(" Append ", StringComparison.OrdinalIgnoreCase);
            if (append < 0 || at < 0 || command.Text.Substring(at + 8).Trim().Length == 0)
            {
                return "InvalidParameters";
            }
            string status;
            Record owner = ScheduleOwner(command.Arguments.Take(append).ToList(), out status);
            if (owner != null)
            {
                owner.ScheduleItems.Add(command.Text.Substring(at + 8).Trim());
            }
            return status;
        }

        /// <summary>
        /// DeleteScheduleItem ["layout" [window]] index | /a.
        /// </summary>
        private string DeleteScheduleItem(CommandLine command)
        {
            bool all = command.Option("a") != null;
            List<string> target = command.Arguments.Take(command.Arguments.Count - (all ? 0 : 1)).ToList();
            string status;
            Record owner = ScheduleOwner(target, out status);
            if (owner == null)
            {
                return status;
            }
            if (all)
            {
                owner.ScheduleItems.Clear();
                return "OK";
            }
            int index = int.Parse(command.Arguments.Last());
            if (index < 0 || index >= owner.ScheduleItems.Count)
            {
                return "InvalidIndex";
            }
            owner.ScheduleItems.RemoveAt(index);
            return "OK";
        }

        /// <summary>
        /// The controller, a layout or a layout's window, named by the arguments before the schedule item.
        /// </summary>
        private Record ScheduleOwner(List<string> target, out string status)
        {
            status = "OK";
            if (target.Count == 0)
            {
                return controllerData;
            }
            Record layout = Find(layouts, target[0]);
            if (layout == null || target.Count > 2)
            {
                status = layout == null ? "NotFound" : "InvalidParameters";
                return null;
            }
            if (target.Count == 1)
            {
                return layout;
            }
            Record window = FindWindow(layout, target[1]);
            status = window == null ? "InvalidIndex" : "OK";
            return window;
        }

        private IEnumerable<string> AllScheduleItems()
        {
            IEnumerable<string> items = controllerData.ScheduleItems;
            foreach (KeyValuePair<string, Record> layout in layouts)
            {
                string name = layout.Key;
                items = items.Concat(layout.Value.ScheduleItems.Select(s => "\"" + name + "\" " + s));
                List<Record> layoutWindows = layout.Value.Windows;
                for (int i = 0; i < layoutWindows.Count; i++)
                {
                    int index = i;
                    items = items.Concat(layoutWindows[i].ScheduleItems.Select(s => "\"" + name + "\" " + index + " " + s));
                }
            }
            return items.ToList();
        }

        private string SetDateTime(CommandLine command)
        {
            DateTime date = DateTime.ParseExact(command.Option("Date"), "MM.dd.yyyy", CultureInfo.InvariantCulture);
            TimeSpan time = DateTime.ParseExact(command.Option("Time"), "H:mm:ss", CultureInfo.InvariantCulture).TimeOfDay;
            clockOffset = date + time - DateTime.Now;
            ntpEnabled = false;
            return "OK";
        }

        /// <summary>
        /// Sets an index into a list of the given length: OK, or InvalidIndex.
        /// </summary>
        private static string SetIndex(ref int field, string text, int count)
        {
            int index = int.Parse(text);
            if (index < 0 || index >= count)
            {
                return "InvalidIndex";
            }
            field = index;
            return "OK";
        }

        private static string GetClientData(Record owner, string client, string value)
        {
            if (owner == null)
            {
                return "NotFound";
            }
            string data;
            return owner.ClientData.TryGetValue(client + "/" + value, out data) ? "\"" + data + "\"" : "NotFound";
        }

        private static string SetClientData(Record owner, string client, string value, string data)
        {
            if (owner == null)
            {
                return "NotFound";
            }
            if (client == null || value == null || data == null)
            {
                return "InvalidParameters";
            }
            owner.ClientData[client + "/" + value] = data;
            return "OK";
        }

        private string Dir(CommandLine command)
        {
            if (!started)
            {
                return "NotStarted";
            }
            string path = command.Argument(0) ?? @"C:\";
            List<string> entries;
            return folders.TryGetValue(path.Length > 3 ? path.TrimEnd('\\') : path, out entries) ? List(entries) : "InvalidPath";
        }

        private string Mouse(CommandLine command)
        {
            int.Parse(command.Argument(0));
            int.Parse(command.Argument(1));
            int.Parse(command.Argument(4));
            return IsKeyState(command.Argument(2)) && IsKeyState(command.Argument(3)) ? StartedStatus() : "InvalidParameters";
        }

        private string Keyboard(CommandLine command)
        {
            string code = command.Argument(0) ?? string.Empty;
            int scanCode;
            if (!code.StartsWith("0x") || !int.TryParse(code.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out scanCode)
                || !IsKeyState(command.Argument(1)))
            {
                return "InvalidParameters";
            }
            Record layout = Find(layouts, currentLayout);
            if (command.Argument(2) != null && (layout == null || FindWindow(layout, command.Argument(2)) == null))
            {
                return "InvalidIndex";
            }
            return StartedStatus();
        }

        private static bool IsKeyState(string word)
        {
            return "Down".Equals(word, StringComparison.OrdinalIgnoreCase) || "Up".Equals(word, StringComparison.OrdinalIgnoreCase);
        }

        private string StartedStatus()
        {
            return started ? "OK" : "NotStarted";
        }
    }
}
