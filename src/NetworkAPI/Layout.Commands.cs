using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;


namespace NetworkAPI
{
    /// <summary>
    /// A class describing an NetVX appliance. Includes static methods to find appliances on the network. 
    /// </summary>
    public partial class Appliance
    {
        /// <summary>
        /// A class derscribing an NetVX layout.
        /// </summary>
        public partial class Layout
        {
            ///<summary>
            /// Adds a window to the layout, using the specified bounds and source.
            ///</summary>
            /// <param name="position">The position of the window in layout X, Y, Right, Bottom</param>
            /// <param name="source">The source for the window.</param>
            /// <param name="windowIndex">The returned index of the created window.</param>
            public CommandStatus AddWindow(Rectangle position, string source, out int windowIndex)
            {
                // A Rectangle is sent as Left,Top,Right,Bottom, where Right = X + Width. Example:
                // X=10, Y=20, Width=100, Height=50 becomes "10,20,110,70".
                string windowPosition = position.Left.ToString() + "," +
                    position.Top.ToString() + "," +
                    position.Right.ToString() + "," +
                    position.Bottom.ToString();

                // The source argument is left out when null or empty.
                string result = appliance.SendCommand("AddWindow" +
                    " \"" + Name + "\" " + windowPosition + (String.IsNullOrEmpty(source) ? string.Empty : " \"" + source + "\""));

                // A numeric reply is the new window index. Any other reply goes through
                // ErrorFromResult, and windowIndex is then 0.
                if (!Int32.TryParse(result, out windowIndex))
                {
                    return ErrorFromResult(result);
                }

                return CommandStatus.OK;
            }

            ///<summary>
            /// Delete the window at the specified index
            /// WARNING: Can NOT be undone
            ///</summary>
            /// <param name="windowIndex">The window index to be deleted</param>
            public CommandStatus DeleteWindow(int windowIndex)
            {
                return ErrorFromResult(
                    appliance.SendCommand("DeleteWindow" +
                        " \"" + Name + "\" " + windowIndex.ToString()));
            }

            ///<summary>
            /// Sets the specified window's position and source.
            ///</summary>
            /// <param name="windowIndex">The index of the window to set</param>
            /// <param name="position">The new position of the window in layout (X, Y, Right, Bottom)</param>
            /// <param name="source">The new source of the window.</param>
            public CommandStatus SetWindow(int windowIndex, Rectangle position, string source)
            {
                string windowPosition = position.Left.ToString() + "," +
                    position.Top.ToString() + "," +
                    position.Right.ToString() + "," +
                    position.Bottom.ToString();

                // The source is always sent quoted, even when empty, unlike AddWindow, which
                // leaves it out.
                return ErrorFromResult(
                    appliance.SendCommand("SetWindow" +
                        " \"" + Name + "\" " + windowIndex.ToString() +
                        " /P:" + windowPosition + " /S:\"" + source + "\""));

            }

            /// <summary>
            /// Sets the specified window's background color.
            /// </summary>
            /// <param name="windowIndex">The index of the window to set</param>
            /// <param name="backgroundColor">The background color of the window</param>
            public CommandStatus SetWindowBackgroundColor(int windowIndex, string backgroundColor)
            {
                
                // Any non-OK capability status is reported as Unsupported.
                if (appliance.capabilities.IsSupported(Capability.Window_BackgroundColor) == CommandStatus.OK)
                {
                    return ErrorFromResult(appliance.SendCommand("SetWindow " +
                        "\"" + Name + "\" " + windowIndex.ToString() +
                        " /BC:" + backgroundColor));
                }
                return CommandStatus.Unsupported;
            }

            /// <summary>
            /// Sets the specified window's video proc amps.
            /// </summary>
            /// <param name="windowIndex">The index of the window to set</param>
            /// <param name="brightness">Effects the visible video brightness</param>
            /// <param name="hue">Effects the NTSC video hue</param>
            /// <param name="saturation">Effects the video saturation</param>
            /// <param name="contrast">Effects the visible black/white contrast</param>
            public CommandStatus SetWindowProcAmps(int windowIndex, int brightness, int hue, int saturation, int contrast)
            {
                if (appliance.capabilities.IsSupported_WindowProcamps == CommandStatus.OK)
                {
                    StringBuilder sb = new StringBuilder("SetWindow ");
                    sb.Append("\"" + Name + "\" ");
                    sb.Append(windowIndex.ToString());
                    // Switches are sent in the order B, CO, ST, H, not in parameter order.
                    sb.Append(" /B:" + brightness);
                    sb.Append(" /CO:" + contrast);
                    sb.Append(" /ST:" + saturation);
                    sb.Append(" /H:" + hue);

                    return ErrorFromResult(appliance.SendCommand(sb.ToString()));
                }

                return CommandStatus.Unsupported;
            }

            ///<summary>
            /// Sets the specified window's position.
            ///</summary>
            /// <param name="windowIndex">The index of the window to set</param>
            /// <param name="position">The new position of the window in layout (X, Y, Right, Bottom)</param>
            public CommandStatus SetWindow(int windowIndex, Rectangle position)
            {
                string windowPosition = position.Left.ToString() + "," +
                    position.Top.ToString() + "," +
                    position.Right.ToString() + "," +
                    position.Bottom.ToString();

                return ErrorFromResult(appliance.SendCommand(
                    "SetWindow " +
                    "\"" + Name + "\" " + windowIndex.ToString() + " /P:" + windowPosition));

            }

            ///<summary>
            /// Sets the specified window's position and streaming region.
            ///</summary>
            /// <param name="windowIndex">The index of the window to set</param>
            /// <param name="position">The new position of the window in layout (X, Y, Right, Bottom)</param>
            /// <param name="streamingRegion">Source region to stream </param>
            public CommandStatus SetWindow(int windowIndex, Rectangle position, Rectangle streamingRegion)
            {
                string windowPosition = position.Left.ToString() + "," +
                    position.Top.ToString() + "," +
                    position.Right.ToString() + "," +
                    position.Bottom.ToString();

                {
                    // The streaming region uses the same X,Y,Right,Bottom encoding as the
                    // position.
                    return ErrorFromResult(appliance.SendCommand(
                        "SetWindow " +
                        "\"" + Name + "\" " +
                        windowIndex.ToString() +
                        " /P:" + windowPosition +
                        " /R:" + streamingRegion.X + "," + streamingRegion.Y + "," +
                        streamingRegion.Right + "," + streamingRegion.Bottom));
                }
            }

            ///<summary>
            /// Sets the specified window's source.
            ///</summary>
            /// <param name="windowIndex">The index of the window to set</param>
            /// <param name="source">The new source of the window.</param>
            public CommandStatus SetWindow(int windowIndex, string source)
            {
                return ErrorFromResult(
                    appliance.SendCommand("SetWindow" +
                        " \"" + Name + "\" " + windowIndex.ToString() + " /S:\"" + source + "\""));
            }

            /// <summary>
            /// Sets the window z-order
            /// </summary>
            /// <param name="windowIndex">The index of the window to set</param>
            /// <param name="z">The z order of a window relative to other windows. Default value is 0. The higher the value, the higher the window in z-order and can appear above other windows.</param>
            public CommandStatus SetWindow(int windowIndex, int z)
            {
                return ErrorFromResult(appliance.SendCommand("SetWindow \"" + Name + "\" " +
                    windowIndex.ToString() + " /Z:" + z.ToString()));
            }

            ///<summary>
            /// Gets the background color for the layout.
            ///</summary>
            /// <param name="color">The returned background color.</param>
            public CommandStatus GetLayoutColor(out string color)
            {
                // The reply is not checked for an error, and OK is always returned.
                string result = appliance.SendCommand("Layout \"" + Name + "\" /W");
                color = GetField(result, "BackgroundColor");
                return CommandStatus.OK;
            }

            ///<summary>
            /// Sets the background color for the layout.
            ///</summary>
            /// <param name="color">The new background color.</param>
            public CommandStatus SetLayoutColor(string color)
            {
                return ErrorFromResult(
                    appliance.SendCommand("SetLayoutColor" +
                        " \"" + Name + "\" " + color));
            }

            ///<summary>
            /// Gets the list of images that have been copied to the NetVX.
            ///</summary>
            /// <param name="images">The array of returned image paths.</param>
            public CommandStatus GetLayoutImages(out string[] images)
            {
                string result = appliance.SendCommand("Image");
                images = null;
                // Any reply ErrorFromResult recognises is returned as the status, with images left
                // null. Only an unrecognised reply (UnknownError) is read as the list.
                if (ErrorFromResult(result) != CommandStatus.UnknownError)
                {
                    return ErrorFromResult(result);
                }
                // Splits on CR, LF and quotes, so `"a.png"\r\n"b.png"` gives ["a.png", "b.png"].
                // Spaces inside a path are kept.
                images = result.Split(new char[] { '\r', '\n', '"' },
                    StringSplitOptions.RemoveEmptyEntries);
                return CommandStatus.OK;
            }

            ///<summary>
            /// Sets the layout background image.
            ///</summary>
            /// <param name="image">The NetVX image path.</param>
            /// <param name="location">Location of the background image. (0,0) is lower left hand corner of the layout.</param>
            public CommandStatus SetLayoutImage(string image, Point location)
            {
                string command;

                // Only the empty string sends the short clearing form. Null concatenates as
                // nothing, so it sends the location followed by "".
                if (string.Empty == image)
                {
                    command = "SetLayoutImage" + " \"" + Name + "\"";
                }
                else
                {
                    command = "SetLayoutImage" +
                        " \"" + Name + "\" " + location.X + "," + location.Y +
                        " \"" + image + "\"";
                }
                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Sets the layout background image and its blending.
            ///</summary>
            /// <param name="image">The NetVX image path.</param>
            /// <param name="location">Location of the background image. (0,0) is lower left hand corner of the layout.</param>
            /// <param name="blendingType">The type of blending being used.</param>
            /// <param name="sourceColorKey">Designated source color key.</param>
            /// <param name="alpha">RGB Alpha value.</param>
            public CommandStatus SetLayoutImage(string image, Point location, BlendingType blendingType, string sourceColorKey, int alpha)
            {
                StringBuilder sb = new StringBuilder("SetLayoutImage \"" + Name + "\"");

                // Blending arguments are only added when an image is given.
                if (string.Empty != image)
                {
                    sb.Append(" " + location.X + "," + location.Y + " \"" + image + "\"");

                    // Blending switches are sent only when all three capabilities are supported.
                    // Otherwise they are dropped without notice and the image is still set.
                    if ((appliance.capabilities.IsSupported(Capability.LayoutImage_BlendingType) == CommandStatus.OK) &&
                        (appliance.capabilities.IsSupported(Capability.LayoutImage_BlendingType_Alpha) == CommandStatus.OK) &&
                        (appliance.capabilities.IsSupported(Capability.LayoutImage_BlendingType_SrcColorKey) == CommandStatus.OK))
                    {
                        sb.Append(" /BT:" + blendingType.ToString());
                        sb.Append(" /BA:" + alpha.ToString());
                        sb.Append(" /SCK:" + sourceColorKey);
                    }
                }

                return ErrorFromResult(appliance.SendCommand(sb.ToString()));
            }
            ///<summary>
            /// Gets the layout background image.
            ///</summary>
            /// <param name="image">Path of the image.</param>
            /// <param name="location">Location of the background image. (0,0) is lower left hand corner of the layout.</param>
            public CommandStatus GetLayoutImage(out string image, out Point location)
            {
                BlendingType blendingType;
                string sourceColorKey;
                int alpha;

                return GetLayoutImage(out image, out location,
                    out blendingType, out sourceColorKey, out alpha);
            }

            ///<summary>
            /// Gets the layout background image.
            ///</summary>
            /// <param name="image">Path of the image.</param>
            /// <param name="location">Location of the background image. (0,0) is lower left hand corner of the layout.</param>
            /// <param name="blendingType">The type of blending being used.</param>
            /// <param name="sourceColorKey">Designated source color key.</param>
            /// <param name="alpha">RGB Alpha value.</param>
            public CommandStatus GetLayoutImage(out string image, out Point location,
                out BlendingType blendingType, out string sourceColorKey, out int alpha)
            {
                // These defaults are returned when the field has fewer than three parts.
                location = new Point(0, 0);
                image = string.Empty;
                blendingType = BlendingType.Default;
                sourceColorKey = "0x00000000";
                alpha = 255;

                string result = appliance.SendCommand("Layout \"" + Name + "\" /W");
                string layoutImage = GetField(result, "BackgroundImage");

                // Example: `10,20,"bg.png"` gives location (10,20) and image bg.png. A non-numeric
                // coordinate makes int.Parse throw.
                string[] parameters = layoutImage.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                if (parameters.Length >= 3)
                {
                    location = new Point(int.Parse(parameters[0]), int.Parse(parameters[1]));
                    image = parameters[2].Replace("\"", string.Empty);
                }

                // A reply with six or more parts also carries blending type, alpha and source key,
                // in that order.
                if (parameters.Length >= 6)
                {
                    blendingType = EnumTryParse<BlendingType>(parameters[3], BlendingType.Default);
                    alpha = Convert.ToInt32(parameters[4]);
                    sourceColorKey = parameters[5];
                }

                return CommandStatus.OK;
            }

            ///<summary>
            /// Gets the current video border settings.
            ///</summary>
            /// <param name="type">The result of the border type.</param>
            /// <param name="thickness">The result of the border thickness.</param>
            /// <param name="color">The result of the border color.</param>
            public CommandStatus GetLayoutBorder(out VideoBorder type, out int thickness, out string color)
            {
                type = VideoBorder.None;
                string result = appliance.SendCommand("Layout \"" + Name + "\" /W");
                string border = GetField(result, "VideoBorder");
                string[] parameters = border.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // Only a reply of exactly three parts (type, thickness, color) is used. Anything
                // else gives thickness 3 and color 0x00C0C0C0.
                if (parameters.Length == 3)
                {
                    type = EnumTryParse<VideoBorder>(parameters[0], VideoBorder.None);
                    thickness = Convert.ToInt32(parameters[1]);
                    color = parameters[2];
                }
                else
                {
                    thickness = 3;
                    color = "0x00C0C0C0";
                    type = VideoBorder.None;
                }

                return CommandStatus.OK;
            }

            ///<summary>
            /// Sets the video border to the designated setting.
            ///</summary>
            /// <param name="type">The border setting.</param>
            /// <param name="thickness">The border thickness.</param>
            /// <param name="color">The border color. Can be a RGBA value or a 148 color name</param>
            public CommandStatus SetLayoutBorder(VideoBorder type, int thickness, string color)
            {
                // Thickness is sent as /S, not /T, which carries the type.
                string command = "SetBorders " +
                    "\"" + Name + "\" /T:" + type.ToString() +
                    " /S:" + thickness.ToString() +
                    " /C:" + color;

                return ErrorFromResult(appliance.SendCommand(command));
            }

            /// <summary>
            /// Gets the window video border override setting.
            /// </summary>
            /// <param name="index">The window index.</param>
            /// <param name="type">The border type.</param>
            /// <param name="thickness">The returned border thickness.</param>
            /// <param name="color">The returned border color.</param>
            /// <returns>command status</returns>
            public CommandStatus GetWindowBorderOverride(int index, out VideoBorder type, out int thickness, out string color)
            {
                string result = appliance.SendCommand("Window " + "\"" + Name + "\" " + index.ToString());
                string border = GetField(result, "VideoBorder");

                string[] parameter = border.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // Same rule as GetLayoutBorder: exactly three parts, otherwise the defaults.
                if (parameter.Length == 3)
                {
                    type = EnumTryParse<VideoBorder>(parameter[0], VideoBorder.None);
                    thickness = Convert.ToInt32(parameter[1]);
                    color = parameter[2];
                }
                else
                {
                    thickness = 3;
                    color = "0x00C0C0C0";
                    type = VideoBorder.None;
                }

                return CommandStatus.OK;
            }

            /// <summary>
            /// Sets the window video border override setting.
            /// </summary>
            /// <param name="index">The window index.</param>
            /// <param name="type">The border type.</param>
            /// <param name="thickness">The border thickness.</param>
            /// <param name="color">The border color.</param>
            /// <returns>command status</returns>
            public CommandStatus SetWindowBordersOverride(int index, VideoBorder type, int thickness, string color)
            {
                string command = "SetWindowBordersOverride \"" + Name + "\" " + index.ToString() + " /T:" + type.ToString() + " /S:" + thickness.ToString() + " /C:" + color;

                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Gets the window overlay image.
            ///</summary>
            /// <param name="index">The zero based window index.</param>
            /// <param name="image">The overlay image.</param>
            /// <param name="location">The location of the image within the window. (0,0) is lower left hand corner of the window.</param>
            public CommandStatus GetWindowImageOverlay(int index, out string image, out Point location)
            {
                BlendingType blendingType;
                string sourceColorKey;
                string destinationColorKey;
                int alpha;

                return GetWindowImageOverlay(index, out image, out location,
                    out blendingType, out sourceColorKey, out destinationColorKey, out alpha);
            }

            ///<summary>
            /// Gets the window overlay image.
            ///</summary>
            /// <param name="index">The zero based window index.</param>
            /// <param name="image">The overlay image.</param>
            /// <param name="location">The location of the image within the window. (0,0) is lower left hand corner of the window.</param>
            /// <param name="blendingType">Blending Type</param>
            /// <param name="sourceColorKey">Source color key.</param>
            /// <param name="destinationColorKey">Destination color key.</param>
            /// <param name="alpha">Alpha level.</param>
            public CommandStatus GetWindowImageOverlay(int index, out string image, out Point location,
                out BlendingType blendingType, out string sourceColorKey, out string destinationColorKey,
                out int alpha)
            {
                location = new Point(0, 0);
                image = string.Empty;
                blendingType = BlendingType.Default;
                sourceColorKey = "0x00000000";
                destinationColorKey = "0x00000000";
                alpha = 255;

                string info = appliance.SendCommand("window \"" + Name + "\" " + index.ToString());
                string overlay = GetField(info, "OverlayImage");

                string[] parameters = overlay.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // Location and image need at least three parts. Otherwise the defaults set above
                // are returned.
                if (parameters.Length >= 3)
                {
                    location = new Point(int.Parse(parameters[0]), int.Parse(parameters[1]));
                    image = parameters[2].Replace("\"", string.Empty);
                }

                // process blending and alpha and source colorkey
                if (parameters.Length >= 6)
                {
                    blendingType = EnumTryParse<BlendingType>(parameters[3], BlendingType.Default);
                    alpha = Convert.ToInt32(parameters[4]);
                    sourceColorKey = parameters[5];
                    // A seventh part, when present, is the destination color key.
                    if (parameters.Length >= 7)
                    {
                        destinationColorKey = parameters[6];
                    }
                }

                return CommandStatus.OK;
            }

            ///<summary>
            /// Sets the window overlay image.
            ///</summary>
            /// <param name="index">The zero based window index.</param>
            /// <param name="image">The overlay image.</param>
            /// <param name="location">The location of the window overlay image. (0,0) is lower left hand corner.</param>
            public CommandStatus SetWindowImageOverlay(int index, string image, Point location)
            {
                string command;

                // An empty image sends location 0,0 and "" whatever location was passed.
                if (string.Empty == image)
                {
                    command = "SetWindowImageOverlay " +
                        "\"" + Name + "\" " + index.ToString() +
                        " 0,0" + " \"\"";
                }
                else
                {
                    command = "SetWindowImageOverlay " +
                        "\"" + Name + "\" " + index.ToString() + " " +
                        location.X + "," + location.Y + " \"" + image + "\"";
                }
                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Sets the window overlay image.
            ///</summary>
            /// <param name="index">The zero based window index.</param>
            /// <param name="image">The overlay image.</param>
            /// <param name="location">The location of the window overlay image. (0,0) is lower left hand corner.</param>
            public CommandStatus SetWindowImageOverlay(int index, string image, Point location,
                BlendingType blendingType, string sourceColorKey, string destinationColorKey, int alpha)
            {
                StringBuilder args = new StringBuilder("SetWindowImageOverlay "
                + "\"" + Name + "\" " + index.ToString() + " ");

                if (string.Empty == image)
                {
                    args.Append("0,0 \"\"");
                }
                else
                {
                    args.Append("" + location.X.ToString() + "," + location.Y.ToString() +
                        " \"" + image + "\"");
                }

                // If Blending Type / alpha / dstcolorkey / srccolokey is supported
                if (blendingType == BlendingType.DstColorKey)
                {
                    if ((appliance.capabilities.IsSupported(Capability.Window_ImageOverlay_BlendingType_DstColorKey) == CommandStatus.OK) &&
                        (appliance.capabilities.IsSupported(Capability.Window_ImageOverlay_DstColorKey) == CommandStatus.OK))
                    {
                        args.Append(" /BT:" + blendingType.ToString());
                        args.Append(" /DCK:" + destinationColorKey);
                    }
                }
                else
                {
                    // Undefined, Default and Solid send only /BT. Values without a case also send
                    // only /BT.
                    if (appliance.capabilities.IsSupported(Capability.Window_ImageOverlay_BlendingType) == CommandStatus.OK)
                    {
                        args.Append(" /BT:" + blendingType.ToString());
                        switch (blendingType)
                        {
                            case BlendingType.Undefined:
                            case BlendingType.Default:
                            case BlendingType.Solid:
                                // no additional parameters for these types
                                break;
                            case BlendingType.Alpha:
                                args.Append(" /BA:" + alpha.ToString());
                                break;
                            case BlendingType.SrcColorKey:
                                args.Append(" /SCK:" + sourceColorKey);
                                break;
                            case BlendingType.SrcColorKeyAlpha:
                                args.Append(" /BA:" + alpha.ToString() + " /SCK:" + sourceColorKey);
                                break;
                        }
                    }
                }
                return ErrorFromResult(appliance.SendCommand(args.ToString()));
            }

            ///<summary>
            /// Gets the current text overlays on the window
            ///</summary>
            /// <param name="index">The window index.</param>
            /// <param name="textOverlays">The list of text overlays.</param>
            public CommandStatus GetWindowTextOverlays(int index, out List<TextOverlay> textOverlays)
            {
                textOverlays = new List<TextOverlay>();

                string info = appliance.SendCommand("Window \"" + Name + "\" " + index.ToString());
                string[,] result = GetFields(info);
                // GetFields returns an [n,2] array, and Length counts every element, so Length / 2
                // is the row count (3 fields give Length 6, so 3 rows).
                for (int index1 = 0; index1 < (result.Length / (2)); index1++)
                {
                    // Keys are matched regardless of case, and each OverlayText row becomes one
                    // overlay.
                    if (result[index1, 0].ToLower().Equals("overlaytext"))
                    {
                        textOverlays.Add(TextOverlay.FromString(result[index1, 1]));
                    }
                }

                return CommandStatus.OK;
            }

            ///<summary>
            /// Add text overlay to the window
            ///</summary>
            /// <param name="index">The window index.</param>
            /// <param name="textOverlay">The text overlay.</param>
            public CommandStatus AddWindowTextOverlay(int index, TextOverlay textOverlay)
            {
                // The overlay's text is appended right after the index. No separator is added
                // here.
                string command = "AddWindowTextOverlay " +
                    "\"" + Name + "\" " + index.ToString() + textOverlay.ToString(appliance);

                return ErrorFromResult(appliance.SendCommand(command));
            }

            /// <summary>
            /// Clear all image and text overlays from the specified window.
            /// </summary>
            /// <param name="index">The window index.</param>
            public CommandStatus ClearWindowOverlay(int index)
            {
                return ErrorFromResult(appliance.SendCommand("ClearWindowOverlay  " +
                    "\"" + Name + "\" " + index.ToString()));
            }

            ///<summary>
            /// Sets the source region to stream to the NetVX.
            ///</summary>
            /// <param name="index">The window index.</param>
            /// <param name="streamingRegion">The source region to stream to the NetVX.</param>
            public CommandStatus SetWindowStreamingRegion(int index, Rectangle streamingRegion)
            {
                string command = "SetWindow " +
                              "\"" + Name + "\" " +
                              index.ToString() +
                              " /R:" + streamingRegion.X + "," + streamingRegion.Y + "," +
                              streamingRegion.Right + "," + streamingRegion.Bottom;

                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Sets the window interpolation method
            ///</summary>
            /// <param name="index">the window index.</param>
            /// <param name="filtering">the scaling filtering method</param>
            /// <returns>the command result</returns>
            public CommandStatus SetWindowFiltering(int index, ScalingFiltering filtering)
            {
                // Support is checked for the requested filtering value, and an unsupported value
                // returns before any command is sent.
                CommandStatus status = appliance.capabilities.IsSupported_WindowFiltering(filtering);
                if (status != CommandStatus.OK)
                {
                    return status;
                }

                string command = "SetWindow " +
                    "\"" + Name + "\" " +
                    index.ToString() +
                    " /F:" + filtering.ToString();

                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Gets the window interpolation method
            ///</summary>
            /// <param name="index">the window index.</param>
            /// <param name="filtering">the scaling filtering method</param>
            /// <returns>the command result</returns>
            public CommandStatus GetWindowFiltering(int index, out ScalingFiltering filtering)
            {
                // Assigned before the check so the out value is defined on early return. The check
                // tests Bilinear, not the window's own setting.
                filtering = ScalingFiltering.Bilinear;

                CommandStatus status = appliance.capabilities.IsSupported_WindowFiltering(filtering);
                if (status != CommandStatus.OK)
                {
                    return status;
                }

                string window = appliance.SendCommand("Window " +
                    "\"" + Name + "\" " +
                    index.ToString());

                // Falls back to Bilinear when the field is missing or unparsable.
                filtering = EnumTryParse<ScalingFiltering>(GetField(window, "WindowFiltering"), ScalingFiltering.Bilinear);

                return CommandStatus.OK;
            }

            ///<summary>
            /// Gets the layer blending settings of the window.
            ///</summary>
            /// <param name="index">the window index.</param>
            /// <param name="blendingType">Blending type.</param>
            /// <param name="sourceColorKey">Blending source color key or designated color key.</param>
            /// <param name="destinationColorKey">Blending destination color key or designated color key.</param>
            /// <param name="alpha">Alpha value.</param>
            /// <returns>command status</returns>
            public CommandStatus GetWindowBlending(int index, out BlendingType blendingType,
                out string sourceColorKey, out string destinationColorKey, out int alpha)
            {
                blendingType = BlendingType.Default;
                sourceColorKey = "0x00000000";
                destinationColorKey = "0x00000000";
                alpha = 255;

                CommandStatus status = appliance.capabilities.IsSupported(Capability.Window_BlendingType);
                if (status != CommandStatus.OK)
                {
                    return status;
                }

                string window = appliance.SendCommand("Window " +
                    "\"" + Name + "\" " +
                    index.ToString());

                // Any reply ErrorFromResult recognises is returned as the status. Only an
                // unrecognised reply is read as window data.
                if (ErrorFromResult(window) != CommandStatus.UnknownError)
                {
                    return ErrorFromResult(window);
                }

                string blendingOptions = GetField(window, "BlendingOptions");
                // Expected order is type, alpha, source key, then destination key. Fewer than
                // three parts throws IndexOutOfRangeException.
                string[] parameters = SplitParameters(blendingOptions);

                blendingType = EnumTryParse<BlendingType>(parameters[0], BlendingType.Default);
                alpha = Convert.ToInt32(parameters[1]);
                sourceColorKey = parameters[2];

                // A fourth part is read only when the appliance supports destination color keys.
                if (appliance.capabilities.IsSupported(Capability.Window_BlendingType_DstColorKey) == CommandStatus.OK)
                {
                    destinationColorKey = parameters[3];
                }

                return CommandStatus.OK;
            }

            ///<summary>
            /// Sets the requested layer blending settings.
            ///</summary>
            /// <param name="index">the window index.</param>
            /// <param name="blendingType">Blending type.</param>
            /// <param name="sourceColorKey">Blending source color key or designated color key.</param>
            /// <param name="destinationColorKey">Blending destination color key or designated color key.</param>
            /// <param name="alpha">Alpha value.</param>
            /// <returns></returns>
            public CommandStatus SetWindowBlending(int index, BlendingType blendingType,
                string sourceColorKey, string destinationColorKey, int alpha)
            {
                // check capability
                if (blendingType == BlendingType.DstColorKey)
                {
                    // DstColorKey needs its own capability, and every other type needs
                    // Window_BlendingType.
                    CommandStatus status = appliance.capabilities.IsSupported(Capability.Window_BlendingType_DstColorKey);
                    if (status != CommandStatus.OK)
                    {
                        return status;
                    }
                }
                else
                {
                    CommandStatus status = appliance.capabilities.IsSupported(Capability.Window_BlendingType);
                    if (status != CommandStatus.OK)
                    {
                        return status;
                    }
                }

                StringBuilder command = new StringBuilder();
                command.Append("SetWindow " +
                    "\"" + Name + "\" " +
                    index.ToString());

                command.Append(" /BT:" + blendingType.ToString());

                // Types without a case send only /BT.
                switch (blendingType)
                {
                    case BlendingType.Alpha:
                        command.Append(" /BA:" + alpha.ToString());
                        break;
                    case BlendingType.SrcColorKey:
                        command.Append(" /SCK:" + sourceColorKey);
                        break;
                    case BlendingType.SrcColorKeyAlpha:
                        command.Append(" /BA:" + alpha.ToString() + " /SCK:" + sourceColorKey);
                        break;
                    case BlendingType.DstColorKey:
                        command.Append(" /DCK:" + destinationColorKey);
                        break;
                }
                return ErrorFromResult(appliance.SendCommand(command.ToString()));
            }

            ///<summary>
            /// Gets the custom attribute value of the specified attribute for the layout.
            ///</summary>
            /// <param name="clientName">The string to uniquely describe the client of the layout data.</param>
            /// <param name="valueName">The name of the layout data value</param>
            /// <param name="value">The value of the window data attribute.</param>
            public CommandStatus GetWindowClientData(int index, string clientName, string valueName, out string value)
            {
                value = string.Empty;
                string cmd = "GetWindowClientData " +
                "\"" + Name + "\" " +
                index.ToString() + " \"" + clientName + "\" \"" + valueName + "\"";

                string result = appliance.SendCommand(cmd);
                // A reply wrapped in quotes is the value, with one quote stripped from each end
                // (`"abc"` gives abc). Any other reply goes to ErrorFromResult and value stays
                // empty.
                if (result.StartsWith("\"") && result.EndsWith("\""))
                {
                    value = result.Remove(result.Length - 1, 1).Remove(0, 1);
                    return CommandStatus.OK;
                }

                return ErrorFromResult(result);
            }

            ///<summary>
            /// Sets a custom attribute value for the layout.
            ///</summary>
            /// <param name="clientName">The string to uniquely describe the client of the window data.</param>
            /// <param name="valueName">The name of the window data value</param>
            /// <param name="value">The value of the window data attribute.</param>
            public CommandStatus SetWindowClientData(int index, string clientName, string valueName, string value)
            {
                string command = "SetWindowClientData " +
                    "\"" + Name + "\" " +
                    index.ToString() + " \"" + clientName + "\" \"" + valueName + "\" \"" + value + "\"";

                return ErrorFromResult(appliance.SendCommand(command));
            }

            /// <summary>
            /// Clears all of the current schedule items for this presentation.
            /// </summary>
            /// <returns></returns>
            public CommandStatus DeleteAllScheduleItems()
            {
                CommandStatus status;

                // Every schedule command is gated on the base scheduler capability.
                status = appliance.capabilities.IsSupported_Base_Scheduler;
                if (status != CommandStatus.OK)
                {
                    return status;
                }

                // With no index, /a clears the layout's own schedule.
                string command = "DeleteScheduleItem \"" + Name + "\" /a";
                return ErrorFromResult(appliance.SendCommand(command));
            }

            /// <summary>
            /// Deletes a schedule item from a presentation's schedule.
            /// </summary>
            /// <param name="itemIndex">The zero based index of schedule item.</param>
            /// <returns></returns>
            public CommandStatus DeleteScheduleItem(int itemIndex)
            {
                CommandStatus status;
                status = appliance.capabilities.IsSupported_Base_Scheduler;
                if (status != CommandStatus.OK)
                {
                    return status;
                }

                // A single index is an item of the layout's schedule.
                // DeleteScheduleItem(windowIndex, itemIndex) addresses a window's item.
                string command = "DeleteScheduleItem \"" + Name + "\" " +
                    itemIndex.ToString();

                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Clears all of the current schedule items for the window in this layout.
            ///</summary>
            /// <param name="windowIndex">The index of the window.</param>
            public CommandStatus DeleteAllWindowScheduleItems(int windowIndex)
            {
                CommandStatus status;

                status = appliance.capabilities.IsSupported_Base_Scheduler;
                if (status != CommandStatus.OK)
                {
                    return status;
                }

                // Same shape as DeleteScheduleItem(int) except for /a, which makes the index a
                // window index and deletes all its items.
                string command = "DeleteScheduleItem \"" + Name + "\" " +
                    windowIndex.ToString() +
                    " /a";

                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Deletes a schedule item from the window schedule.
            ///</summary>
            /// <param name="windowIndex">The index of the window.</param>
            /// <param name="itemIndex">The index of the schedule item.</param>
            public CommandStatus DeleteScheduleItem(int windowIndex, int itemIndex)
            {
                CommandStatus status;

                status = appliance.capabilities.IsSupported_Base_Scheduler;
                if (status != CommandStatus.OK)
                {
                    return status;
                }

                string command = "DeleteScheduleItem \"" + Name + "\" " +
                    windowIndex.ToString() + " " +
                    itemIndex.ToString();

                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Appends a schedule item to the existing schedule for the window.
            ///</summary>
            /// <param name="windowIndex">The index of the window.</param>
            /// <param name="schedule">the schedule of this item.</param>
            public CommandStatus AppendScheduleItem(int windowIndex, string schedule)
            {
                CommandStatus status;

                status = appliance.capabilities.IsSupported_Base_Scheduler;
                if (status != CommandStatus.OK)
                {
                    return status;
                }

                // The schedule is sent unquoted and unchanged.
                string command = "SetScheduleItem \"" + Name + "\" " +
                    windowIndex.ToString() + " Append " + schedule;

                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Show the DateTimeWindow
            ///</summary>
            /// <param name="dateTimeWindow">The date and time window to show on the layout.</param>
            public CommandStatus ShowLayoutDateTime(DateTimeWindow dateTimeWindow)
            {
                CommandStatus status;
                // Any non-OK capability status is reported as Unsupported.
                status = appliance.capabilities.IsSupported(Capability.Layout_DateTime);
                if (status != CommandStatus.OK)
                {
                    return CommandStatus.Unsupported;
                }

                // DateTimeWindow.ToString supplies its own leading space before each switch.
                string command = "ShowLayoutDateTime \"" + Name + "\" " + dateTimeWindow.ToString();
                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Hides the DateTimeWindow
            ///</summary>
            public CommandStatus HideLayoutDateTime()
            {
                CommandStatus status;
                status = appliance.capabilities.IsSupported(Capability.Layout_DateTime);
                if (status != CommandStatus.OK)
                {
                    return CommandStatus.Unsupported;
                }

                string command = "HideLayoutDateTime \"" + Name + "\"";
                return ErrorFromResult(appliance.SendCommand(command));
            }

            ///<summary>
            /// Gets the layout's DateTimeWindow
            ///</summary>
            /// <param name="dateTimeWindow">The returned date time window of the layout</param>
            public CommandStatus GetLayoutDateTime(out DateTimeWindow dateTimeWindow)
            {
                dateTimeWindow = null;
                CommandStatus status;
                status = appliance.capabilities.IsSupported(Capability.Layout_DateTime);
                if (status != CommandStatus.OK)
                {
                    return CommandStatus.Unsupported;
                }

                // Asks for the layout without /W, unlike the other Layout queries here.
                string layout = appliance.SendCommand("Layout \"" + Name + "\"");
                string info = GetField(layout, "DateTime Window");
                // A missing field returns OK with dateTimeWindow left null. A malformed field
                // makes FromString throw.
                if (info != string.Empty)
                {
                    dateTimeWindow = DateTimeWindow.FromString(info);
                }

                return CommandStatus.OK;
            }
        }
    }
}
