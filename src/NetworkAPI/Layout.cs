using System;
using System.Drawing;

namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// A class that wraps all functionality of a layout on a Nx appliance.
        /// </summary>
        public partial class Layout
        {
            private Appliance appliance;

            /// <summary>
            /// Initializes a new instance of the <see cref="Layout"/> class.
            /// </summary>
            /// <param name="appliance">Parent <see cref="appliance"/>.</param>
            /// <param name="name">The name of the layout.</param>
            public Layout(Appliance appliance, string name)
            {
                // A Layout holds only its name and parent appliance. No layout state is cached
                // apart from the name.
                this.Name = name;
                this.appliance = appliance;
            }

            /// <summary>
            /// Name of the layout
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Changes the name of the layout
            /// </summary>
            /// <param name="newName">The new name of the layout</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus Rename(string newName)
            {
                CommandStatus result = Appliance.ErrorFromResult(appliance.SendCommand("RenameLayout \"" + Name + "\" \"" + newName + "\""));
                if (result == CommandStatus.OK)
                {
                    // The local name only changes after the appliance accepts the rename. Every
                    // later command addresses the layout by Name, so it must match the name the
                    // appliance knows.
                    Name = newName;
                }

                return result;
            }

            /// <summary>
            /// Copies the layout to a layout with a new name
            /// </summary>
            /// <param name="newName">The name of the new layout</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus Copy(string newName)
            {
                // The new layout is created on the appliance only; this object keeps the original
                // name.
                CommandStatus result = Appliance.ErrorFromResult(appliance.SendCommand("CopyLayout \"" + Name + "\" \"" + newName + "\""));

                return result;
            }

            /// <summary>
            /// Gets the value from the storage for a given key.
            /// </summary>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            /// <param name="clientName">The name of the client.</param>
            /// <param name="valueName">The name of the value.</param>
            /// <param name="value">The value of the item of else empty.</param>
            public CommandStatus GetLayoutClientData(string clientName, string valueName, out string value)
            {
                // The value is assigned before sending, so every failing path returns it as empty.
                value = string.Empty;
                string commandLine = "GetLayoutClientData \"" + Name + "\" \"" + clientName + "\" \"" + valueName + "\"";

                string response = appliance.SendCommand(commandLine);
                if (response.StartsWith("\"") && response.EndsWith("\""))
                {
                    // A value is returned wrapped in double quotes. Only the first and last
                    // characters are stripped, so "\"abc\"" yields abc. Any other reply is mapped
                    // to a status, and value stays empty.
                    value = response.Remove(response.Length - 1, 1).Remove(0, 1);
                    return CommandStatus.OK;
                }
                else
                {
                    return Appliance.ErrorFromResult(response);
                }
            }

            /// <summary>
            /// Set the value from the storage for a given key.
            /// </summary>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            /// <param name="clientName">The name of the client.</param>
            /// <param name="valueName">The name of the value.</param>
            /// <param name="value">The value to be stored</param>
            public CommandStatus SetLayoutClientData(string clientName, string valueName, string value)
            {
                string commandLine = "SetLayoutClientData \"" + Name + "\" \"" + clientName + "\" \"" + valueName + "\" \"" + value + "\"";
                return Appliance.ErrorFromResult(appliance.SendCommand(commandLine));
            }

            /// <summary>
            /// Gets the number of windows in this layout
            /// </summary>
            /// <param name="numberOfWindows">The number of windows</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetNumberOfWindows(out int numberOfWindows)
            {
                // The count is assigned up front, so it stays 0 on every non-OK return.
                numberOfWindows = 0;
                appliance.CheckConnection();

                string result = appliance.SendCommand("Window \"" + Name + "\"");
                if (result.StartsWith("0-"))
                {
                    try
                    {
                        // The reply is "0-" followed by the highest window index, so the count is
                        // that index plus one; for example "0-3" gives 4 windows. A non-numeric
                        // tail ends up as InternalError, with the count left at 0.
                        numberOfWindows = Convert.ToInt32(result.Substring(2)) + 1;
                        return CommandStatus.OK;
                    }
                    catch
                    {
                        return CommandStatus.InternalError;
                    }
                }
                else
                {
                    return Appliance.ErrorFromResult(result);
                }
            }

            /// <summary>
            /// Gets the streaming window of a window of this layout
            /// </summary>
            /// <param name="windowIndex">The index of the window</param>
            /// <param name="window">The window</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetWindow(int windowIndex, out StreamingWindow window)
            {
                appliance.CheckConnection();
                string result = appliance.SendCommand("Window \"" + Name + "\" " + windowIndex.ToString());
                // The reply is parsed by StreamingWindow, which also receives the requested index.
                return StreamingWindow.FromResult(windowIndex, result, out window);
            }

            /// <summary>
            /// Gets the position of a window of this layout
            /// </summary>
            /// <param name="windowIndex">The index of the window</param>
            /// <param name="position">The position</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            [System.Obsolete("Method is obsolete, use GetWindow(int windowIndex, out StreamingWindow window.Position instead")]
            public CommandStatus GetWindowPosition(int windowIndex, out Rectangle position)
            {
                // This delegates to the three-out overload and discards the source.
                return GetWindow(windowIndex, out position, out string source);
            }

            /// <summary>
            /// Gets the source of a window of this layout
            /// </summary>
            /// <param name="windowIndex">The index of the window</param>
            /// <param name="source">The source</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            [System.Obsolete("Method is obsolete, use GetWindow(int windowIndex, out StreamingWindow window.Source instead")]
            public CommandStatus GetWindowSource(int windowIndex, out string source)
            {
                // This delegates to the three-out overload and discards the position.
                return GetWindow(windowIndex, out Rectangle position, out source);
            }

            /// <summary>
            /// Gets the source and position of a window of this layout
            /// </summary>
            /// <param name="windowIndex">The index of the window</param>
            /// <param name="position">The position</param>
            /// <param name="source">The source</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            [System.Obsolete("This method is obsolete, use GetWindow(int WindowIndex, out Window window) instead")]
            public CommandStatus GetWindow(int windowIndex, out Rectangle position, out string source)
            {
                // Defaults are assigned first, so every early return leaves an empty rectangle and
                // an empty source.
                position = new Rectangle();
                source = string.Empty;

                appliance.CheckConnection();

                string result = appliance.SendCommand("Window \"" + Name + "\" " + windowIndex.ToString());

                string response = Appliance.GetField(result, "Position");
                string[] positionComponents = response.Split(new char[] { ',' }, StringSplitOptions.None);
                // Anything other than exactly four comma-separated parts is treated as
                // InternalError, and position stays an empty rectangle.
                if (positionComponents.Length == 4)
                {
                    try
                    {
                        int x = Convert.ToInt32(positionComponents[0]);
                        int y = Convert.ToInt32(positionComponents[1]);
                        // Position arrives as left,top,right,bottom, and width and height are
                        // derived from it. For example "10,20,110,220" gives x 10, y 20, width 100
                        // and height 200.
                        int width = Convert.ToInt32(positionComponents[2]) - x;
                        int height = Convert.ToInt32(positionComponents[3]) - y;
                        position = new Rectangle(x, y, width, height);
                    }
                    catch
                    {
                        return CommandStatus.InternalError;
                    }
                }
                else
                {
                    return CommandStatus.InternalError;
                }

                source = Appliance.GetField(result, "Source");
                if (source == string.Empty)
                {
                    Appliance.ErrorFromResult(result);
                }

                return CommandStatus.OK;
            }
        }
    }
}
