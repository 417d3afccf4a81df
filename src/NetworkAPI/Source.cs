/*
 * Part of the Appliance class that models one named source on the appliance; it only stores the
 * source's name and the parent appliance. Each call either builds a one-line text command, with
 * the name in double quotes, or delegates to the parent. Sent commands go through the parent's
 * SendCommand, and the reply is turned into a CommandStatus by ErrorFromResult. GetSize,
 * GetImageOverlay and GetSourceTextOverlays each send the same "Source" query and pull different
 * fields out of its reply. The setters add optional switches only when the parent's capabilities
 * report them as supported. There is no order of calls to keep: apart from the name, no state is
 * held between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace NetworkAPI
{
    /// <summary>
    /// Class that emulates an SELRAFEN appliance, wraps all functionality by subclassing the encoder, layout, source and rtspserver classes
    /// </summary>
    public partial class Appliance
    {
        /// <summary>
        /// A class that wraps all functionality of a source.
        /// </summary>
        public class Source
        {
            /// <summary>
            /// Parent appliance. Most methods send their command through its SendCommand and
            /// consult its capabilities, so it must be set before any instance method runs.
            /// </summary>
            private Appliance appliance;

            /// <summary>
            /// Initializes a new instance of the <see cref="Source"/> class.
            /// </summary>
            /// <param name="appliance">Parent <see cref="appliance"/>.</param>
            /// <param name="name">The name of the source.</param>
            public Source(Appliance appliance, string name)
            {
                // The name is placed between double quotes in the commands this class builds, and
                // GetSettings passes it to the parent as the key.
                this.Name = name;
                this.appliance = appliance;
            }

            /// <summary>
            /// Name of the source
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Returns true if the bit corresponding to the enum value is set.
            /// </summary>
            /// <param name="flag">Enumeration value to be checked for setting.</param>
            /// <param name="enumValue">Enumeration value to check against.</param>
            /// <returns>Returns true if the bit corresponding to the enum value is set​;​ otherwise, false.</returns>
            public static bool HasFlag(SourceSettings.DetectionFilterType flag, SourceSettings.DetectionFilterType enumValue)
            {
                // Both values are cast to int and tested for any shared bit. For example, flag =
                // COMPOSITE|VGA and enumValue = VGA share the VGA bit, so the result is true. An
                // enumValue of zero can never share a bit, so it always gives false.
                int flags = (int)flag;
                int value = (int)enumValue;
                return ((flags & value) != 0);
            }

            /// <summary>
            /// Gets the width and height of a source
            /// </summary>
            /// <param name="size">The width and height</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetSize(out Size size)
            {
                // This empty Size, 0 by 0, is what callers get back on every path that does not
                // reach the end.
                size = new Size();

                string result = appliance.SendCommand("Source \"" + Name + "\"");
                CommandStatus status = Appliance.ErrorFromResult(result);

                // Only an UnknownError result goes on to parsing, because the reply is then read
                // as a field listing. Every other status is handed back at once.
                if (CommandStatus.UnknownError != status)
                {
                    return status;
                }

                // GetFields gives a two-column array of name/value pairs, one row per field.
                string[,] fields = Appliance.GetFields(result);

                bool validSourceResult = false;

                int width = 0;
                int height = 0;
                try
                {
                    // Length counts both columns, so Length / 2 is the number of rows. For
                    // example, 4 pairs give Length 8 and 4 iterations.
                    for (int i = 0; i < fields.Length / 2; i++)
                    {
                        switch (fields[i, 0])
                        {
                            // Any of these field names marks the reply as describing a source. Its
                            // value is not read.
                            case "Input":
                            case "EdgeDevice":
                            case "VLC":
                            case "Image":
                                validSourceResult = true;
                                continue;
                            case "Width":
                                // A value that is not numeric makes Convert.ToInt32 throw, and the
                                // catch below turns that into InternalError.
                                width = Convert.ToInt32(fields[i, 1]);
                                continue;
                            case "Height":
                                height = Convert.ToInt32(fields[i, 1]);
                                continue;
                            default:
                                continue;
                        }
                    }
                }
                catch
                {
                    return CommandStatus.InternalError;
                }

                // If no source-type field was seen, the reply is rejected even when Width and
                // Height were found.
                if (!validSourceResult)
                {
                    return CommandStatus.UnknownError;
                }

                // A Width or Height field missing from the reply leaves that dimension at 0.
                size = new Size(width, height);
                return CommandStatus.OK;
            }

            /// <summary>
            /// Gets the image overlay of a source
            /// </summary>
            /// <param name="image">The path of the image on the device</param>
            /// <param name="location">The x and y coordinates of the image</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetImageOverlay(out string image, out Point location)
            {
                // Convenience overload: it calls the full version and throws away the blending
                // type, the color keys and alpha.
                BlendingType blendingType;
                string sourceColorKey, destinationColorKey;
                int alpha;
                return GetImageOverlay(out image, out location, out blendingType, out sourceColorKey, out destinationColorKey, out alpha);
            }

            /// <summary>
            /// Gets the image overlay of a source
            /// </summary>
            /// <param name="image">The path of the image on the device</param>
            /// <param name="location">The x and y coordinates of the image</param>
            /// <param name="blendingType"></param>
            /// <param name="sourceColorKey"></param>
            /// <param name="destinationColorKey"></param>
            /// <param name="alpha"></param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetImageOverlay(out string image, out Point location, out BlendingType blendingType, out string sourceColorKey, out string destinationColorKey, out int alpha)
            {
                // These defaults are what the caller gets on an error, and for any part the reply
                // does not supply.
                image = string.Empty;
                location = new Point(0, 0);
                blendingType = BlendingType.Default;
                sourceColorKey = "0x00000000";
                destinationColorKey = "0x00000000";
                alpha = 255;

                // Same query and gate as GetSize: only an UnknownError result is parsed.
                // ErrorFromResult is called a second time on the same reply to produce the
                // returned status.
                string responce = this.appliance.SendCommand("Source \"" + Name + "\"");
                if (Appliance.ErrorFromResult(responce) != CommandStatus.UnknownError)
                {
                    return Appliance.ErrorFromResult(responce);
                }

                // The OverlayImage value is split on commas into x, y, quoted path, then
                // optionally blending type, alpha, source color key and destination color key. For
                // example, 10,20,"logo.png",Alpha,128,K gives location (10,20), image logo.png,
                // Alpha, alpha 128 and source key K. The destination key keeps its default because
                // there are only 6 parts.
                string overlayImage = Appliance.GetField(responce, "OverlayImage");
                string[] overlayImageProperties = overlayImage.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // With fewer than three parts, location and image keep their defaults and the
                // method still returns OK.
                if (overlayImageProperties.Length >= 3)
                {
                    location = new System.Drawing.Point(int.Parse(overlayImageProperties[0]), int.Parse(overlayImageProperties[1]));
                    // The quotes around the path are stripped.
                    image = overlayImageProperties[2].Replace("\"", string.Empty);
                }
                // The blending part is read only when at least six parts are present, so a reply
                // with four or five parts gives only position and path.
                if (overlayImageProperties.Length >= 6)
                {
                    blendingType = EnumTryParse<BlendingType>(overlayImageProperties[3], BlendingType.Default);

                    alpha = Convert.ToInt32(overlayImageProperties[4]);
                    sourceColorKey = overlayImageProperties[5];
                    // The destination color key is the seventh part and is optional.
                    if(overlayImageProperties.Length >= 7)
                    {
                        destinationColorKey = overlayImageProperties[6];
                    }
                }

                // OK is also returned when the reply has no overlay data and every output is still
                // at its default.
                return CommandStatus.OK;
            }

            /// <summary>
            /// Set the image overlay of a source.
            /// </summary>
            /// <param name="image">The path of the image on the device</param>
            /// <param name="location">The x and y coordinates of the image</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus SetSourceImageOverlay(string image, Point location)
            {
                // These arguments are the same values GetImageOverlay reports when the reply has
                // no blending part.
                return SetSourceImageOverlay(image, location, BlendingType.Default, "0x00000000", "0x00000000", 255);
            }

            /// <summary>
            /// Set the image overlay of a source.
            /// </summary>
            /// <param name="image">The path of the image on the device</param>
            /// <param name="location">The x and y coordinates of the image</param>
            /// <param name="blendingType"></param>
            /// <param name="sourceColorKey"></param>
            /// <param name="destinationColorKey"></param>
            /// <param name="alpha"></param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus SetSourceImageOverlay(string image, Point location, BlendingType blendingType, string sourceColorKey, string destinationColorKey, int alpha)
            {
                var commandBuilder = new StringBuilder("SetSourceImageOverlay \"" + Name + "\" ");

                // An empty image is sent as position 0,0 with an empty quoted path, whatever
                // location holds.
                if (string.Empty == image)
                {
                    commandBuilder.Append("0,0 \"\"");
                }
                else
                {
                    // For example, location (10,20) and image logo.png append 10,20 "logo.png".
                    commandBuilder.Append(location.X + "," + location.Y + " \"" + image + "\"");
                }

                NetworkAPICapabilities capabilities = this.appliance.capabilities;

                // DstColorKey needs two capabilities, and every other blending type needs the
                // general blending capability. If the check fails, no blending switch is added,
                // but the position and path are still sent.
                if (blendingType != BlendingType.DstColorKey)
                {
                    if (CommandStatus.OK == capabilities.IsSupported(Capability.Source_ImageOverlay_BlendingType))
                    {
                        commandBuilder.Append(" /BT:" + blendingType.ToString());

                        // Undefined, Default and Solid send only /BT. Alpha adds /BA, SrcColorKey
                        // adds /SCK, and SrcColorKeyAlpha adds both. For example, Alpha with alpha
                        // 128 appends " /BT:Alpha /BA:128".
                        switch (blendingType)
                        {
                            case BlendingType.Undefined:
                            case BlendingType.Default:
                            case BlendingType.Solid:
                                break;
                            case BlendingType.Alpha:
                                commandBuilder.Append(" /BA:" + alpha.ToString());
                                break;
                            case BlendingType.SrcColorKey:
                                commandBuilder.Append(" /SCK:" + sourceColorKey);
                                break;
                            case BlendingType.SrcColorKeyAlpha:
                                commandBuilder.Append(" /BA:" + alpha.ToString() + " /SCK:" + sourceColorKey);
                                break;
                        }
                    }
                }
                else
                {
                    // /BT and /DCK are added only when both of these capabilities report OK.
                    // Otherwise the command carries no blending switches.
                    if (CommandStatus.OK == capabilities.IsSupported(Capability.Source_ImageOverlay_BlendingType_DstColorKey))
                    {
                        if (CommandStatus.OK == capabilities.IsSupported(Capability.Source_ImageOverlay_DstColorKey))
                        {
                            commandBuilder.Append(" /BT:" + blendingType.ToString());
                            commandBuilder.Append(" /DCK:" + destinationColorKey);
                        }
                    }
                }

                // The appliance's reply is mapped straight to the returned status.
                return Appliance.ErrorFromResult(this.appliance.SendCommand(commandBuilder.ToString()));
            }

            /// <summary>
            /// Gets a list of all text overlay
            /// </summary>
            /// <param name="textOverlays">The text overlay list</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetSourceTextOverlays(out List<TextOverlay> textOverlays)
            {
                // The list stays empty when the query fails.
                textOverlays = new List<TextOverlay>();

                string result = appliance.SendCommand("Source \"" + Name + "\"");
                // Same "Source" query and UnknownError gate as the other readers.
                if (Appliance.ErrorFromResult(result) != CommandStatus.UnknownError)
                {
                    return Appliance.ErrorFromResult(result);
                }
                string[,] fields = Appliance.GetFields(result);

                for (int i = 0; i < fields.Length / 2; i++)
                {
                    // Field names are compared case-insensitively. Each matching field becomes one
                    // overlay, in the order the reply lists them.
                    if (fields[i, 0].ToLower().Equals("overlaytext"))
                    {
                        textOverlays.Add(TextOverlay.FromString(fields[i, 1]));
                    }
                }

                // OK is returned with an empty list when the source has no overlay text fields.
                return CommandStatus.OK;
            }

            /// <summary>
            /// Adds a text overlay
            /// </summary>
            /// <param name="textOverlay">The text overlay to be added</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus AddSourceTextOverlay(TextOverlay textOverlay)
            {
                // The arguments after the name come from TextOverlay.ToString, which is given the
                // parent appliance.
                string command = "AddSourceTextOverlay \"" + Name + "\" " + textOverlay.ToString(appliance);
                return Appliance.ErrorFromResult(appliance.SendCommand(command));
            }

            /// <summary>
            /// Removes all text overlays
            /// </summary>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus ClearSourceOverlays()
            {
                return Appliance.ErrorFromResult(appliance.SendCommand("ClearSourceOverlay  \"" + Name + "\""));
            }

            /// <summary>
            /// Gets the settings of this window
            /// </summary>
            /// <param name="settings">The settings</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetSettings(out SourceSettings settings)
            {
                // Delegates to the parent appliance, keyed by this source's name.
                return appliance.GetSettings(Name, out settings);
            }

            /// <summary>
            /// Applies source settings   
            /// </summary>
            /// <param name="settings">The source settings</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus SetSource(SourceSettings settings)
            {
                // The fixed prefix and the optional switches are built separately, so the method
                // can tell whether any switch was added before it sends anything.
                var setSourceBuilder = new StringBuilder();
                var dynamicSettingsBuilder = new StringBuilder();

                NetworkAPICapabilities capabilities = this.appliance.capabilities;
                // For example, a source named Cam1 of type Input starts as SetSource "Cam1" Input.
                setSourceBuilder.Append($"SetSource \"{Name}\" ");
                setSourceBuilder.Append($"{settings.Type.ToString()}");

                // /CMD is sent only for Application sources, and only when the appliance supports
                // it.
                if ((settings.Type == SourceSettings.SourceType.Application) &&
                    capabilities.IsSupported(Capability.Source_Application_Command) == CommandStatus.OK)
                {
                    dynamicSettingsBuilder.Append($" /CMD:\"{settings.Command}\"");
                }

                // Brightness, contrast, hue and saturation are never sent for Application, Image
                // or HTML sources. For every other type, each is added only when the capability
                // check for that type passes.
                if (settings.Type != SourceSettings.SourceType.Application &&
                    settings.Type != SourceSettings.SourceType.Image &&
                    settings.Type != SourceSettings.SourceType.HTML)
                {
                    if (capabilities.IsSupported_SourceBrightness(settings.Type) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /B:{settings.Brightness}");
                    }

                    if (capabilities.IsSupported_SourceContrast(settings.Type) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /CO:{settings.Contrast}");
                    }

                    if (capabilities.IsSupported_SourceHue(settings.Type) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /H:{settings.Hue}");
                    }

                    if (capabilities.IsSupported_SourceSaturation(settings.Type) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /S:{settings.Saturation}");
                    }
                }

                // Rotation is offered for any type the capability check accepts.
                if (capabilities.IsSupported_SourceRotation(settings.Type) == CommandStatus.OK)
                {
                    dynamicSettingsBuilder.Append($" /R:{settings.Rotation}");
                }

                // Color decimation, filtering, detection filters and inactive-stream handling
                // apply only to Input sources.
                if (settings.Type == SourceSettings.SourceType.Input)
                {
                    if (capabilities.IsSupported(Capability.Source_Input_ColorDecimation) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /CD:{(settings.ColorDecimation ? "On" : "Off")}");
                    }

                    // A Filtering value of 0 is never sent.
                    if (settings.Filtering != 0 &&
                        capabilities.IsSupported(Capability.Source_Input_Filtering) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /F:{settings.Filtering}");
                    }

                    if (capabilities.IsSupported(Capability.Source_Input_DetectionFilters) == CommandStatus.OK)
                    {
                        // The flags are sent as a plus-joined list of names, for example
                        // /DF:COMPOSITE+VGA.
                        dynamicSettingsBuilder.Append($" /DF:{GetDetectionFilterString(settings.DetectionFilter)}");
                    }

                    if (capabilities.IsSupported(Capability.Source_Input_InactiveAction) == CommandStatus.OK)
                    {
                        // Added with no separator, so the text GetCommand returns is placed
                        // directly after the previous switch.
                        dynamicSettingsBuilder.Append($"{settings.InactiveStream.GetCommand()}");
                    }
                }

                // The rectangle is sent as left, top, right, bottom edges, not as width and
                // height. For example, X=10, Y=20, Width=100, Height=50 gives /CR:10,20,110,70.
                if (capabilities.IsSupported_SourceCropping(settings.Type) == CommandStatus.OK)
                {
                    dynamicSettingsBuilder.Append($" /CR:{settings.CroppingRectangle.X},");
                    dynamicSettingsBuilder.Append($"{settings.CroppingRectangle.Y},");
                    dynamicSettingsBuilder.Append($"{settings.CroppingRectangle.Right},");
                    dynamicSettingsBuilder.Append($"{settings.CroppingRectangle.Bottom}");
                }

                // The path is always added for VLC, Image and HTML sources, with no capability
                // check. So for these types the method never returns Unsupported.
                if (settings.Type == SourceSettings.SourceType.VLC || 
                    settings.Type == SourceSettings.SourceType.Image || 
                    settings.Type == SourceSettings.SourceType.HTML)
                {
                    dynamicSettingsBuilder.Append($" /P:\"{settings.Path}\"");
                }

                // The render size and rendering mode are sent only together, and only when both
                // HTML capabilities report OK.
                if (settings.Type == SourceSettings.SourceType.HTML && 
                    capabilities.IsSupported(Capability.Source_HTML_RenderSize) == CommandStatus.OK && 
                    capabilities.IsSupported(Capability.Source_HTML_RenderMode) == CommandStatus.OK)
                {
                    dynamicSettingsBuilder.Append($" /RS:{settings.Width.ToString()},{settings.Height.ToString()}");
                    dynamicSettingsBuilder.Append($" /TR:{settings.RenderingMode.ToString()}");
                }

                if (settings.Type == SourceSettings.SourceType.VLC)
                {
                    if (capabilities.IsSupported(Capability.Source_VLC_AudioVolume) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /V:{settings.AudioVolume}");
                    }

                    // The states Undefined and Stopped are never sent as /M.
                    if (settings.State != SourceSettings.StreamState.Undefined &&
                        settings.State != SourceSettings.StreamState.Stopped &&
                        capabilities.IsSupported(Capability.Source_VLC_State) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /M:{settings.State.ToString()}");
                    }
                }

                // Phase adjustment and capture offsets apply only to Input sources connected as
                // VGA.
                if (settings.Type == SourceSettings.SourceType.Input &&
                    settings.ConnectionType == SourceSettings.SourceConnectionType.VGA)
                {
                    if (capabilities.IsSupported(Capability.Source_Input_PhaseAdjustment) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /PA:{settings.PhaseAdjustment.ToString()}");
                    }

                    if (capabilities.IsSupported(Capability.Source_Input_CaptureOffsets) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /OFF:{settings.CaptureOffsets.X.ToString()},{settings.CaptureOffsets.Y.ToString()}");
                    }
                }

                if (settings.Type == SourceSettings.SourceType.IPSource)
                {
                    // The URL is always added for IPSource, so that type also never returns
                    // Unsupported.
                    dynamicSettingsBuilder.Append($" /URL:{settings.URL.ToString()}");

                    if (capabilities.IsSupported(Capability.Source_IPSource_AutoRecovery) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /AR:{(settings.AutoRecovery ? "Enabled" : "Disabled")}");
                    }

                    if (capabilities.IsSupported(Capability.Source_IPSource_MultiCast) == CommandStatus.OK)
                    {
                        dynamicSettingsBuilder.Append($" /MC:{(settings.MultiCast ? "On" : "Off")}");
                    }

                    // A RecoveryAttempts value of 0 omits the switch, -1 sends "Default", and any
                    // other value is sent as a number. For example, 3 gives /ARA:3. AttemptDelay
                    // at 671 follows the same rule.
                    if (capabilities.IsSupported(Capability.Source_IPSource_AutoRecoveryAttempts) == CommandStatus.OK && (settings.RecoveryAttempts != 0))
                    {
                        dynamicSettingsBuilder.Append($" /ARA:{(settings.RecoveryAttempts == -1 ? "Default" : settings.RecoveryAttempts.ToString())}");
                    }

                    if (capabilities.IsSupported(Capability.Source_IPSource_AutoRecoveryDelay) == CommandStatus.OK && (settings.AttemptDelay != 0))
                    {
                        dynamicSettingsBuilder.Append($" /ARD:{(settings.AttemptDelay == -1 ? "Default" : settings.AttemptDelay.ToString())}");
                    }
                }

                // If no switch was added, for example an Input source with every capability
                // unsupported and Filtering 0, Unsupported is returned and no command is sent.
                if (dynamicSettingsBuilder.ToString().Length > 0)
                {
                    setSourceBuilder.Append(dynamicSettingsBuilder.ToString());
                }
                else
                {
                    return CommandStatus.Unsupported;
                }

                string result = appliance.SendCommand(setSourceBuilder.ToString());
                return Appliance.ErrorFromResult(result);
            }

            /// <summary>
            /// Changes the name of the source
            /// </summary>
            /// <param name="newName">The new name of the source</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus Rename(string newName)
            {
                // Both the old and new names are quoted. Unlike the other setters here, no
                // capability is checked first.
                string request = "RenameSource \"" + Name + "\" \"" + newName + "\"";
                CommandStatus status = Appliance.ErrorFromResult(this.appliance.SendCommand(request));
                return status;
            }

            /// <summary>
            /// Gets the (client) data of the source
            /// </summary>
            /// <param name="clientName">The name of the client</param>
            /// <param name="valueName">The name of the value</param>
            /// <param name="value">The value</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetClientData(string clientName, string valueName, out string value)
            {
                // value stays empty whenever the reply is not a quoted string.
                value = string.Empty;
                string commandLine = "GetSourceClientData \"" + Name + "\" \"" + clientName + "\" \"" + valueName + "\"";
                string response = appliance.SendCommand(commandLine);
                // A reply wrapped in double quotes is the value itself: the first and last
                // characters are removed, so "abc" in quotes yields abc. Any other reply is mapped
                // to an error status.
                if (response.StartsWith("\"") && response.EndsWith("\""))
                {
                    value = response.Remove(response.Length - 1, 1).Remove(0, 1);
                    return CommandStatus.OK;
                }
                else
                {
                    return Appliance.ErrorFromResult(response);
                }
            }

            /// <summary>
            /// Sets the (client) data of the source
            /// </summary>
            /// <param name="clientName">The name of the client</param>
            /// <param name="valueName">The name of the value</param>
            /// <param name="value">The value</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus SetClientData(string clientName, string valueName, string value)
            {
                // The source name, client name, value name and value are each wrapped in double
                // quotes.
                string commandLine = "SetSourceClientData \"" + Name + "\" \"" + clientName + "\" \"" + valueName + "\" \"" + value + "\"";
                return Appliance.ErrorFromResult(appliance.SendCommand(commandLine));
            }

            /// <summary>
            /// Builds the text for the /DF switch used by SetSource by joining the names of the set
            /// flags with "+".
            /// </summary>
            private string GetDetectionFilterString(SourceSettings.DetectionFilterType detectionFilterType)
            {
                string filterString = string.Empty;

                // Names are tested in this fixed order, COMPOSITE first and SDI last, so the
                // output order does not depend on how the flags were combined.
                if (HasFlag(detectionFilterType, SourceSettings.DetectionFilterType.COMPOSITE))
                {
                    filterString = filterString + SourceSettings.DetectionFilterType.COMPOSITE.ToString() + "+";
                }

                if (HasFlag(detectionFilterType, SourceSettings.DetectionFilterType.COMPONENT_HD))
                {
                    filterString = filterString + SourceSettings.DetectionFilterType.COMPONENT_HD.ToString() + "+";
                }

                if (HasFlag(detectionFilterType, SourceSettings.DetectionFilterType.COMPONENT_SD))
                {
                    filterString = filterString + SourceSettings.DetectionFilterType.COMPONENT_SD.ToString() + "+";
                }

                if (HasFlag(detectionFilterType, SourceSettings.DetectionFilterType.SVIDEO))
                {
                    filterString = filterString + SourceSettings.DetectionFilterType.SVIDEO.ToString() + "+";
                }

                if (HasFlag(detectionFilterType, SourceSettings.DetectionFilterType.VGA))
                {
                    filterString = filterString + SourceSettings.DetectionFilterType.VGA.ToString() + "+";
                }

                if (HasFlag(detectionFilterType, SourceSettings.DetectionFilterType.DVI_HDMI))
                {
                    filterString = filterString + SourceSettings.DetectionFilterType.DVI_HDMI.ToString() + "+";
                }

                if (HasFlag(detectionFilterType, SourceSettings.DetectionFilterType.SDI))
                {
                    filterString = filterString + SourceSettings.DetectionFilterType.SDI.ToString() + "+";
                }

                // When no flag matches, the result is empty, so SetSource sends " /DF:" with
                // nothing after it.
                if (string.IsNullOrEmpty(filterString))
                {
                    return filterString;
                }

                // Removes the trailing plus, so "COMPOSITE+VGA+" becomes "COMPOSITE+VGA".
                filterString = filterString.Substring(0, filterString.Length - 1);
                return filterString;
            }
        }
    }
}
