using System;
using System.Collections.Generic;
using System.Linq;
using SourceType = NetworkAPI.Appliance.SourceSettings.SourceType;

namespace ApplianceStandIn
{
    /// <summary>
    /// Sources, layouts, windows and their overlays.
    /// </summary>
    public partial class Controller
    {
        private static readonly Dictionary<string, string> SourceOptions = Labels(
            "B", "Brightness", "CO", "Contrast", "H", "Hue", "S", "Saturation", "R", "Rotation",
            "CD", "Color Decimation", "F", "StreamFiltering", "DF", "Detection Filters", "IA", "Inactive Stream",
            "CR", "CroppingRectangle", "P", "Path", "TR", "RenderingMode", "V", "AudioVolume", "M", "State",
            "PA", "PhaseAdjustment", "OFF", "CaptureOffset(x,y)", "URL", "URL", "AR", "Recovery", "MC", "MultiCast",
            "ARA", "Recovery attempts", "ARD", "Recovery delay", "CMD", "Command");
        private static readonly Dictionary<string, string> WindowOptions = Labels(
            "P", "Position", "S", "Source", "R", "StreamingRegion", "Z", "Z", "BC", "BackgroundColor",
            "B", "Brightness", "CO", "Contrast", "ST", "Saturation", "H", "Hue", "F", "WindowFiltering");
        private static readonly string[] BlendingOptions = { "BT", "BA", "SCK", "DCK" };
        private static readonly string[] BlendingDefaults = { "Default", "255", "0x00000000", "0x00000000" };

        private readonly Dictionary<string, Record> sources = new Dictionary<string, Record>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Record> layouts = new Dictionary<string, Record>(StringComparer.OrdinalIgnoreCase);

        private void AddSourceCommands()
        {
            sources["Input 1"] = NewSource("Input");
            sources["Input 2"] = NewSource("Input");

            commands["Source"] = c => c.Argument(0) == null ? List(sources.Keys) : Show(Find(sources, c.Argument(0)));
            commands["CreateSource"] = c => Create(sources, c.Argument(0), NewSource(c.Argument(1)));
            commands["DeleteSource"] = c => sources.Remove(c.Argument(0)) ? "OK" : "NotFound";
            commands["RenameSource"] = c => Rename(sources, c, layouts.Values.SelectMany(l => l.Windows).Concat(encoders.Values), "Source");
            commands["SetSource"] = SetSource;
            commands["SetSourceImageOverlay"] = c => SetImageOverlay(Find(sources, c.Argument(0)), c, 1);
            commands["AddSourceTextOverlay"] = c => AddTextOverlay(Find(sources, c.Argument(0)), c, 1);
            commands["ClearSourceOverlay"] = c => ClearOverlay(Find(sources, c.Argument(0)));
            commands["GetSourceClientData"] = c => GetClientData(Find(sources, c.Argument(0)), c.Argument(1), c.Argument(2));
            commands["SetSourceClientData"] = c => SetClientData(Find(sources, c.Argument(0)), c.Argument(1), c.Argument(2), c.Argument(3));
        }

        private void AddLayoutCommands()
        {
            commands["Layout"] = ShowLayout;
            commands["CreateLayout"] = c => Create(layouts, c.Argument(0),
                new Record("BackgroundColor", "0x00000000", "VideoBorder", "None,3,0x00C0C0C0"));
            commands["DeleteLayout"] = DeleteLayout;
            commands["ApplyLayout"] = c => Find(layouts, c.Argument(0)) == null ? "NotFound" : Set(ref currentLayout, c.Argument(0));
            commands["RenameLayout"] = RenameLayout;
            commands["CopyLayout"] = c => Find(layouts, c.Argument(0)) == null ? "NotFound"
                : Create(layouts, c.Argument(1), Find(layouts, c.Argument(0)).Copy());
            commands["SetLayoutColor"] = c => SetField(Find(layouts, c.Argument(0)), "BackgroundColor", c.Argument(1));
            commands["SetLayoutImage"] = c => SetImageOverlay(Find(layouts, c.Argument(0)), c, 1, "BackgroundImage");
            commands["SetBorders"] = c => SetField(Find(layouts, c.Argument(0)), "VideoBorder", Border(c));
            commands["ShowLayoutDateTime"] = c => SetField(Find(layouts, c.Argument(0)), "DateTime Window", "\"" + c.Option("Date") + "\",\""
                + c.Option("Time") + "\"," + c.Option("A") + "," + c.Option("C") + "," + c.Option("BM") + "," + c.Option("BC")
                + ",\"" + c.Option("F") + "\"," + int.Parse(c.Option("FS")));
            commands["HideLayoutDateTime"] = c => SetField(Find(layouts, c.Argument(0)), "DateTime Window", null);
            commands["GetLayoutClientData"] = c => GetClientData(Find(layouts, c.Argument(0)), c.Argument(1), c.Argument(2));
            commands["SetLayoutClientData"] = c => SetClientData(Find(layouts, c.Argument(0)), c.Argument(1), c.Argument(2), c.Argument(3));

            commands["Window"] = ShowWindow;
            commands["AddWindow"] = AddWindow;
            commands["DeleteWindow"] = DeleteWindow;
            commands["SetWindow"] = SetWindow;
            commands["SetWindowBordersOverride"] = c => SetField(Window(c), "VideoBorder", Border(c));
            commands["SetWindowImageOverlay"] = c => SetImageOverlay(Window(c), c, 2);
            commands["AddWindowTextOverlay"] = c => AddTextOverlay(Window(c), c, 2);
            commands["ClearWindowOverlay"] = c => ClearOverlay(Window(c));
            commands["GetWindowClientData"] = c => GetClientData(Window(c), c.Argument(2), c.Argument(3));
            commands["SetWindowClientData"] = c => SetClientData(Window(c), c.Argument(2), c.Argument(3), c.Argument(4));
        }

        private static Dictionary<string, string> Labels(params string[] pairs)
        {
            Dictionary<string, string> labels = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                labels[pairs[i]] = pairs[i + 1];
            }
            return labels;
        }

        private static Record Find(Dictionary<string, Record> table, string name)
        {
            Record record;
            return name != null && table.TryGetValue(name, out record) ? record : null;
        }

        private static Record FindWindow(Record layout, string indexText)
        {
            int index;
            return int.TryParse(indexText, out index) && index >= 0 && index < layout.Windows.Count ? layout.Windows[index] : null;
        }

        /// <summary>
        /// The window named by a command's first two arguments (layout, index), or null.
        /// </summary>
        private Record Window(CommandLine command)
        {
            Record layout = Find(layouts, command.Argument(0));
            return layout == null ? null : FindWindow(layout, command.Argument(1));
        }

        private static string Show(Record record)
        {
            return record == null ? "NotFound" : record.ToString();
        }

        private static string Create(Dictionary<string, Record> table, string name, Record record)
        {
            if (string.IsNullOrWhiteSpace(name) || record == null)
            {
                return string.IsNullOrWhiteSpace(name) ? "InvalidName" : "InvalidParameters";
            }
            if (table.ContainsKey(name))
            {
                return "AlreadyExist";
            }
            table[name] = record;
            return "OK";
        }

        private static string Rename(Dictionary<string, Record> table, string name, string newName)
        {
            Record record = Find(table, name);
            if (record == null)
            {
                return "NotFound";
            }
            if (string.IsNullOrWhiteSpace(newName))
            {
                return "InvalidName";
            }
            if (table.ContainsKey(newName) && !name.Equals(newName, StringComparison.OrdinalIgnoreCase))
            {
                return "AlreadyExist";
            }
            table.Remove(name);
            table[newName] = record;
            return "OK";
        }

        private static string Set(ref string field, string value)
        {
            field = value;
            return "OK";
        }

        private static string SetField(Record record, string label, string value)
        {
            if (record == null)
            {
                return "NotFound";
            }
            record[label] = value;
            return "OK";
        }

        private static string Border(CommandLine command)
        {
            return command.Option("T") + "," + int.Parse(command.Option("S")) + "," + command.Option("C");
        }

        private static Record NewSource(string type)
        {
            SourceType sourceType;
            if (!Enum.TryParse(type, true, out sourceType) || sourceType == SourceType.Undefined)
            {
                return null;
            }
            Record source = new Record("", sourceType.ToString(), "Brightness", "50", "Contrast", "50", "Hue", "0", "Saturation", "50",
                "Rotation", "0", "Width", "1920", "Height", "1080", "CroppingRectangle", "0,0,1920,1080", "Status", "Active");
            switch (sourceType)
            {
                case SourceType.Input:
                    return Add(source, "Color Decimation", "Off", "StreamFiltering", "Bob", "Detection Filters", "DEFAULT",
                        "Inactive Stream", "Default,Detection", "CaptureRate", "60", "RenderRate", "60", "ConnectionType", "DVI_HDMI",
                        "Format", "RGB", "Interlaced", "NO", "PhaseAdjustment", "0", "CaptureOffset(x,y)", "0,0");
                case SourceType.VLC:
                    return Add(source, "Path", "", "AudioVolume", "50", "State", "Stopped");
                case SourceType.HTML:
                    return Add(source, "Path", "", "RenderingMode", "Opaque");
                case SourceType.Image:
                    return Add(source, "Path", "");
                case SourceType.Application:
                    return Add(source, "Command", "");
                case SourceType.IPSource:
                    return Add(source, "URL", "", "Recovery", "Disabled", "Recovery attempts", "Default", "Recovery delay", "Default", "MultiCast", "OFF");
                default:
                    return source;
            }
        }

        private static Record Add(Record record, params string[] pairs)
        {
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                record[pairs[i]] = pairs[i + 1];
            }
            return record;
        }

        /// <summary>
        /// Renames an object and points the records that name it in the given field at the new name.
        /// </summary>
        private static string Rename(Dictionary<string, Record> table, CommandLine command, IEnumerable<Record> users, string reference)
        {
            string status = Rename(table, command.Argument(0), command.Argument(1));
            if (status == "OK")
            {
                foreach (Record user in users.Where(r => command.Argument(0).Equals(r[reference], StringComparison.OrdinalIgnoreCase)))
                {
                    user[reference] = command.Argument(1);
                }
            }
            return status;
        }

        /// <summary>
        /// A copy of the record with the command's option words applied; null, with the refusing status,
        /// when there is no record or an option is not the record's.
        /// </summary>
        private static Record Changed(Record record, CommandLine command, IDictionary<string, string> labels, out string status)
        {
            status = record == null ? "NotFound" : "InvalidParameters";
            Record changed = record == null ? null : record.Copy();
            return changed != null && changed.Apply(command, labels) ? changed : null;
        }

        private string SetSource(CommandLine command)
        {
            Record source = Find(sources, command.Argument(0));
            if (source != null && !source[""].Equals(command.Argument(1), StringComparison.OrdinalIgnoreCase))
            {
                return "InvalidParameters";
            }
            string renderSize = command.Option("RS");
            command.Options.Remove("RS");
            string status;
            Record changed = Changed(source, command, SourceOptions, out status);
            if (changed == null)
            {
                return status;
            }
            foreach (string number in new[] { "B", "CO", "H", "S", "R", "V", "PA" }.Where(o => command.Option(o) != null))
            {
                int.Parse(command.Option(number));
            }
            if (renderSize != null)
            {
                string[] size = renderSize.Split(',');
                changed["Width"] = int.Parse(size[0]).ToString();
                changed["Height"] = int.Parse(size[1]).ToString();
            }
            if (changed["Detection Filters"] == string.Empty)
            {
                changed["Detection Filters"] = "DEFAULT";
            }
            if (changed["MultiCast"] != null)
            {
                changed["MultiCast"] = changed["MultiCast"].ToUpperInvariant();
            }
            sources[command.Argument(0)] = changed;
            return "OK";
        }

        /// <summary>
        /// Set*ImageOverlay / SetLayoutImage: x,y "path" [/BT: /BA: /SCK: /DCK:], or no path to clear it.
        /// </summary>
        private static string SetImageOverlay(Record owner, CommandLine command, int first, string label = "OverlayImage")
        {
            if (owner == null)
            {
                return "NotFound";
            }
            string path = command.Argument(first + 1);
            if (string.IsNullOrEmpty(path))
            {
                owner[label] = null;
                return "OK";
            }
            string[] location = command.Argument(first).Split(',');
            string image = int.Parse(location[0]) + "," + int.Parse(location[1]) + ",\"" + path + "\"";
            if (command.Option("BT") != null)
            {
                image += "," + string.Join(",", BlendingOptions.Select((o, i) => command.Option(o) ?? BlendingDefaults[i]));
            }
            owner[label] = image;
            return "OK";
        }

        /// <summary>
        /// Add*TextOverlay: "message" /A: /C: /BM: /BC: /F: /FS: [/P:] [/S:] [/BL:on,off] [/BT: /BA:] [/DCK:],
        /// kept in the shape that TextOverlay.FromString reads (only the message quoted).
        /// </summary>
        private static string AddTextOverlay(Record owner, CommandLine command, int messageIndex)
        {
            if (owner == null)
            {
                return "NotFound";
            }
            string message = command.Argument(messageIndex);
            string[] required = { "A", "C", "BM", "BC", "F", "FS" };
            if (message == null || required.Any(o => command.Option(o) == null))
            {
                return "InvalidParameters";
            }
            string[] blink = (command.Option("BL") ?? "0,0").Split(',');
            owner.OverlayTexts.Add("\"" + message + "\"," + string.Join(",", required.Select(command.Option)) + ","
                + (command.Option("P") ?? "NonProportional") + "," + int.Parse(command.Option("S") ?? "0") + ","
                + int.Parse(blink[0]) + "," + int.Parse(blink[1]) + "," + (command.Option("BT") ?? "Default") + ","
                + int.Parse(command.Option("BA") ?? "255") + "," + (command.Option("DCK") ?? "0x00000000"));
            return "OK";
        }

        private static string ClearOverlay(Record owner)
        {
            if (owner == null)
            {
                return "NotFound";
            }
            owner.OverlayTexts.Clear();
            owner["OverlayImage"] = null;
            return "OK";
        }

        private string ShowLayout(CommandLine command)
        {
            if (command.Argument(0) == null)
            {
                return List(layouts.Keys);
            }
            Record layout = Find(layouts, command.Argument(0));
            if (Legacy && command.Option("W") != null)
            {
                return "InvalidParameters";
            }
            if (layout == null || command.Option("W") == null)
            {
                return Show(layout);
            }
            return string.Join("\r\n", new[] { layout.ToString() }.Concat(layout.Windows.Select((w, i) => "Window " + i + "\r\n" + w)));
        }

        private string DeleteLayout(CommandLine command)
        {
            Record layout = Find(layouts, command.Argument(0));
            if (layout == null)
            {
                return "NotFound";
            }
            layouts.Remove(command.Argument(0));
            if (currentLayout.Equals(command.Argument(0), StringComparison.OrdinalIgnoreCase))
            {
                currentLayout = string.Empty;
            }
            return "OK";
        }

        private string RenameLayout(CommandLine command)
        {
            string status = Rename(layouts, command.Argument(0), command.Argument(1));
            if (status == "OK" && currentLayout.Equals(command.Argument(0), StringComparison.OrdinalIgnoreCase))
            {
                currentLayout = command.Argument(1);
            }
            return status;
        }

        private string ShowWindow(CommandLine command)
        {
            Record layout = Find(layouts, command.Argument(0));
            if (layout == null || command.Argument(1) == null)
            {
                return layout == null ? "NotFound" : layout.Windows.Count == 0 ? "NoWindow" : "0-" + (layout.Windows.Count - 1);
            }
            Record window = FindWindow(layout, command.Argument(1));
            return window == null ? "InvalidIndex" : window.ToString();
        }

        private string AddWindow(CommandLine command)
        {
            Record layout = Find(layouts, command.Argument(0));
            if (layout == null)
            {
                return "NotFound";
            }
            string source = command.Argument(2) ?? string.Empty;
            if (source.Length > 0 && Find(sources, source) == null)
            {
                return "InvalidSource";
            }
            layout.Windows.Add(new Record("Position", Rectangle(command.Argument(1)), "Source", source, "Z", "0",
                "StreamingRegion", "0,0,0,0", "Brightness", "50", "Hue", "0", "Contrast", "50", "Saturation", "50",
                "VideoBorder", "None,3,0x00C0C0C0", "WindowFiltering", "Bilinear", "BlendingOptions", string.Join(",", BlendingDefaults),
                "BackgroundColor", "0x00000000"));
            return (layout.Windows.Count - 1).ToString();
        }

        private string DeleteWindow(CommandLine command)
        {
            Record window = Window(command);
            if (window == null)
            {
                return Find(layouts, command.Argument(0)) == null ? "NotFound" : "InvalidIndex";
            }
            Find(layouts, command.Argument(0)).Windows.Remove(window);
            return "OK";
        }

        private string SetWindow(CommandLine command)
        {
            Record window = Window(command);
            if (window == null)
            {
                return Find(layouts, command.Argument(0)) == null ? "NotFound" : "InvalidIndex";
            }
            string source = command.Option("S");
            if (!string.IsNullOrEmpty(source) && Find(sources, source) == null)
            {
                return "InvalidSource";
            }
            string[] blending = window["BlendingOptions"].Split(',');
            for (int i = 0; i < BlendingOptions.Length; i++)
            {
                blending[i] = command.Option(BlendingOptions[i]) ?? blending[i];
                command.Options.Remove(BlendingOptions[i]);
            }
            string status;
            Record changed = Changed(window, command, WindowOptions, out status);
            if (changed == null)
            {
                return status;
            }
            changed["Position"] = Rectangle(changed["Position"]);
            changed["StreamingRegion"] = Rectangle(changed["StreamingRegion"], true);
            changed["Z"] = int.Parse(changed["Z"]).ToString();
            changed["BlendingOptions"] = string.Join(",", blending);
            Record layout = Find(layouts, command.Argument(0));
            layout.Windows[layout.Windows.IndexOf(window)] = changed;
            return "OK";
        }

        /// <summary>
        /// "left,top,right,bottom" checked: four whole numbers, right of left and below top (or all zero where allowed).
        /// </summary>
        private static string Rectangle(string text, bool emptyAllowed = false)
        {
            int[] sides = text.Split(',').Select(int.Parse).ToArray();
            bool empty = emptyAllowed && sides.All(s => s == 0);
            if (sides.Length != 4 || (!empty && (sides[2] <= sides[0] || sides[3] <= sides[1])))
            {
                throw new ArgumentException("not a rectangle: " + text);
            }
            return string.Join(",", sides);
        }
    }
}
