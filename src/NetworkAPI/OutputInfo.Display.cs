/*
 * Reads the appliance's Output reply and parses output settings from it: the total output size,
 * the bezel sizes, the color decimation and the 10-bit mode. Each method sends its own Output
 * command and presets its out values. Any status from ErrorFromResult other than UnknownError is
 * returned at once, and a field that fails to parse returns InternalError. GetTotalSize takes one
 * of three routes: the bounding box of all displays when the reply mentions Display, else the
 * TotalSize field, else the current mode size multiplied by the output layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// Helper class for getting output info
        /// </summary>
        public partial class OutputInfo
        {
            /// <summary>
            /// totalSize remains an empty 0 by 0 size on every path that returns something other
            /// than OK.
            /// </summary>
            public CommandStatus GetTotalSize(out Size totalSize)
            {
                totalSize = new Size();

                // Get the Output info
                string results = appliance.SendCommand("Output");

                // Test for general errors 
                CommandStatus commandStatus = ErrorFromResult(results);
                // UnknownError is treated as "no recognised error in the reply", so only that
                // status lets parsing continue.
                if (commandStatus != Appliance.CommandStatus.UnknownError)
                    return commandStatus;

                // Is this a multidisplay configuration
                if (results.Contains("Display"))
                {
                    // Parse the output config lines
                    string[] displayResults = results.Split(new string[] { "Display" }, StringSplitOptions.RemoveEmptyEntries);

                    // Create a list of all the window point extremes
                    List<Point> placementExtents = new List<Point>();
                    foreach (string displayResult in displayResults)
                    {
                        string value = GetField(displayResult, "Position");
                        // Parse the output size line
                        string[] positionValues = value.Split(new char[] { ',' }, StringSplitOptions.None);
                        // Position must hold exactly two comma-separated values; any other count
                        // aborts with InternalError.
                        if (positionValues.Length == 2)
                        {
                            try
                            {
                                int x = Convert.ToInt32(positionValues[0]);
                                int y = Convert.ToInt32(positionValues[1]);

                                placementExtents.Add(new Point(x, y));

                                value = GetField(displayResult, "TotalSize");
                                string[] wxhValues = value.Split(new char[] { 'x' }, StringSplitOptions.None);
                                // These are the display's right and bottom edges, position plus
                                // size; for example, Position 1920,0 with TotalSize 1920x1080
                                // gives 3840,1080.
                                int width = x + Convert.ToInt32(wxhValues[0]);
                                int height = y + Convert.ToInt32(wxhValues[1]);

                                placementExtents.Add(new Point(x, y));
                                // Each display contributes its top-left and bottom-right corners
                                // to the set of extents.
                                placementExtents.Add(new Point(width, height));
                            }
                            catch
                            {
                                // This also catches a TotalSize with no 'x', since reading the
                                // second part then throws.
                                return CommandStatus.InternalError;
                            }
                        }
                        else
                        {
                            return CommandStatus.InternalError;
                        }
                    }

                    // Calculate the display extremes
                    int minX = placementExtents[0].X;
                    int minY = placementExtents[0].Y;
                    int maxX = placementExtents[0].X;
                    int maxY = placementExtents[0].Y;
                    // The extremes start from the first corner and widen to cover every collected
                    // point.
                    foreach (Point extent in placementExtents)
                    {
                        maxX = Math.Max(maxX, extent.X);
                        maxY = Math.Max(maxY, extent.Y);
                        minX = Math.Min(minX, extent.X);
                        minY = Math.Min(minY, extent.Y);
                    }
                    // Displays at -1920,0 and 0,0, each 1920x1080, give minX -1920 and maxX 1920,
                    // so the width is 1920 + 1920 = 3840 and the height is 0 + 1080 = 1080.
                    totalSize = new Size(Math.Abs(minX) + maxX, Math.Abs(minY) + maxY);

                }
                else
                {
                    // Get the Total output size
                    string value = GetField(results, "TotalSize");
                    // This is the single-display reply; a present TotalSize is used as it stands.
                    if (value != string.Empty)
                    {
                        // Parse the output size line
                        string[] values = value.Split(new char[] { 'x' }, StringSplitOptions.None);
                        try
                        {
                            // For example, "3840x2160" splits into a 3840 by 2160 size.
                            totalSize = new Size(Convert.ToInt32(values[0]), Convert.ToInt32(values[1]));
                        }
                        catch
                        {
                            return CommandStatus.InternalError;
                        }
                    }
                    else
                    {
                        // Get the current mode to get the size of the output
                        Size modeSize;
                        int modeRate;
                        // With no TotalSize field, the size is derived from the current mode
                        // instead.
                        commandStatus = appliance.GetMode(out modeSize, out modeRate);
                        if (commandStatus != CommandStatus.OK)
                            return commandStatus;

                        // Get the Output layout
                        Size layoutSize;
                        // The layout is multiplied cell by cell with the mode size below; for
                        // example, a 2x2 layout with a 1920x1080 mode gives 3840x2160.
                        commandStatus = GetOutputLayout(out layoutSize);
                        if (commandStatus != CommandStatus.OK)
                            return commandStatus;

                        // Calculate the Output Size
                        totalSize = new Size(layoutSize.Width * modeSize.Width, layoutSize.Height * modeSize.Height);
                    }
                }
                return CommandStatus.OK;
            }
            public CommandStatus GetBezels(out int horizontalBezel, out int verticalBezel)
            {
                horizontalBezel = 0;
                verticalBezel = 0;

                // Get the Output info
                string results = appliance.SendCommand("Output");

                // Test for general errors 
                CommandStatus commandStatus = ErrorFromResult(results);
                if (commandStatus != Appliance.CommandStatus.UnknownError)
                    return commandStatus;

                // Get the Horizontal and Vertical Bezels
                string horizontalValue = GetField(results, "HorizontalBezel");
                string verticalValue = GetField(results, "VerticalBezel");
                // If the horizontal value parses but the vertical one fails, horizontalBezel keeps
                // its parsed value while the method returns InternalError.
                try
                {
                    horizontalBezel = Convert.ToInt32(horizontalValue);
                    verticalBezel = Convert.ToInt32(verticalValue);
                }
                catch
                {
                    return CommandStatus.InternalError;
                }
                return CommandStatus.OK;
            }

            public CommandStatus GetColorDecimation(out int colorDecimation)
            {
                // The 444 preset stays in place both on an early error return and when the field
                // fails to parse.
                colorDecimation = 444;

                // Get the Output info
                string results = appliance.SendCommand("Output");

                // Test for general errors 
                CommandStatus commandStatus = ErrorFromResult(results);
                if (commandStatus != Appliance.CommandStatus.UnknownError)
                    return commandStatus;

                // Get the Color Deciamtion Mode
                string resultValue = GetField(results, "ColorDecimation");
                try
                {
                    colorDecimation = Convert.ToInt32(resultValue);
                }
                catch
                {
                    return CommandStatus.InternalError;
                }
                return CommandStatus.OK;
            }

            public CommandStatus Get10BitMode(out bool bitMode)
            {
                bitMode = false;
                // Get the Output info
                string results = appliance.SendCommand("Output");

                // Test for general errors 
                CommandStatus commandStatus = ErrorFromResult(results);
                if (commandStatus != Appliance.CommandStatus.UnknownError)
                    return commandStatus;

                // Get the 10 bit mode
                string resultValue = GetField(results, "10BitMode");
                try
                {
                    // The match is exact and case-sensitive: only "ON" sets true, and any other
                    // text, including "on", gives false.
                    if (resultValue.Equals("ON"))
                    {
                        bitMode = true;
                    }
                    else
                    {
                        bitMode = false;
                    }
                }
                catch
                {
                    return CommandStatus.InternalError;
                }
                return CommandStatus.OK;
            }
        }
    }
}
