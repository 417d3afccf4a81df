/*
 * Wraps the appliance's text command protocol for sources, encoders, RTSP servers and file
 * recordings. Each method builds one command string, sends it through SendCommand and turns the
 * reply into a CommandStatus with ErrorFromResult. Every method except GetSettings first asks the
 * shared capabilities object whether the feature is available, and returns that status before
 * anything is sent. Query methods read replies that carry data (signalled by UnknownError) into a
 * key/value table with GetFields and copy known keys into a settings object. GetEncoder and
 * GetRtspServer build on the sorted name lists from GetEncoderNames and GetRtspServerNames.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Drawing;


namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// Reads the current settings of a named source by sending a Source query and copying each
        /// known key/value pair of the reply into a fresh SourceSettings. Keys that are not listed
        /// are ignored, so the matching properties keep whatever the SourceSettings constructor
        /// gave them. Unlike the encoder and RTSP methods, no capability check is made first.
        /// </summary>
        public CommandStatus GetSettings(string source, out SourceSettings settings)
        {
            // The out parameter is assigned before anything can return early, so callers always
            // receive a non-null object even when the command fails.
            settings = new SourceSettings();
            string result = this.SendCommand("Source \"" + source + "\"");
            // A data reply is not one of the status words ErrorFromResult recognises, so it comes
            // back as UnknownError; that value is the cue to parse.
            CommandStatus status = ErrorFromResult(result);
            // Any other status, including OK, is returned at once, and settings then holds only
            // constructor defaults.
            if (status != CommandStatus.UnknownError)
            {
                return status;
            }
            // GetFields yields a two-column table: column 0 is the key and column 1 is its value.
            string[,] fields = GetFields(result);
            // Length counts every cell of the two-dimensional array, so halving it gives the row
            // count; for example 4 rows × 2 columns = 8 cells, and 8 / 2 = 4 iterations.
            for (int i = 0; i < fields.Length / 2; i++)
            {
                // The appliance can report a field's value as the name of one of these statuses.
                // Such rows are skipped, so the matching property keeps its default instead of
                // being parsed; Convert.ToInt32 would otherwise throw on that text.
                if ((fields[i, 1] != CommandStatus.Unsupported.ToString()) &&
                    (fields[i, 1] != CommandStatus.NotSupported.ToString()) &&
                    (fields[i, 1] != CommandStatus.InvalidParameters.ToString()))
                {
                    // Keys are matched exactly and case-sensitively, including embedded spaces
                    // such as "Color Decimation" and punctuation such as "CaptureOffset(x,y)".
                    switch (fields[i, 0])
                    {
                        case "Brightness":
                            // Numeric keys go through Convert.ToInt32, which throws
                            // FormatException on non-numeric text; that exception is not caught
                            // here and leaves this method.
                            settings.Brightness = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "Contrast":
                            settings.Contrast = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "Hue":
                            settings.Hue = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "Saturation":
                            settings.Saturation = Convert.ToInt32(fields[i, 1]);
                            break;

                        // For source type keys the key itself selects the type and the value is
                        // not read; if several type keys appear, the last one wins.
                        case "Input":
                            settings.Type = SourceSettings.SourceType.Input;
                            break;

                        case "EdgeDevice":
                            settings.Type = SourceSettings.SourceType.EdgeDevice;
                            break;

                        case "RTSP":
                            settings.Type = SourceSettings.SourceType.RTSP;
                            break;

                        case "VLC":
                            settings.Type = SourceSettings.SourceType.VLC;
                            break;

                        case "Image":
                            settings.Type = SourceSettings.SourceType.Image;
                            break;

                        case "Application":
                            settings.Type = SourceSettings.SourceType.Application;
                            break;

                        case "HTML":
                            settings.Type = SourceSettings.SourceType.HTML;
                            break;

                        case "IPSource":
                            settings.Type = SourceSettings.SourceType.IPSource;
                            break;

                        case "Rotation":
                            settings.Rotation = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "Color Decimation":
                            // Only the exact, case-sensitive text "On" sets this flag; any other
                            // value, including "on" or "ON", clears it.
                            settings.ColorDecimation = fields[i, 1].Equals("On");
                            break;

                        case "StreamFiltering":
                            // EnumTryParse returns the supplied fallback when the text matches no
                            // enum member, so an unrecognised filtering value becomes Undefined
                            // rather than failing.
                            settings.Filtering = EnumTryParse<SourceSettings.FilteringType>(fields[i, 1], SourceSettings.FilteringType.Undefined);
                            break;

                        case "Detection Filters":
                            // Detection Filters can return multiple flags joined by '+'
                            string[] flags = fields[i, 1].Split(new char[] { '+' });
                            foreach (string flag in flags)
                            {
                                // Each part is OR-ed into the existing DetectionFilter value, so
                                // "A+B" sets the bits of both A and B. A part that does not parse
                                // contributes DEFAULT instead of stopping the loop.
                                settings.DetectionFilter |= EnumTryParse<SourceSettings.DetectionFilterType>(flag, SourceSettings.DetectionFilterType.DEFAULT);
                            }
                            break;

                        case "Inactive Stream":
                            {
                                // The value is either "action,trigger" or "action,trigger,value";
                                // any other number of parts leaves InactiveStream untouched.
                                string[] inactiveFlags = fields[i, 1].Split(new char[] { ',' });
                                if (inactiveFlags.Length == 2)
                                {
                                    // In the two-part form an unparsable action falls back to
                                    // Undefined. ImagePath is cleared because this form carries no
                                    // image.
                                    settings.InactiveStream.Type = EnumTryParse<SourceSettings.InactiveStreamAction.ActionType>(inactiveFlags[0], SourceSettings.InactiveStreamAction.ActionType.Undefined);
                                    settings.InactiveStream.Trigger = EnumTryParse<SourceSettings.InactiveStreamAction.ActionTrigger>(inactiveFlags[1], SourceSettings.InactiveStreamAction.ActionTrigger.Undefined);
                                    settings.InactiveStream.ImagePath = string.Empty;

                                }
                                else if (inactiveFlags.Length == 3)
                                {
                                    // a color or image value follows the action and trigger

                                    settings.InactiveStream.Type = EnumTryParse<SourceSettings.InactiveStreamAction.ActionType>(inactiveFlags[0], SourceSettings.InactiveStreamAction.ActionType.Default);
                                    // In the three-part form an unparsable action falls back to
                                    // Default. The third part is stored as ColorFill or ImagePath
                                    // depending on the action; for any other action it is dropped.
                                    switch (settings.InactiveStream.Type)
                                    {
                                        case SourceSettings.InactiveStreamAction.ActionType.ColorFill:
                                            settings.InactiveStream.ColorFill = inactiveFlags[2];
                                            break;
                                        case SourceSettings.InactiveStreamAction.ActionType.CustomImage:
                                            settings.InactiveStream.ImagePath = inactiveFlags[2];
                                            break;
                                    }
                                    // The trigger is always the second part in both forms; for
                                    // example "CustomImage,t,img.png" gives Type CustomImage,
                                    // ImagePath "img.png" and Trigger parsed from "t".
                                    settings.InactiveStream.Trigger = EnumTryParse<SourceSettings.InactiveStreamAction.ActionTrigger>(inactiveFlags[1], SourceSettings.InactiveStreamAction.ActionTrigger.Undefined);
                                }

                            
                            }
                            break;

                        case "Height":
                            settings.Height = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "Width":
                            settings.Width = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "CaptureRate":
                            settings.CaptureRate = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "RenderRate":
                            settings.RenderRate = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "Channel":
                            // Channel, IPAddress, Path, Command and URL are kept as the raw reply
                            // text with no validation.
                            settings.Channel = fields[i, 1];
                            break;

                        case "Protocol":
                            // Protocol values are things like "UDP", "TCP" and "UDP+FEC",
                            // so we now need to convert any occurrences of + to _ here, so they match the NetAPI's enums
                            string fieldValue = fields[i, 1].Replace('+', '_');
                            // After the replacement, "UDP+FEC" becomes "UDP_FEC" before it is
                            // parsed; a value with no matching member becomes Undefined.
                            settings.Protocol = EnumTryParse<SourceSettings.ProtocolType>(fieldValue, SourceSettings.ProtocolType.Undefined);
                            break;

                        case "Decoder":
                            settings.Decoder = EnumTryParse<SourceSettings.DecoderType>(fields[i, 1], SourceSettings.DecoderType.Undefined);
                            break;

						case "IPAddress":
                            settings.IPAddress = fields[i, 1];
                            break;

                        case "Port":
                            settings.Port = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "CroppingRectangle":
                            // Empty entries are removed, so "10,,20,110,220" still gives four
                            // values; the code needs at least four parts, in the order left, top,
                            // right, bottom.
                            string[] values = fields[i, 1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            int left = Convert.ToInt32(values[0]);
                            int top = Convert.ToInt32(values[1]);
                            int right = Convert.ToInt32(values[2]);
                            int bottom = Convert.ToInt32(values[3]);
                            // The appliance reports edges, but Rectangle takes a size, so width
                            // and height are derived; "10,20,110,220" becomes X 10, Y 20, width
                            // 100 and height 200.
                            settings.CroppingRectangle = new Rectangle(left, top, right - left, bottom - top);
                            break;

                        case "Status":
                            // Active is true only when the value is exactly "Active"; every other
                            // text, such as "Inactive", counts as not active.
                            settings.Active = fields[i, 1].Equals("Active");
                            break;

                        case "ConnectionType":
                            // Connection type values can be "Simplex" or "Dual/Mono", so convert the "/" to a "_" so they match the NetAPI's enums
                            string cleanedFieldValue = fields[i, 1].Replace('/', '_');
                            // After the replacement, "Dual/Mono" is parsed as "Dual_Mono"; any
                            // unmatched value becomes Undefined.
                            settings.ConnectionType = EnumTryParse<SourceSettings.SourceConnectionType>(cleanedFieldValue, SourceSettings.SourceConnectionType.Undefined);
                            break;

                        case "Format":
                            settings.Format = EnumTryParse<SourceSettings.InputSourceFormat>(fields[i, 1], SourceSettings.InputSourceFormat.Undefined);
                            break;

                        case "Interlaced":
                            // Interlaced needs the exact uppercase "YES"; "Yes" or "yes" reads as
                            // false.
                            settings.Interlaced = fields[i, 1].Equals("YES");
                            break;

                        case "AudioVolume":
                            settings.AudioVolume = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "Path":
                            settings.Path = fields[i, 1];
                            break;

                        case "Command":
                            settings.Command = fields[i, 1];
                            break;

                        case "State":
                            settings.State = EnumTryParse<SourceSettings.StreamState>(fields[i, 1], SourceSettings.StreamState.Undefined);
                            break;

                        case "RenderingMode":
                            settings.RenderingMode = EnumTryParse<SourceSettings.RenderingModeType>(fields[i, 1], SourceSettings.RenderingModeType.Undefined);
                            break;

                        case "PhaseAdjustment":
                            byte phase = 0;
                            // TryParse leaves PhaseAdjustment unchanged when the text is not a
                            // number in the byte range 0–255; for example "300" or "n/a" is
                            // ignored.
                            if (byte.TryParse(fields[i, 1], out phase))
                                settings.PhaseAdjustment = phase;
                            break;

                        case "CaptureOffset(x,y)":
                            string[] offsetValues = fields[i, 1].Split(new char[] { ',' });
                            // Exactly two comma-separated parts are needed; otherwise
                            // CaptureOffsets keeps its default.
                            if (offsetValues.Length == 2)
                            {
                                int x = 0, y = 0;
                                // int.TryParse sets its out value to 0 on failure, so a bad
                                // coordinate becomes 0 while the other one is still used; "15,abc"
                                // gives Point(15, 0).
                                int.TryParse(offsetValues[0], out x);
                                int.TryParse(offsetValues[1], out y);
                                settings.CaptureOffsets = new Point(x, y);
                            }
                            break;

                        case "URL":
                            settings.URL = fields[i, 1];
                            break;

                        case "Recovery":
                            // Only the exact text "Enabled" turns AutoRecovery on.
                            settings.AutoRecovery = fields[i, 1].Equals("Enabled");
                            break;

                        case "Recovery attempts":
                            // -1 is the sentinel for the appliance's "Default" attempt count; any
                            // other value must be an integer.
                            if (fields[i, 1].Equals("Default"))
                                settings.RecoveryAttempts = -1;
                            else
                                settings.RecoveryAttempts = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "Recovery delay":
                            // Uses the same -1 sentinel for a "Default" delay as RecoveryAttempts
                            // does.
                            if (fields[i, 1].Equals("Default"))
                                settings.AttemptDelay = -1;
                            else
                                settings.AttemptDelay = Convert.ToInt32(fields[i, 1]);
                            break;

                        case "MultiCast":
                            // This is the only flag compared without regard to case, so "ON", "On"
                            // and "on" all enable multicast.
                            settings.MultiCast = fields[i, 1].Equals("ON", StringComparison.InvariantCultureIgnoreCase);
                            break;

                    }
                }
            }
            // Once the reply has been parsed, OK is returned whether or not any known key appeared
            // in it.
            return CommandStatus.OK;
        }

        /// <summary>
        /// Create a new encoder connected to the desktop
        /// </summary>
        /// <param name="encoderName">Encoder name</param>
        /// <param name="desktopRegion">Specified desktop region</param>
        /// <returns>CommandStatus</returns>
        public CommandStatus CreateEncoder(string encoderName, Rectangle desktopRegion)
        {
            // The capability check comes first, so an unsupported appliance never receives the
            // command and the caller gets the IsSupported status unchanged.
            CommandStatus status = capabilities.IsSupported(Capability.Encoder);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // Rectangle.Right and Bottom are X + Width and Y + Height, so edges are sent rather
            // than a size; Rectangle(100, 50, 200, 100) is sent as "/D:100,50,300,150". This is
            // the reverse of the CroppingRectangle conversion in GetSettings.
            string cmd = "CreateEncoder \"" + encoderName + "\"" + " /D:" +
                desktopRegion.Left+","+ desktopRegion.Top+","+desktopRegion.Right+","+desktopRegion.Bottom;            
            string result = this.SendCommand(cmd);
            // The action commands return the ErrorFromResult status as it is, without the
            // UnknownError-to-OK mapping used by the query methods.
            status = ErrorFromResult(result);

            return status;
        }

        /// <summary>
        /// Create a new encoder
        /// </summary>
        /// <param name="encoderName">Encoder name</param>
        /// <param name="sourceName">Source name</param>
        /// <returns>CommandStatus</returns>
        public CommandStatus CreateEncoder(string encoderName, string sourceName)
        {
            CommandStatus status = capabilities.IsSupported(Capability.Encoder);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // The source name goes in quotes after /S:, which selects a source instead of a
            // desktop region.
            string cmd = "CreateEncoder \"" + encoderName + "\"" + " /S:\"" + sourceName + "\"";
            string result = this.SendCommand(cmd);
            status = ErrorFromResult(result);

            return status;
        }

        /// <summary>
        /// Rename an encoder
        /// </summary>
        /// <param name="originalEncoderName">Original encoder name</param>
        /// <param name="newEncoderName">New encoder name</param>
        /// <returns>CommandStatus</returns>
        public CommandStatus RenameEncoder(string originalEncoderName, string newEncoderName)
        {
            CommandStatus status = capabilities.IsSupported(Capability.Encoder);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // Both the old and the new name are sent quoted, as two separate arguments in that
            // order.
            string cmd = "RenameEncoder \"" + originalEncoderName + "\" \"" + newEncoderName + "\"";
            string result = this.SendCommand(cmd);
            status = ErrorFromResult(result);

            return status;
        }

        /// <summary>
        /// Delete an encoder
        /// </summary>
        /// <param name="encoderName">Encoder name</param>
        /// <returns>CommandStatus</returns>
        public CommandStatus DeleteEncoder(string encoderName)
        {
            CommandStatus status = capabilities.IsSupported(Capability.Encoder);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // The whole result of delete depends on ErrorFromResult; no name list is checked
            // before sending.
            string cmd = "DeleteEncoder \"" + encoderName + "\"";
            string result = this.SendCommand(cmd);
            status = ErrorFromResult(result);

            return status;
        }

        /// <summary>
        /// Set encoder settings
        /// </summary>
        /// <param name="encoderName">Encoder name</param>
        /// <param name="settings">Settings to be set</param>
        /// <returns>CommandStatus</returns>
        public CommandStatus SetEncoderSettings(string encoderName, ref EncoderSettings settings)
        {
            // Builds one SetEncoder command from the settings object and writes normalised
            // "Default" values back into it, which is why settings is passed by ref.
            CommandStatus status = capabilities.IsSupported(Capability.Encoder);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // Unsupported is the result returned if no command is sent below.
            status = CommandStatus.Unsupported;

            StringBuilder cmd = new StringBuilder();
            StringBuilder opts = new StringBuilder();

            // The command head and the options are kept in separate builders so the command is
            // only completed when option text exists.
            cmd.Append("SetEncoder \"" + encoderName + "\" ");

            // /S: is sent only for a real source; an empty name or "Desktop" means the encoder
            // captures the desktop, which is handled by /ShowCursor further down.
            if (!String.IsNullOrEmpty(settings.SourceName) && settings.SourceName != "Desktop")
            {
                opts.Append(" /S:\"" + settings.SourceName + "\"");
            }

            // The region is all-or-nothing: if any one of the four edges is "Default", the
            // appliance is told /R:"Default".
            if ((settings.Region.Left == "Default") ||
                (settings.Region.Top == "Default") ||
                (settings.Region.Right == "Default") ||  
                (settings.Region.Bottom == "Default"))
            {
                // The caller's Region is replaced so all four edges read "Default", matching what
                // was sent and what GetEncoderSettings reports back for a default region.
                settings.Region = new Appliance.EncoderSettings.EncoderRegion("Default", "Default", "Default", "Default");
                opts.Append(" /R:\"Default\"");
            }
            else
            {
                opts.Append(" /R:\"" + settings.Region.Left + "," + settings.Region.Top + "," +
                    settings.Region.Right + "," + settings.Region.Bottom + "\"");
            }

            // Frame size follows the same pair rule; one "Default" dimension turns both into
            // "Default", in the command and in the caller's settings.
            if ((settings.FrameWidth == "Default") || (settings.FrameHeight == "Default"))
            {
                settings.FrameWidth = "Default";
                settings.FrameHeight = "Default";
                opts.Append(" /FS:\"Default\"");
            }
            else
            {
                opts.Append(" /FS:\"" + settings.FrameWidth + "," + settings.FrameHeight + "\"");
            }

            // Enum settings are turned into the appliance's label text by the EncoderSettings
            // converters, the reverse of the ConvertLabelStringTo… calls used when reading
            // settings.
            opts.Append(" /RCM:\"" + EncoderSettings.ConvertRateControlModeToLabelString(settings.RateControlMode) + "\"");
            opts.Append(" /TBR:\"" + settings.TargetBitRate + "\"");
            opts.Append(" /MBR:\"" + settings.MaxBitRate + "\"");

            // The QP range is sent as "min,max" or as a single "Default", and a half-default pair
            // is normalised to full "Default" like the frame size.
            if ((settings.QpMin == "Default") || (settings.QpMax == "Default"))
            {
                settings.QpMin = "Default";
                settings.QpMax = "Default";
                opts.Append(" /QP:\"Default\"");
            }
            else
            {
                opts.Append(" /QP:\"" + settings.QpMin + "," + settings.QpMax + "\"");
            }
            opts.Append(" /Profile:\"" + EncoderSettings.ConvertH264ProfileToLabelString(settings.H264Profile) + "\"");

            // GOP is sent as "IPeriod,PPeriod" or "Default", with the same pair normalisation.
            if ((settings.IPeriod == "Default") || (settings.PPeriod == "Default"))
            {
                settings.IPeriod = "Default";
                settings.PPeriod = "Default";
                opts.Append(" /GOP:\"Default\"");
            }
            else
            {
                opts.Append(" /GOP:\"" + settings.IPeriod + "," + settings.PPeriod + "\"");
            }
            // Bit depth and chroma always go out as labels and are never normalised here.
            opts.Append(" /BD:\"" + EncoderSettings.ConvertBitDepthToLabelString(settings.BitDepth) + "\"");
            opts.Append(" /Chroma:\"" + EncoderSettings.ConvertChromaToLabelString(settings.Chroma) + "\"");

            // Send only the number, without the " fps" suffix
            string framerate = EncoderSettings.ConvertFrameRateToLabelString(settings.FrameRate);
            // A label such as "30 fps" is cut just before its last " fps" and sent as "30";
            // "Default" is passed through. Any other label must contain " fps", because Substring
            // is given the LastIndexOf position.
            framerate = (framerate == "Default") ? "Default" : framerate.Substring(0, framerate.LastIndexOf(" fps"));

            opts.Append(" /FR:\"" + framerate + "\"");

            // This condition is the exact complement of the /S: test above, so each command
            // carries either /S: or /ShowCursor, never both.
            if (string.IsNullOrEmpty(settings.SourceName) || settings.SourceName == "Desktop")
            {
                opts.Append(" /ShowCursor:" + (settings.ShowCursor ? "ON" : "OFF"));                
            }            

            if (opts.ToString().Length > 0)
            {
                cmd.Append(opts.ToString());
                // The finished text is sent once, and its reply decides the returned status.
                string result = this.SendCommand(cmd.ToString());
                status = ErrorFromResult(result);
            }

            return status;
        }

        /// <summary>
        /// Get a list of encoder names
        /// </summary>
        /// <param name="encoderNames">List of encoder names</param>
        /// <returns></returns>
        public CommandStatus GetEncoderNames(out string[] encoderNames)
        {
            // encoderNames stays null on every failure path, including a failed capability check.
            encoderNames = null;

            CommandStatus status = capabilities.IsSupported(Capability.Encoder);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // A bare Encoder command asks for the list of encoder names.
            string result = SendCommand("Encoder");
            status = ErrorFromResult(result);
            // A name list is a data reply, so it appears as UnknownError and is then reported to
            // the caller as OK.
            if (status == CommandStatus.UnknownError)
            {
                // Parse the result here, sort it, put it in the return value
                encoderNames = result.Split(new char[] { '\r', '\n', '\"' }, StringSplitOptions.RemoveEmptyEntries);
                // The list is sorted so that GetEncoder can look a name up with
                // Array.BinarySearch.
                Array.Sort(encoderNames);
                status = Appliance.CommandStatus.OK;
            }
            return status;
        }

        /// <summary>
        /// Get an encoder
        /// </summary>
        /// <param name="encoderName">Encoder name</param>
        /// <param name="encoder">Encoder</param>
        /// <returns></returns>
        public CommandStatus GetEncoder(string encoderName, out Encoder encoder)
        {
            encoder = null;

            CommandStatus status = capabilities.IsSupported(Capability.Encoder);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // NotFound is the default, so a failed name query and a missing name both end as
            // NotFound.
            status = CommandStatus.NotFound;
            string[] encoderNames;
            // Any status other than OK from GetEncoderNames skips the lookup and keeps NotFound.
            if (GetEncoderNames(out encoderNames) == CommandStatus.OK)
            {
                CaseInsensitiveComparer insensitiveCompare = new CaseInsensitiveComparer(System.Globalization.CultureInfo.CurrentCulture);

                // The match ignores case under the current culture, so "enc1" finds "Enc1";
                // BinarySearch returns a non-negative index only on a match.
                if (Array.BinarySearch(encoderNames, encoderName, insensitiveCompare) >= 0)
                {
                    // The Encoder is built with the caller's spelling of the name, not the
                    // spelling in the list, and is returned in the out parameter even if the
                    // settings read below fails.
                    encoder = new Encoder(this, encoderName);
                    EncoderSettings settings;
                    
                    // get the encoder settings. If any errors has occured within this call, then cascade the status                    
                    status = encoder.GetSettings(out settings);
                }
            }
            return status;
        }


        /// <summary>
        /// Get encoder response
        /// </summary>
        /// <param name="encoderName">Encoder name</param>
        /// <param name="settings">Encoder response</param>
        /// <returns></returns>
        public CommandStatus GetEncoderSettings(string encoderName, out EncoderSettings settings)
        {
            // settings is null when the capability check fails and a populated object after a data
            // reply.
            settings = null;

            CommandStatus status = capabilities.IsSupported(Capability.Encoder);
            if (status != Appliance.CommandStatus.OK)
                return status;

            settings = new EncoderSettings();
            // The name is quoted after the Encoder keyword, which asks for that one encoder's
            // details instead of the name list.
            string cmd = "Encoder \"" + encoderName + "\"";
            string result = this.SendCommand(cmd);
            status = ErrorFromResult(result);
            // As in the other queries, only a data reply (UnknownError) is parsed; any real status
            // is returned with settings at its constructor defaults.
            if (status == CommandStatus.UnknownError)
            {
                settings = new EncoderSettings();
                string[,] fields = GetFields(result);

                // The name comes from the argument, because the parsed keys below do not include
                // it.
                settings.EncoderName = encoderName;

                // Skips rows whose value is a status name, as in GetSettings, then matches keys
                // exactly.
                for (int i = 0; i < fields.Length / 2; i++)
                {
                    if ((fields[i, 1] != CommandStatus.Unsupported.ToString()) &&
                        (fields[i, 1] != CommandStatus.NotSupported.ToString()) &&
                        (fields[i, 1] != CommandStatus.InvalidParameters.ToString()))
                    {
                        switch (fields[i, 0])
                        {
                            case "Source":
                                settings.SourceName = fields[i, 1];
                                break;

                            case "Region":
                                string[] region = fields[i, 1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                // A lone "Default" sets all four edges to "Default"; otherwise
                                // four comma-separated parts are needed, read as left, top, right,
                                // bottom.
                                if (region.Length == 1 && region[0] == "Default")
                                {
                                    settings.Region = new Appliance.EncoderSettings.EncoderRegion("Default", "Default", "Default", "Default");
                                }
                                else
                                {
                                    // Edges are kept as text, not converted to numbers, so
                                    // "0,0,1920,1080" gives Left "0", Top "0", Right "1920" and
                                    // Bottom "1080", ready for SetEncoderSettings to send back.
                                    settings.Region = new Appliance.EncoderSettings.EncoderRegion(region[0], region[1], region[2], region[3]);
                                }
                                break;

                            case "FrameSize":
                                string[] frameSize = fields[i, 1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                // Frame size, quantization and GOP share one rule: a single
                                // "Default" fills both halves, and otherwise two parts are read in
                                // order.
                                if (frameSize.Length == 1 && frameSize[0] == "Default")
                                {
                                    settings.FrameWidth = "Default";
                                    settings.FrameHeight = "Default";
                                }
                                else
                                {
                                    settings.FrameWidth = frameSize[0];
                                    settings.FrameHeight = frameSize[1];
                                }
                                break;

                            case "RateControlMode":
                                // Label text is turned back into an enum value by the
                                // EncoderSettings converters.
                                settings.RateControlMode = EncoderSettings.ConvertLabelStringToRateControlMode(fields[i, 1]);
                                break;

                            case "TargetBitRate":
                                // Bit rates stay as text, so SetEncoderSettings can send them back
                                // unchanged.
                                settings.TargetBitRate = fields[i, 1];
                                break;

                            case "MaxBitRate":
                                settings.MaxBitRate = fields[i, 1];
                                break;

                            case "Quantization":
                                string[] qp = fields[i, 1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (qp.Length == 1 && qp[0] == "Default")
                                {
                                    settings.QpMin = "Default";
                                    settings.QpMax = "Default";
                                }
                                else
                                {
                                    settings.QpMin = qp[0];
                                    settings.QpMax = qp[1];
                                }
                                break;

                            case "Profile":
                                settings.H264Profile = EncoderSettings.ConvertLabelStringToH264Profile(fields[i, 1]);
                                break;

                            case "GOP":
                                string[] gop = fields[i, 1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (gop.Length == 1 && gop[0] == "Default")
                                {
                                    settings.IPeriod = "Default";
                                    settings.PPeriod = "Default";
                                }
                                else
                                {
                                    settings.IPeriod = gop[0];
                                    settings.PPeriod = gop[1];
                                }
                                break;

                            case "BitDepth":
                                settings.BitDepth = EncoderSettings.ConvertLabelStringToBitDepth(fields[i, 1]);
                                break;

                            case "Chroma":
                                settings.Chroma = EncoderSettings.ConvertLabelStringToChroma(fields[i, 1]);
                                break;

                            case "FrameRate":
                                settings.FrameRate = EncoderSettings.ConvertLabelStringToFrameRate(fields[i, 1]);
                                break;

                            case "ShowCursor":
                                // Only the exact text "On" counts as showing the cursor.
                                settings.ShowCursor = fields[i, 1].Equals("On");
                                break;

                            case "EncoderState":
                                settings.State = EncoderSettings.ConvertLabelStringToEncodingState(fields[i, 1]);
                                break;

                        }
                    }
                }
                // A parsed reply counts as OK even if none of its keys were recognised.
                status = CommandStatus.OK;
            }
            return status;
        }

        /// <summary>
        /// Creates a RTSP Server
        /// </summary>
        /// <param name="rtspServerName">RTSP Server name</param>
        /// <param name="encoderName">Encoder name</param>
        /// <returns></returns>
        public CommandStatus CreateRtspServer(string rtspServerName, string encoderName)
        {
            // RTSP server methods are gated on the RTSPServer capability, not on the Encoder one.
            CommandStatus status = capabilities.IsSupported(Capability.RTSPServer);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // The server name comes first and the encoder it streams from second, both quoted.
            string cmd = "CreateRtspServer \"" + rtspServerName + "\" \"" + encoderName + "\"";
            string result = this.SendCommand(cmd);
            status = ErrorFromResult(result);

            return status;
        }

        /// <summary>
        /// Rename a RTSP Server
        /// </summary>
        /// <param name="originalRtspServerName">Original RTSP Server name</param>
        /// <param name="newRtspServerName">New RTSP Server name</param>
        /// <returns></returns>
        public CommandStatus RenameRtspServer(string originalRtspServerName, string newRtspServerName)
        {
            CommandStatus status = capabilities.IsSupported(Capability.RTSPServer);
            if (status != Appliance.CommandStatus.OK)
                return status;

            string cmd = "RenameRtspServer \"" + originalRtspServerName + "\" \"" + newRtspServerName + "\"";
            string result = this.SendCommand(cmd);
            status = ErrorFromResult(result);

            return status;
        }

        /// <summary>
        /// Delete a RTSP Server
        /// </summary>
        /// <param name="rtspServerName">RTSP Server name</param>
        /// <returns></returns>
        public CommandStatus DeleteRtspServer(string rtspServerName)
        {
            CommandStatus status = capabilities.IsSupported(Capability.RTSPServer);
            if (status != Appliance.CommandStatus.OK)
                return status;           

            string cmd = "DeleteRtspServer \"" + rtspServerName + "\"";
            string result = this.SendCommand(cmd);
            status = ErrorFromResult(result);

            return status;
        }

        /// <summary>
        /// Get a list of RTSP Server names
        /// </summary>
        /// <param name="rtspServerNames">List of RTSP Server names</param>
        /// <returns></returns>
        public CommandStatus GetRtspServerNames(out string[] rtspServerNames)
        {
            rtspServerNames = null;

            CommandStatus status = capabilities.IsSupported(Capability.RTSPServer);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // A bare RtspServer command returns the server names, which are parsed and sorted as
            // in GetEncoderNames.
            string result = SendCommand("RtspServer");
            status = ErrorFromResult(result);
            if (status == CommandStatus.UnknownError)
            {
                // Parse the result here, sort it, put it in the return value
                rtspServerNames = result.Split(new char[] { '\r', '\n', '\"' }, StringSplitOptions.RemoveEmptyEntries);
                Array.Sort(rtspServerNames);
                status = Appliance.CommandStatus.OK;
            }
            return status;
        }

        /// <summary>
        /// Get a RTSP Server
        /// </summary>
        /// <param name="rtspServerName">RTSP Server name</param>
        /// <param name="rtspServer"></param>
        /// <returns></returns>
        public CommandStatus GetRtspServer(string rtspServerName, out RtspServer rtspServer)
        {
            rtspServer = null;

            CommandStatus status = capabilities.IsSupported(Capability.RTSPServer);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // Any failure of the name query, or an unknown name, is reported as NotFound.
            status = CommandStatus.NotFound;
            string[] rtspServerNames;

            // Check that a RTSP Server with the requested name exists.
            if (GetRtspServerNames(out rtspServerNames) == CommandStatus.OK)
            {
                CaseInsensitiveComparer insensitiveCompare = new CaseInsensitiveComparer(System.Globalization.CultureInfo.CurrentCulture);

                // The lookup ignores case under the current culture, like GetEncoder.
                if (Array.BinarySearch(rtspServerNames, rtspServerName, insensitiveCompare) >= 0)
                {
                    // Unlike GetEncoder, no settings are read; finding the name in the list is
                    // enough for OK.
                    rtspServer = new RtspServer(this, rtspServerName);                    
                    status = CommandStatus.OK;
                }
            }

            return status;
        }

        /// <summary>
        /// Get a RTSP Server Settings
        /// </summary>
        /// <param name="rtspServerName">RTSP Server name</param>
        /// <param name="settings">RTSP settings</param>
        /// <returns></returns>
        public CommandStatus GetRtspServerSettings(string rtspServerName, out RtspServerSettings settings)
        {
            settings = null;

            CommandStatus status = capabilities.IsSupported(Capability.RTSPServer);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // The RTSP reply includes the server's own keys and the keys of its encoder, which go
            // into the EncoderSettings object held by settings.
            settings = new RtspServerSettings();
            string cmd = "RtspServer \"" + rtspServerName + "\"";
            string result = this.SendCommand(cmd);
            status = ErrorFromResult(result);
            if (status == CommandStatus.UnknownError)
            {
                string[,] fields = GetFields(result);

                // The server name is taken from the argument, because the reply keys hold only the
                // encoder's name.
                settings.RtspServerName = rtspServerName;

                for (int i = 0; i < fields.Length / 2; i++)
                {
                    if ((fields[i, 1] != CommandStatus.Unsupported.ToString()) &&
                        (fields[i, 1] != CommandStatus.NotSupported.ToString()) &&
                        (fields[i, 1] != CommandStatus.InvalidParameters.ToString()))
                    {
                        switch (fields[i, 0])
                        {
                            case "URL":
                                settings.URL = fields[i, 1];
                                break;

                            case "RTSPState":
                                settings.State = RtspServerSettings.ConvertLabelStringToState(fields[i, 1]);
                                break;

                            case "BasePort":
                                // BasePort and Port are separate keys; "Port" fills RtspPort, and
                                // both are parsed with Convert.ToInt32.
                                settings.BasePort = Convert.ToInt32(fields[i, 1]);
                                break;

                            case "Port":
                                settings.RtspPort = Convert.ToInt32(fields[i, 1]);
                                break;

                            case "Suffix":
                                settings.Suffix = fields[i, 1];
                                break;

                            case "RoutingScheme":
                                settings.RoutingScheme = RtspServerSettings.ConvertLabelStringToRoutingScheme(fields[i, 1]);
                                break;

                            case "EncoderName":
                                // The EncoderName and Source keys go into the nested encoder
                                // settings, not into the server settings.
                                settings.EncoderSettings.EncoderName = fields[i, 1];
                                break;

                            case "MulticastAddress":
                                settings.MulticastAddress = fields[i, 1];
                                break;

                            case "MCTTL":
                                // The MCTTL key fills TimeToLive.
                                settings.TimeToLive = Convert.ToInt32(fields[i, 1]);
                                break;

                            case "Source":
                                settings.EncoderSettings.SourceName = fields[i, 1];
                                break;

                            case "Region":
                                string[] region = fields[i, 1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (region.Length == 1 && region[0] == "Default")
                                {
                                    settings.EncoderSettings.Region = new Appliance.EncoderSettings.EncoderRegion("Default", "Default", "Default", "Default");
                                }
                                else
                                {
                                    // The encoder keys below use the same "Default" rules and text
                                    // storage as GetEncoderSettings, so a value read here can be
                                    // sent back by SetEncoderSettings.
                                    settings.EncoderSettings.Region = new Appliance.EncoderSettings.EncoderRegion(region[0], region[1], region[2], region[3]);
                                }
                                break;

                            case "FrameSize":
                                string[] frameSize = fields[i, 1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (frameSize.Length == 1 && frameSize[0] == "Default")
                                {
                                    settings.EncoderSettings.FrameWidth = "Default";
                                    settings.EncoderSettings.FrameHeight = "Default";
                                }
                                else
                                {
                                    settings.EncoderSettings.FrameWidth = frameSize[0];
                                    settings.EncoderSettings.FrameHeight = frameSize[1];
                                }
                                break;

                            case "RateControlMode":
                                settings.EncoderSettings.RateControlMode = EncoderSettings.ConvertLabelStringToRateControlMode(fields[i, 1]);
                                break;

                            case "TargetBitRate":
                                settings.EncoderSettings.TargetBitRate = fields[i, 1];
                                break;

                            case "MaxBitRate":
                                settings.EncoderSettings.MaxBitRate = fields[i, 1];
                                break;

                            case "Quantization":
                                string[] qp = fields[i, 1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (qp.Length == 1 && qp[0] == "Default")
                                {
                                    settings.EncoderSettings.QpMin = "Default";
                                    settings.EncoderSettings.QpMax = "Default";
                                }
                                else
                                {
                                    settings.EncoderSettings.QpMin = qp[0];
                                    settings.EncoderSettings.QpMax = qp[1];
                                }
                                break;

                            case "Profile":
                                settings.EncoderSettings.H264Profile = EncoderSettings.ConvertLabelStringToH264Profile(fields[i, 1]);
                                break;

                            case "GOP":
                                string[] gop = fields[i, 1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (gop.Length == 1 && gop[0] == "Default")
                                {
                                    settings.EncoderSettings.IPeriod = "Default";
                                    settings.EncoderSettings.PPeriod = "Default";
                                }
                                else
                                {
                                    settings.EncoderSettings.IPeriod = gop[0];
                                    settings.EncoderSettings.PPeriod = gop[1];

                                }
                                break;

                            case "BitDepth":
                                settings.EncoderSettings.BitDepth = EncoderSettings.ConvertLabelStringToBitDepth(fields[i, 1]);
                                break;

                            case "Chroma":
                                settings.EncoderSettings.Chroma = EncoderSettings.ConvertLabelStringToChroma(fields[i, 1]);
                                break;

                            case "FrameRate":
                                settings.EncoderSettings.FrameRate = EncoderSettings.ConvertLabelStringToFrameRate(fields[i, 1]);
                                break;

                            case "ShowCursor":
                                settings.EncoderSettings.ShowCursor = fields[i, 1].Equals("On");
                                break;

                            case "EncoderState":
                                settings.EncoderSettings.State = EncoderSettings.ConvertLabelStringToEncodingState(fields[i, 1]);
                                break;

                        }
                    }
                }
                // OK is set only after a data reply was parsed; a real status from ErrorFromResult
                // is passed through instead.
                status = CommandStatus.OK;
            }
            return status;
        }


        /// <summary>
        /// Start a RTSP Server
        /// </summary>
        /// <param name="rtspServerName">RTSP Server name</param>
        /// <returns></returns>
        public CommandStatus StartRtspServer(string rtspServerName)
        {
            CommandStatus status = capabilities.IsSupported(Capability.RTSPServer);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // The server name is quoted after the StartRtspServer keyword.
            string cmd = "StartRtspServer " + " \"" + rtspServerName + "\"";
            string result = this.SendCommand(cmd);
            status = ErrorFromResult(result);

            return status;
        }

        /// <summary>
        /// Stop a RTSP Server
        /// </summary>
        /// <param name="rtspServerName">RTSP Server name</param>
        /// <returns></returns>
        public CommandStatus StopRtspServer(string rtspServerName)
        {
            CommandStatus status = capabilities.IsSupported(Capability.RTSPServer);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // Stop sends only the server name; its result is the mapped reply status.
            string cmd = "StopRtspServer \"" + rtspServerName + "\"";
            string result = this.SendCommand(cmd);
            status = ErrorFromResult(result);

            return status;
        }

        /// <summary>
        /// Set RTSP Server settings
        /// </summary>
        /// <param name="rtspServerName">RTSP Server name</param>
        /// <param name="settings">Settings to be set</param>
        /// <returns></returns>
        public CommandStatus SetRtspServerSettings(string rtspServerName, ref RtspServerSettings settings)
        {
            CommandStatus status = capabilities.IsSupported(Capability.RTSPServer);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // Unsupported is returned only if no command is sent.
            status = CommandStatus.Unsupported;

            StringBuilder cmd = new StringBuilder();
            StringBuilder opts = new StringBuilder();

            cmd.Append("SetRtspServer \"" + rtspServerName + "\" ");

            // /E: is sent only when both the nested EncoderSettings and its name are present;
            // otherwise the server's encoder is not named in the command.
            if (settings.EncoderSettings != null && settings.EncoderSettings.EncoderName != null)
            {
                opts.Append(" /E:\"" + settings.EncoderSettings.EncoderName + "\"");
            }

            // Ports are always sent as plain integers, without quotes.
            opts.Append(" /BP:" + settings.BasePort.ToString());
            opts.Append(" /Port:" + settings.RtspPort.ToString());
            // A null suffix leaves out /Suffix, while an empty string is still sent as /Suffix:"".
            if (settings.Suffix != null)
            {
                opts.Append(" /Suffix:\"" + settings.Suffix + "\"");
            }

            // The routing label is always sent, and it decides whether the multicast options
            // follow.
            opts.Append(" /Routing:\"" + RtspServerSettings.ConvertRoutingSchemeToLabelString(settings.RoutingScheme) + "\"");
            // Multicast address and TTL are sent only for the Rtsp_Multicast scheme; for other
            // schemes those properties are ignored.
            if (settings.RoutingScheme == RtspServerSettings.RtspRoutingScheme.Rtsp_Multicast)
            {
                if (settings.MulticastAddress != null)
                {
                    opts.Append(" /MC:\"" + settings.MulticastAddress + "\"");
                }
                // TTL is sent even when the address is null, so a multicast command always has
                // /MCTTL.
                opts.Append(" /MCTTL:" + settings.TimeToLive.ToString());
            }

            if (opts.ToString().Length > 0)
            {
                cmd.Append(opts.ToString());
                // The whole option string goes out in one SetRtspServer command, and its reply
                // sets the status.
                string result = this.SendCommand(cmd.ToString());
                status = ErrorFromResult(result);
            }

            return status;
        }

        /// <summary>
        /// Create a new File Recording
        /// </summary>
        /// <param name="recordingName">Recording name</param>
        /// <param name="encoderName">Encoder name with which to assocaite the recording</param>
        /// <param name="filePath">Path to file</param>
        /// <param name="fileName">File name</param>
        /// <returns></returns>
        public CommandStatus CreateRecording(string recordingName, string encoderName, string filePath, string fileName,
            string username = null, string password = null)
        {
            // Recording is gated on its own capability, separate from the Encoder capability of
            // the encoder it uses.
            CommandStatus status = capabilities.IsSupported(Capability.Recording);
            if (status != Appliance.CommandStatus.OK)
                return status;

            // The four positional arguments are always sent quoted and in this order: recording
            // name, encoder name, folder path, file name.
            string cmd = "CreateRecording \"" + recordingName + "\" \"" + encoderName + "\" \"" + filePath + "\" \"" + fileName + "\"";
            // Credentials are optional and each is added only when it is not null, so an empty
            // string is still sent as an empty quoted value.
            if (username != null)
                cmd += " /Username:\"" + username + "\"";
            if (password != null)
                cmd += " /Password:\"" + password + "\"";

            string result = this.SendCommand(cmd);
            // The result is the mapped status of the single CreateRecording reply.
            status = ErrorFromResult(result);

            return status;
        }   
    }
}
