/*
 * Helper half of the Appliance class, covering command exchange with the connected appliance,
 * parsing of its text replies and capability lookup by API level. SendCommand is the one path to
 * the device: it writes a command line under a lock, reads until a '>' prompt arrives and returns
 * the trimmed reply text, or the name of UnableToConnect on any failure. GetFields and
 * SplitParameters turn reply and parameter text into name/value pairs and argument lists, and
 * ErrorFromResult maps reply text to a CommandStatus. ConnectionInitialize must run before any
 * command, because it creates the shared connectionClient that CheckConnection and SendCommand
 * depend on. The legacy methods build layout and monitor data from several smaller queries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// Gets the list of capabilities supported by the appliance's API level.
        /// </summary>
        /// <param name="capabilities">The names of the supported capabilities</param>
        public CommandStatus GetAPILevelCapabilities(out List<string> capabilities)
        {
            // The out list is assigned before any early return, so callers get an empty list,
            // never null, when the level is unsupported.
            capabilities = new List<string>();

            // The reply text of this call is discarded; GetAPILevel below supplies the level.
            SendCommand("Status");

            int apiLevel;
            GetAPILevel(out apiLevel);

            // Levels of 10 and above are refused outright, with the list left empty; levels 8 and
            // 9 both get the level 8 set.
            if (apiLevel >= 10)
            {
                return CommandStatus.Unsupported;
            }

            // The blocks below are cumulative: each level adds its own capabilities on top of
            // every lower level. For example, level 3 yields the level 1, 2 and 3 lists in that
            // order. A level of 0 or below matches no block and returns OK with an empty list.
            List<Capability> supported = new List<Capability>();

            if (apiLevel >= 1)
            {
                supported.AddRange(new Capability[]
                {
                    Capability.NetInfo,
                    Capability.NetSetup_AutoIP,
                    Capability.NetSetup_AutoDns,
                    Capability.NetSetup_IPAddress,
                    Capability.NetSetup_SubNetMask,
                    Capability.NetSetup_Gateway,
                    Capability.NetSetup_DNS,
                    Capability.NetSetup_Host,
                    Capability.NetSetup_Domain,
                    Capability.Output,
                    Capability.OutputLayouts,
                    Capability.Modes,
                    Capability.Source,
                    Capability.Source_TextOverlay,
                    Capability.Source_TextOverlay_Alignment,
                    Capability.Source_TextOverlay_TextColor,
                    Capability.Source_TextOverlay_BackgroundMode,
                    Capability.Source_TextOverlay_BackgroundColor,
                    Capability.Source_TextOverlay_FaceName,
                    Capability.Source_TextOverlay_FontSize,
                    Capability.Source_TextOverlay_ProportionalMode,
                    Capability.Source_ImageOverlay,
                    Capability.Source_ImageOverlay_x,
                    Capability.Source_ImageOverlay_y,
                    Capability.Window_TextOverlay,
                    Capability.Window_TextOverlay_Alignment,
                    Capability.Window_TextOverlay_TextColor,
                    Capability.Window_TextOverlay_BackgroundMode,
                    Capability.Window_TextOverlay_BackgroundColor,
                    Capability.Window_TextOverlay_FaceName,
                    Capability.Window_TextOverlay_FontSize,
                    Capability.Window_TextOverlay_ProportionalMode,
                    Capability.Window_ImageOverlay,
                    Capability.Window_ImageOverlay_x,
                    Capability.Window_ImageOverlay_y,
                    Capability.LayoutColor,
                    Capability.LayoutImage,
                    Capability.ImageType_BMP,
                    Capability.ImageType_PNG,
                    Capability.Window_Position,
                    Capability.Window_Source,
                    Capability.WindowBorders,
                    Capability.WindowBorders_Type_None,
                    Capability.WindowBorders_Type_Solid,
                    Capability.WindowBorders_Type_Bumped,
                    Capability.WindowBordersOverride,
                    Capability.CustomFields,
                    Capability.Shutdown,
                    Capability.Reboot,
                    Capability.Password,
                    Capability.FaceNames,
                    Capability.Images,
                    Capability.Start_NoBackground
                });
            }

            // Level 2 adds input capture settings, monitor positions and window stacking order.
            if (apiLevel >= 2)
            {
                supported.AddRange(new Capability[]
                {
                    Capability.Source_Input,
                    Capability.Source_Input_ColorDecimation,
                    Capability.Source_Input_Filtering,
                    Capability.Source_Input_Cropping,
                    Capability.Source_Input_Brightness,
                    Capability.Source_Input_Contrast,
                    Capability.Source_Input_Hue,
                    Capability.Source_Input_Saturation,
                    Capability.Source_Input_Rotation,
                    Capability.Source_Input_Format,
                    Capability.MonitorPosition,
                    Capability.Window_Zindex
                });
            }

            // Level 3 adds scroll speed and blinking for text overlays on sources and windows.
            if (apiLevel >= 3)
            {
                supported.AddRange(new Capability[]
                {
                    Capability.Source_TextOverlay_ScrollSpeed,
                    Capability.Source_TextOverlay_Blink,
                    Capability.Window_TextOverlay_ScrollSpeed,
                    Capability.Window_TextOverlay_Blink
                });
            }

            // Level 4 adds input auto detection, client data slots and window background color.
            if (apiLevel >= 4)
            {
                supported.AddRange(new Capability[]
                {
                    Capability.Source_Input_AutoDetection,
                    Capability.Source_Input_Interlaced,
                    Capability.SourceClientData,
                    Capability.WindowClientData,
                    Capability.LayoutClientData,
                    Capability.ControllerClientData,
                    Capability.Window_BackgroundColor,
                    Capability.Start_WindowsAlwaysOnTop
                });
            }

            // Level 5 adds media, application and image sources, blending and filtering modes,
            // input devices and scheduling.
            if (apiLevel >= 5)
            {
                supported.AddRange(new Capability[]
                {
                    Capability.Source_VLC_Path,
                    Capability.Source_VLC_Cropping,
                    Capability.Source_VLC_Brightness,
                    Capability.Source_VLC_Contrast,
                    Capability.Source_VLC_Hue,
                    Capability.Source_VLC_Saturation,
                    Capability.Source_VLC_AudioVolume,
                    Capability.Source_VLC_State,
                    Capability.Source_VLC_VideoFormat,
                    Capability.Source_Application_Command,
                    Capability.Source_Image_Path,
                    Capability.Source_Image_Cropping,
                    Capability.Source_VLC,
                    Capability.Source_Application,
                    Capability.Source_Image,
                    Capability.Source_TextOverlay_BlendingType,
                    Capability.Source_TextOverlay_BlendingType_Default,
                    Capability.Source_TextOverlay_BlendingType_Solid,
                    Capability.Source_TextOverlay_BlendingType_Alpha,
                    Capability.Source_TextOverlay_BlendingType_DstColorKey,
                    Capability.Source_TextOverlay_DstColorKey,
                    Capability.Source_ImageOverlay_BlendingType,
                    Capability.Source_ImageOverlay_BlendingType_Solid,
                    Capability.Source_ImageOverlay_BlendingType_Alpha,
                    Capability.Source_ImageOverlay_BlendingType_SrcColorKey,
                    Capability.Source_ImageOverlay_BlendingType_SrcColorKeyAlpha,
                    Capability.Source_ImageOverlay_BlendingType_SrcColorKeyRangeAlpha,
                    Capability.Source_ImageOverlay_BlendingType_DstColorKey,
                    Capability.Source_ImageOverlay_InverseSCKFlag,
                    Capability.Source_ImageOverlay_DstColorKey,
                    Capability.Window_TextOverlay_BlendingType,
                    Capability.Window_TextOverlay_BlendingType_Default,
                    Capability.Window_TextOverlay_BlendingType_Solid,
                    Capability.Window_TextOverlay_BlendingType_Alpha,
                    Capability.Window_TextOverlay_BlendingType_DstColorKey,
                    Capability.Window_TextOverlay_InverseSourceColorKeyFlag,
                    Capability.Window_ImageOverlay_BlendingType,
                    Capability.Window_ImageOverlay_BlendingType_Solid,
                    Capability.Window_ImageOverlay_BlendingType_Alpha,
                    Capability.Window_ImageOverlay_BlendingType_SrcColorKey,
                    Capability.Window_ImageOverlay_BlendingType_SrcColorKeyRange,
                    Capability.Window_ImageOverlay_BlendingType_SrcColorKeyAlpha,
                    Capability.Window_ImageOverlay_BlendingType_SrcColorKeyRangeAlpha,
                    Capability.Window_ImageOverlay_BlendingType_DstColorKey,
                    Capability.Window_ImageOverlay_InverseSCKFlag,
                    Capability.Window_ImageOverlay_DstColorKey,
                    Capability.LayoutImage_BlendingType,
                    Capability.LayoutImage_BlendingType_Solid,
                    Capability.LayoutImage_BlendingType_Alpha,
                    Capability.LayoutImage_BlendingType_SrcColorKey,
                    Capability.LayoutImage_BlendingType_SrcColorKeyRange,
                    Capability.LayoutImage_BlendingType_SrcColorKeyAlpha,
                    Capability.LayoutImage_BlendingType_SrcColorKeyRangeAlpha,
                    Capability.LayoutImage_InverseSourceColorKeyFlag,
                    Capability.Window_BlendingType,
                    Capability.Window_BlendingType_Alpha,
                    Capability.Window_BlendingType_SrcColorKey,
                    Capability.Window_BlendingType_SrcColorKeyRange,
                    Capability.Window_BlendingType_SrcColorKeyAlpha,
                    Capability.Window_BlendingType_SrcColorKeyRangeAlpha,
                    Capability.Window_BlendingType_DstColorKey,
                    Capability.Window_InverseSourceColorKeyFlag,
                    Capability.Window_Filtering,
                    Capability.Window_Filtering_Nearest,
                    Capability.Window_Filtering_Bilinear,
                    Capability.Window_Filtering_Constant,
                    Capability.Window_Filtering_Gaussian,
                    Capability.Window_Filtering_Pyramidal,
                    Capability.Window_Filtering_Anisotropic,
                    Capability.Keyboard,
                    Capability.Mouse,
                    Capability.Focus,
                    Capability.GetInstalledApps,
                    Capability.Dir,
                    Capability.Scheduler_Window,
                    Capability.Scheduler_Layout,
                    Capability.Scheduler_Control,
                    Capability.Start_NoWindowsFrame
                });
            }

            // Level 6 adds HTML sources, transitions, window geometry and proxy settings.
            if (apiLevel >= 6)
            {
                supported.AddRange(new Capability[]
                {
                    Capability.Source_Input_InactiveAction,
                    Capability.Source_Input_PhaseAdjustment,
                    Capability.Source_Input_DetectionFilters,
                    Capability.Source_Input_CaptureOffsets,
                    Capability.Source_HTML_Path,
                    Capability.Source_HTML_Cropping,
                    Capability.Source_HTML_RenderSize,
                    Capability.Source_HTML_RenderMode,
                    Capability.Source_HTML,
                    Capability.Source_ImageOverlay_BlendingType_SrcColorKeyRange,
                    Capability.Transition_Position,
                    Capability.Transition_Source,
                    Capability.Transition_Crop,
                    Capability.Transition_GeometryPosition,
                    Capability.Transition_GeometryCenter,
                    Capability.Transition_GeometryAngle,
                    Capability.Transition_Zindex,
                    Capability.Transition_Alpha,
                    Capability.Transition_Brightness,
                    Capability.Transition_Contrast,
                    Capability.Transition_Hue,
                    Capability.Transition_Saturation,
                    Capability.Transition_AutoDelete,
                    Capability.Transition_StartAfter,
                    Capability.Transition_SuspendAutostart,
                    Capability.Transition_ResumeAutostart,
                    Capability.Window_GeometryPosition,
                    Capability.Window_GeometryCenter,
                    Capability.Window_GeometryAngle,
                    Capability.Proxy_Auto,
                    Capability.Proxy_ConfigFile,
                    Capability.Proxy_ProxyServer,
                    Capability.Proxy_Clear,
                    Capability.Start_StaticCapture
                });
            }

            // Level 7 adds source preview and window color adjustments.
            if (apiLevel >= 7)
            {
                supported.AddRange(new Capability[]
                {
                    Capability.Source_Input_ForceNoCopyProtect,
                    Capability.SourcePreview,
                    Capability.Window_Brightness,
                    Capability.Window_Contrast,
                    Capability.Window_Hue,
                    Capability.Window_Saturation
                });
            }

            // Level 8 adds window captions and the show-ID start option.
            if (apiLevel >= 8)
            {
                supported.AddRange(new Capability[]
                {
                    Capability.Window_Caption,
                    Capability.Start_ShowID
                });
            }

            // Callers receive enum member names rather than enum values, in the order the levels
            // added them.
            foreach (Capability capability in supported)
            {
                capabilities.Add(capability.ToString());
            }

            return CommandStatus.OK;
        }

        /// <summary>
        /// Splits a comma separated parameter string, honoring quoted values.
        /// </summary>
        private static string[] SplitParameters(string input)
        {
            // Returns an empty array for null or empty input, never null.
            List<string> parameters = new List<string>();
            StringBuilder current = new StringBuilder();
            // True while between an opening quote and its closing quote, where commas count as
            // text.
            bool inQuotes = false;

            if (string.IsNullOrEmpty(input))
            {
                return parameters.ToArray();
            }

            for (int index = 0; index < input.Length; index++)
            {
                char character = input[index];

                // Example: input a,"b,c",,d gives "a", "b,c" and "d". The quoted comma is kept and
                // the empty field between the two commas is dropped.
                if (character == '"')
                {
                    if (!inQuotes)
                    {
                        inQuotes = true;
                    }
                    else if (index + 1 < input.Length && input[index + 1] == '"')
                    {
                        // A doubled quote inside a quoted value is kept doubled rather than
                        // collapsed, so "say ""hi""" yields say ""hi"" as written.
                        current.Append("\"\"");
                        index++;
                    }
                    else
                    {
                        // A closing quote ends the value at once, even when it is empty, so ""
                        // yields one empty string while an empty unquoted field yields nothing.
                        inQuotes = false;
                        parameters.Add(current.ToString());
                        current.Remove(0, current.Length);
                    }
                }
                else if (character == ',')
                {
                    if (inQuotes)
                    {
                        current.Append(character);
                    }
                    else if (current.Length > 0)
                    {
                        parameters.Add(current.ToString());
                        current.Remove(0, current.Length);
                    }
                }
                else
                {
                    current.Append(character);
                }
            }

            // Adds the trailing unquoted value. A value inside an unclosed quote is added here
            // too, without a closing quote.
            if (current.Length > 0)
            {
                parameters.Add(current.ToString());
            }

            return parameters.ToArray();
        }

        /// <summary>
        /// Converts a command result into a command status.
        /// </summary>
        private static CommandStatus ErrorFromResult(string result)
        {
            // Any reply text that does not parse as a CommandStatus name falls back to
            // UnknownError.
            return EnumTryParse<CommandStatus>(result, CommandStatus.UnknownError);
        }

        /// <summary>
        /// Splits a response text into name/value pairs, one per line.
        /// </summary>
        private static string[,] GetFields(string text)
        {
            // Only CRLF separates lines, so a lone LF stays inside a line. Blank lines are
            // dropped, so the array has one row per non-empty line.
            string[] lines = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            string[,] fields = new string[lines.Length, 2];

            for (int i = 0; i < lines.Length; i++)
            {
                // Splits at the first colon only, so "IP: 10:20" gives the name IP and the value
                // 10:20. A line with no colon becomes a name with an empty value.
                int separator = lines[i].IndexOf(':');
                if (separator >= 0)
                {
                    fields[i, 0] = lines[i].Substring(0, separator).Trim();
                    fields[i, 1] = lines[i].Substring(separator + 1).Trim();
                }
                else
                {
                    fields[i, 0] = lines[i].Trim();
                    fields[i, 1] = string.Empty;
                }
            }

            return fields;
        }

        /// <summary>
        /// Throws a ConnectionLostException if the appliance is not connected.
        /// </summary>
        private void CheckConnection()
        {
            // A null client means ConnectionInitialize has not created one yet.
            if (connectionClient == null || !connectionClient.IsConnected)
            {
                throw new ConnectionLostException();
            }
        }

        /// <summary>
        /// Sends a command to the appliance and returns its response.
        /// Answers UnableToConnect if the appliance is not connected, or sending or receiving fails.
        /// </summary>
        private string SendCommand(string command)
        {
            // Begin and End always fire in pairs, because End is raised in the finally block even
            // when the exchange fails.
            EventSendingCommandBegin(this, new EventArgs());

            string result;
            try
            {
                // The lock keeps a second thread's command from interleaving with this send and
                // receive on the shared client, which would mix up their replies.
                lock (lockObject)
                {
                    // Inside the try, so a missing connection raises ConnectionLostException here
                    // and then returns the name of UnableToConnect rather than throwing to the
                    // caller.
                    CheckConnection();

                    string message = command + "\r\n";
                    connectionClient.Send(message);

                    StringBuilder response = new StringBuilder();
                    // Reads chunks until the '>' prompt shows up anywhere in the gathered text, or
                    // until the link drops.
                    do
                    {
                        response.Append(connectionClient.Receive());
                    }
                    while (!response.ToString().Contains(">") && connectionClient.IsConnected);

                    // Strips the command when the device echoes it back at the start of the reply.
                    if (response.ToString().StartsWith(message))
                    {
                        response.Remove(0, message.Length);
                    }

                    // Drops the last character, which is the prompt when the loop ended on it. On
                    // an empty response this Remove throws, and the catch turns that into
                    // UnableToConnect.
                    response.Remove(response.Length - 1, 1);

                    // Example: sending Status with reply "Status\r\nOK\r\n>" loses the echo, then
                    // the '>', and trims to "OK".
                    result = response.ToString().Trim();
                }
            }
            catch
            {
                // Every exception, including a lost connection, is reported as the text of
                // UnableToConnect, which callers can pass through ErrorFromResult.
                result = CommandStatus.UnableToConnect.ToString();
            }
            finally
            {
                EventSendingCommandEnd(this, new EventArgs());
            }

            return result;
        }

        /// <summary>
        /// Gets a layout and its windows, one window at a time.
        /// </summary>
        private CommandStatus GetLayoutAndWindowsLegacy(string layoutName, out Layout layout, out List<StreamingWindow> windowsList)
        {
            // Assigned first so callers get an empty list, not null, when the layout lookup fails.
            windowsList = new List<StreamingWindow>();

            CommandStatus status = GetLayout(layoutName, out layout);
            if (status != CommandStatus.OK)
            {
                return status;
            }

            int windowCount;
            status = layout.GetNumberOfWindows(out windowCount);
            // A layout with no windows counts as success with an empty window list.
            if (status == CommandStatus.NoWindow)
            {
                return CommandStatus.OK;
            }
            if (status != CommandStatus.OK)
            {
                return status;
            }

            // Preallocates capacity for the reported number of windows.
            windowsList = new List<StreamingWindow>(windowCount);
            for (int i = 0; i < windowCount; i++)
            {
                StreamingWindow window;
                // If one window lookup fails, its status is returned and the list keeps the
                // windows already fetched.
                status = layout.GetWindow(i, out window);
                if (status != CommandStatus.OK)
                {
                    return status;
                }
                windowsList.Add(window);
            }

            return CommandStatus.OK;
        }

        /// <summary>
        /// Computes the monitor positions from the display mode and output layout.
        /// </summary>
        private CommandStatus GetMonitorPositionsLegacy(out List<Rectangle> monitorPositions)
        {
            monitorPositions = new List<Rectangle>();

            Size monitorSize;
            Size outputLayout;
            int refreshRate;

            CommandStatus status = GetMode(out monitorSize, out refreshRate);
            if (status != CommandStatus.OK)
            {
                return status;
            }

            status = GetOutputLayout(out outputLayout);
            if (status != CommandStatus.OK)
            {
                return status;
            }

            // Lays the monitors out row by row in a grid of equal size. Example: a 1920x1080 mode
            // with a 3x2 output layout gives six rectangles, at x 0, 1920 and 3840 with y 0, then
            // the same x values with y 1080.
            int x = 0;
            int y = 0;
            for (int row = 0; row < outputLayout.Height; row++)
            {
                for (int column = 0; column < outputLayout.Width; column++)
                {
                    monitorPositions.Add(new Rectangle(new Point(x, y), monitorSize));
                    x += monitorSize.Width;
                }
                // x goes back to the left edge for each row, and y moves down by one monitor
                // height.
                x = 0;
                y += monitorSize.Height;
            }

            return CommandStatus.OK;
        }

        /// <summary>
        /// Re-raises the client's receive notification with the Appliance as sender, so subscribers
        /// never handle the connection client directly. Nothing is raised when no one is
        /// subscribed.
        /// </summary>
        private void ReceiveEvent_ReFire(object sender, DataTransmissionEventArgs e)
        {
            if (EventReceive != null)
            {
                EventReceive(this, e);
            }
        }

        /// <summary>
        /// Same forwarding as the receive handler, for outgoing data.
        /// </summary>
        private void SendEvent_ReFire(object sender, DataTransmissionEventArgs e)
        {
            if (EventSend != null)
            {
                EventSend(this, e);
            }
        }

        /// <summary>
        /// Creates the connection client for the given connection type.
        /// </summary>
        private void ConnectionInitialize(ConnectionType type)
        {
            // Each branch wires both forwarding handlers to the new client. A type not listed here
            // leaves connectionClient unchanged.
            switch (type)
            {
                case ConnectionType.Telnet:
                    connectionClient = new TelnetClient();
                    connectionClient.ReceiveEvent += ReceiveEvent_ReFire;
                    connectionClient.SendEvent += SendEvent_ReFire;
                    break;

                case ConnectionType.RS232:
                    connectionClient = new RS232Client();
                    connectionClient.ReceiveEvent += ReceiveEvent_ReFire;
                    connectionClient.SendEvent += SendEvent_ReFire;
                    break;

                case ConnectionType.HTTPs:
                    connectionClient = new HTTPsClient();
                    connectionClient.ReceiveEvent += ReceiveEvent_ReFire;
                    connectionClient.SendEvent += SendEvent_ReFire;
                    break;
            }
        }

        /// <summary>
        /// Checks whether a name is a valid file name.
        /// </summary>
        private static bool IsValidName(string name)
        {
            // Matches names made only of characters outside the control range and the listed
            // reserved characters. Names that equal a reserved device name, with or without an
            // extension, are refused, and so are names that begin with a dot.
            string pattern = "^(?!^(PRN|AUX|CLOCK\\$|NUL|CON|COM\\d|LPT\\d|\\..*)(\\..+)?$)[^\\x00-\\x1f\\\\?*:\\\";|/<>]+$";
            // CultureInvariant keeps the match the same whatever the current culture.
            return Regex.IsMatch(name, pattern, RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Represents an exception that is thrown when the connection to an SELRAFEN appliance was lost.
        /// </summary>
        public class ConnectionLostException : Exception
        {
            /// <summary>
            /// Takes no message; the exception type alone signals the lost connection, and
            /// SendCommand turns it into UnableToConnect.
            /// </summary>
            public ConnectionLostException()
            {
            }
        }
    }
}
