namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// A class that wraps all functionality of an encoder.
        /// </summary>
        public class Encoder
        {
            /// <summary>
            /// Parent appliance. Its capabilities gate every call here, and it carries out the
            /// commands.
            /// </summary>
            private Appliance appliance;

            /// <summary>
            /// Initializes a new instance of the <see cref="Encoder"/> class.
            /// </summary>
            /// <param name="appliance">Parent <see cref="appliance"/>.</param>
            /// <param name="name">The name of the encoder.</param>
            public Encoder(Appliance appliance, string name)
            {
                this.Name = name;
                this.appliance = appliance;
            }

            /// <summary>
            /// Name of the encoder
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Gets the settings of this window
            /// </summary>
            /// <param name="settings">The settings</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus GetSettings(out EncoderSettings settings)
            {
                // Assigned first so the out value is defined, as null, when the capability check
                // fails.
                settings = null;

                // A non-OK capability status is returned unchanged and no command is sent.
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.Encoder);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                return appliance.GetEncoderSettings(Name, out settings);
            }

            /// <summary>
            /// Applies encoder settings   
            /// </summary>
            /// <param name="settings">The encoder settings</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus SetSettings(EncoderSettings settings)
            {
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.Encoder);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                // The caller's variable is not passed by ref. If SetEncoderSettings replaces the
                // object, the caller does not see the replacement.
                return appliance.SetEncoderSettings(Name, ref settings);
            }

            /// <summary>
            /// Changes the name of the encoder
            /// </summary>
            /// <param name="newName">The new name of the encoder</param>
            /// <returns>A <see cref="CommandStatus"/> object indicating the status</returns>
            public CommandStatus Rename(string newName)
            {
                CommandStatus capabilityStatus = this.appliance.capabilities.IsSupported(Capability.Encoder);
                if (capabilityStatus != CommandStatus.OK)
                {
                    return capabilityStatus;
                }

                // Sends the current Name as the old name. Nothing here changes Name, so it keeps
                // its old value after this call.
                return appliance.RenameEncoder(Name, newName);
            }
        }
    }
}
