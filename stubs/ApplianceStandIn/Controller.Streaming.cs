using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ApplianceStandIn
{
    /// <summary>
    /// Encoders, RTSP servers and recordings. An encoder is Active while an RTSP server or a recording on it runs.
    /// </summary>
    public partial class Controller
    {
        private static readonly Dictionary<string, string> EncoderOptions = Labels(
            "S", "Source", "R", "Region", "FS", "FrameSize", "RCM", "RateControlMode", "TBR", "TargetBitRate",
            "MBR", "MaxBitRate", "QP", "Quantization", "Profile", "Profile", "GOP", "GOP", "BD", "BitDepth",
            "Chroma", "Chroma", "FR", "FrameRate", "ShowCursor", "ShowCursor");
        private static readonly Dictionary<string, string> RtspServerOptions = Labels(
            "E", "EncoderName", "BP", "BasePort", "Port", "Port", "Suffix", "Suffix", "Routing", "RoutingScheme",
            "MC", "MulticastAddress", "MCTTL", "MCTTL");
        private static readonly Dictionary<string, string> RecordingOptions = Labels(
            "E", "EncoderName", "FilePath", "FilePath", "FileName", "FileName", "TL", "FileSplitLengthTime",
            "Username", "Username", "Password", "Password");

        private readonly Dictionary<string, Record> encoders = new Dictionary<string, Record>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Record> rtspServers = new Dictionary<string, Record>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Record> recordings = new Dictionary<string, Record>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The controller's own address, which its RTSP URLs name.</summary>
        private const string Address = "127.0.0.1";

        private void AddStreamingCommands()
        {
            commands["Encoder"] = c => c.Argument(0) == null ? List(encoders.Keys) : ShowEncoder(Find(encoders, c.Argument(0)));
            commands["CreateEncoder"] = CreateEncoder;
            commands["RenameEncoder"] = c => Rename(encoders, c, rtspServers.Values.Concat(recordings.Values), "EncoderName");
            commands["DeleteEncoder"] = c => encoders.Remove(c.Argument(0)) ? "OK" : "NotFound";
            commands["SetEncoder"] = SetEncoder;

            commands["RtspServer"] = c => c.Argument(0) == null ? List(rtspServers.Keys) : ShowStreaming(Find(rtspServers, c.Argument(0)));
            commands["CreateRtspServer"] = c => CreateStreaming(rtspServers, c, new Record("BasePort", "5000", "Port", "554",
                "Suffix", "stream" + (rtspServers.Count + 1), "RoutingScheme", "Unicast", "MulticastAddress", "239.255.0.1", "MCTTL", "1"));
            commands["RenameRtspServer"] = c => Rename(rtspServers, c.Argument(0), c.Argument(1));
            commands["DeleteRtspServer"] = c => rtspServers.Remove(c.Argument(0)) ? "OK" : "NotFound";
            commands["StartRtspServer"] = c => Run(Find(rtspServers, c.Argument(0)), true);
            commands["StopRtspServer"] = c => Run(Find(rtspServers, c.Argument(0)), false);
            commands["SetRtspServer"] = SetRtspServer;

            commands["Recording"] = c => c.Argument(0) == null ? List(recordings.Keys) : ShowStreaming(Find(recordings, c.Argument(0)));
            commands["CreateRecording"] = c => CreateStreaming(recordings, c, new Record("FilePath", c.Argument(2), "FileName", c.Argument(3),
                "FileSplitLengthTime", "0", "Username", c.Option("Username") ?? string.Empty, "Password", c.Option("Password") ?? string.Empty));
            commands["RenameRecording"] = c => Rename(recordings, c.Argument(0), c.Argument(1));
            commands["DeleteRecording"] = c => recordings.Remove(c.Argument(0)) ? "OK" : "NotFound";
            commands["StartRecording"] = c => Run(Find(recordings, c.Argument(0)), true);
            commands["StopRecording"] = c => Run(Find(recordings, c.Argument(0)), false);
            commands["SetRecording"] = SetRecording;
        }

        private string CreateEncoder(CommandLine command)
        {
            string source = command.Option("S");
            if (source != null && Find(sources, source) == null)
            {
                return "InvalidSource";
            }
            string region = source == null ? Rectangle(command.Option("D")) : "Default";
            return Create(encoders, command.Argument(0), new Record("Source", source ?? "Desktop", "Region", region,
                "FrameSize", "Default", "RateControlMode", "Default", "TargetBitRate", "8000", "MaxBitRate", "10000",
                "Quantization", "Default", "Profile", "Default", "GOP", "Default", "BitDepth", "Default", "Chroma", "Default",
                "FrameRate", "Default", "ShowCursor", "Off"));
        }

        private string SetEncoder(CommandLine command)
        {
            string status;
            Record changed = Changed(Find(encoders, command.Argument(0)), command, EncoderOptions, out status);
            if (changed == null)
            {
                return status;
            }
            if (command.Option("S") != null && Find(sources, command.Option("S")) == null)
            {
                return "InvalidSource";
            }
            if (changed["Region"] != "Default")
            {
                Rectangle(changed["Region"]);
            }
            if (changed["FrameRate"] != "Default" && command.Option("FR") != null)
            {
                changed["FrameRate"] = int.Parse(command.Option("FR")) + " fps";
            }
            if (command.Option("ShowCursor") != null)
            {
                changed["ShowCursor"] = command.Option("ShowCursor").Equals("ON", StringComparison.OrdinalIgnoreCase) ? "On" : "Off";
            }
            encoders[command.Argument(0)] = changed;
            return "OK";
        }

        /// <summary>
        /// An encoder's fields, with its state: Active while something that streams from it runs.
        /// </summary>
        private string ShowEncoder(Record encoder)
        {
            if (encoder == null)
            {
                return "NotFound";
            }
            string name = encoders.First(e => e.Value == encoder).Key;
            bool active = rtspServers.Values.Concat(recordings.Values)
                .Any(r => r["Running"] != null && name.Equals(r["EncoderName"], StringComparison.OrdinalIgnoreCase));
            return encoder + "\r\nEncoderState: " + (active ? "Active" : "Inactive");
        }

        /// <summary>
        /// An RTSP server's or a recording's fields, its state, and its encoder's fields.
        /// </summary>
        private string ShowStreaming(Record record)
        {
            if (record == null)
            {
                return "NotFound";
            }
            bool rtsp = rtspServers.ContainsValue(record);
            Record shown = record.Copy();
            shown["Running"] = null;
            if (rtsp)
            {
                shown["URL"] = "rtsp://" + Address + ":" + record["Port"] + "/" + record["Suffix"];
            }
            string state = record["Running"] != null ? "Active" : "Inactive";
            shown[rtsp ? "RTSPState" : "RecordingState"] = state;
            return shown + "\r\n" + ShowEncoder(Find(encoders, record["EncoderName"]));
        }

        private string CreateStreaming(Dictionary<string, Record> table, CommandLine command, Record record)
        {
            if (Find(encoders, command.Argument(1)) == null)
            {
                return "EncoderNotFound";
            }
            record["EncoderName"] = command.Argument(1);
            return Create(table, command.Argument(0), record);
        }

        private static string Run(Record record, bool start)
        {
            if (record == null)
            {
                return "NotFound";
            }
            if ((record["Running"] != null) == start)
            {
                return start ? "AlreadyStarted" : "AlreadyStopped";
            }
            // Starting only sets this flag, so no stream is served and no file is written, unlike
            // the controller, which encodes and streams or records.
            record["Running"] = start ? "yes" : null;
            return "OK";
        }

        private string SetRtspServer(CommandLine command)
        {
            Record server = Find(rtspServers, command.Argument(0));
            string status;
            Record changed = Changed(server, command, RtspServerOptions, out status);
            if (changed == null)
            {
                return status;
            }
            if (Find(encoders, changed["EncoderName"]) == null)
            {
                return "EncoderNotFound";
            }
            if (rtspServers.Values.Any(s => s != server && s["Suffix"].Equals(changed["Suffix"], StringComparison.OrdinalIgnoreCase)))
            {
                return "SuffixAlreadyExists";
            }
            if (changed["RoutingScheme"] != "Unicast" && changed["RoutingScheme"] != "Multicast")
            {
                return "InvalidRouting";
            }
            IPAddress multicast;
            if (!IPAddress.TryParse(changed["MulticastAddress"], out multicast) || (multicast.GetAddressBytes()[0] & 0xF0) != 0xE0)
            {
                return "MulticastAddressError";
            }
            int ttl = int.Parse(changed["MCTTL"]);
            if (ttl < 1 || ttl > 255)
            {
                return "MCTTLError";
            }
            int port = int.Parse(changed["Port"]);
            int basePort = int.Parse(changed["BasePort"]);
            if (port < 1 || port > 65535 || basePort < 1 || basePort > 65535)
            {
                return port < 1 || port > 65535 ? "RTSPPortError" : "BasePortError";
            }
            rtspServers[command.Argument(0)] = changed;
            return "OK";
        }

        private string SetRecording(CommandLine command)
        {
            string status;
            Record changed = Changed(Find(recordings, command.Argument(0)), command, RecordingOptions, out status);
            if (changed == null)
            {
                return status;
            }
            if (Find(encoders, changed["EncoderName"]) == null)
            {
                return "EncoderNotFound";
            }
            if (int.Parse(changed["FileSplitLengthTime"]) < 0)
            {
                return "FileSplitLengthError";
            }
            recordings[command.Argument(0)] = changed;
            return "OK";
        }
    }
}
