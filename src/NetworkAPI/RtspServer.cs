namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// A class that wraps all functionality of an rtsp server.
        /// </summary>
        public class RtspServer
        {
            /// <summary>
            /// Thin wrapper that keeps the parent appliance and the server name. Each call is
            /// forwarded to the parent with Name as the key.
            /// </summary>
            private Appliance appliance;

            /// <summary>
            /// Initializes a new instance of the <see cref="RtspServer"/> class.
            /// </summary>
            /// <param name="appliance">Parent <see cref="appliance"/>.</param>
            /// <param name="name">The name of the rtsp server.</param>
            public RtspServer(Appliance appliance, string name)
            {
                this.Name = name;
                this.appliance = appliance;
            }

            /// <summary>
            /// Name of the rtsp server
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Changes the name of the RTSP server
            /// </summary>
            /// <param name="newName">The new name of the rtsp server</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus Rename(string newName)
            {
                // Each method first asks whether the appliance supports RTSPServer. A non-OK
                // status is passed back as is, and the parent's RTSP method is not called.
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.RTSPServer);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                return appliance.RenameRtspServer(Name, newName);
            }

            /// <summary>
            /// Gets the settings of this window
            /// </summary>
            /// <param name="settings">The settings</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetSettings(out RtspServerSettings settings)
            {
                // This is set before the capability check because out parameters must be assigned
                // on every return path. Callers get null whenever the status is not OK.
                settings = null;
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.RTSPServer);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                return appliance.GetRtspServerSettings(Name, out settings);
            }

            /// <summary>
            /// Applies rtsp server settings
            /// </summary>
            /// <param name="settings">The rtsp server settings</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus SetSettings(RtspServerSettings settings)
            {
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.RTSPServer);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                // Passing by ref lets the parent rebind only this local parameter, never the
                // caller's variable.
                return appliance.SetRtspServerSettings(Name, ref settings);
            }

            /// <summary>
            /// Starts the RTSP server
            /// </summary>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus Start()
            {
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.RTSPServer);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                return appliance.StartRtspServer(Name);
            }

            /// <summary>
            /// Stops the RTSP server
            /// </summary>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus Stop()
            {
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.RTSPServer);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                return appliance.StopRtspServer(Name);
            }
        }
    }
}
