namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// A class that wraps recording on Nx appliance.
        /// </summary>
        public class Recording
        {
            /// <summary>
            /// Holds only the parent appliance and the recording name. Every operation is forwarded
            /// to the parent keyed by Name, so this object keeps no settings or state of its own.
            /// </summary>
            private Appliance appliance;

            /// <summary>
            /// Initializes a new instance of the <see cref="Recording"/> class.
            /// </summary>
            /// <param name="appliance">Parent <see cref="appliance"/>.</param>
            /// <param name="name">The name of the recording.</param>
            public Recording(Appliance appliance, string name)
            {
                this.Name = name;
                this.appliance = appliance;
            }

            /// <summary>
            /// Name of the recording
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Changes the name of the recording
            /// </summary>
            /// <param name="newName">The new name of the recording</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus Rename(string newName)
            {
                // Every method checks the Recording capability first. Any status other than OK is
                // returned unchanged, and no request reaches the parent's recording methods.
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.Recording);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                return appliance.RenameRecording(Name, newName);
            }

            /// <summary>
            /// Gets the settings of this recording
            /// </summary>
            /// <param name="settings">The settings</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetSettings(out RecordingSettings settings)
            {
                // An out parameter must be set on every return path, so a failed capability check
                // leaves the caller with null settings.
                settings = null;

                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.Recording);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                return appliance.GetRecordingSettings(Name, out settings);
            }

            /// <summary>
            /// Applies recording settings
            /// </summary>
            /// <param name="settings">The recording settings</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus SetSettings(RecordingSettings settings)
            {
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.Recording);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                // The parent takes settings by ref, but that can only rebind this method's own
                // parameter. The caller's variable keeps its reference even if the parent replaces
                // it.
                return appliance.SetRecordingSettings(Name, ref settings);
            }

            /// <summary>
            /// Starts the recording
            /// </summary>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus Start()
            {
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.Recording);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                return appliance.StartRecording(Name);
            }

            /// <summary>
            /// Stops the recording.
            /// </summary>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus Stop()
            {
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.Recording);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                return appliance.StopRecording(Name);
            }
        }
    }
}
