using System;
using System.Drawing;

namespace NetworkAPI
{
    public partial class Appliance
    {
        /// <summary>
        /// Represents a class that contains a source object's settings.
        /// </summary>
        public partial class SourceSettings : IEquatable<SourceSettings>
        {
            /// <summary>
            /// The setters below clamp these fields, and the copy constructor copies them directly,
            /// so they only ever hold values that have already been clamped.
            /// </summary>
            private int brightness;
            private int contrast;
            private int hue;
            private int saturation;

            /// <summary>
            /// Class constructor.
            /// </summary>
            public SourceSettings()
            {
                // Defaults for a new source. The members not set here keep their type defaults:
                // IPAddress and Channel stay null, and Port, Width, Height, CaptureRate,
                // RenderRate, Rotation and PhaseAdjustment stay 0.
                Type = SourceType.Undefined;
                Active = true;
                Decoder = DecoderType.Undefined;
                Protocol = ProtocolType.Undefined;
                ConnectionType = SourceConnectionType.Undefined;
                Format = InputSourceFormat.Undefined;
                Filtering = FilteringType.Undefined;
                Interlaced = false;

                AudioVolume = 0;

                // Path, Command and URL start empty rather than null, unlike IPAddress and
                // Channel.
                Path = string.Empty;
                Command = string.Empty;
                State = StreamState.Undefined;

                // Brightness, Contrast and Saturation start at 50, the middle of [0,100], and Hue
                // starts at 0, the middle of [-180,180]. These assignments go through the clamping
                // setters.
                Brightness = 50;
                Contrast = 50;
                Hue = 0;
                Saturation = 50;

                RenderingMode = RenderingModeType.Undefined;

                DetectionFilter = DetectionFilterType.DEFAULT;

                InactiveStream = new InactiveStreamAction();

                // A default Point is (0,0), so there is no capture offset.
                CaptureOffsets = new Point();

                URL = string.Empty;

                AutoRecovery = false;
                // The retry values are 1 even though AutoRecovery is off, so turning recovery on
                // gives one attempt with a delay of 1 straight away.
                AttemptDelay = 1;
                RecoveryAttempts = 1;

                MultiCast = false;
            }

            /// <summary>
            /// Copy constructor
            /// </summary>
            /// <param name="settings">The source settings object to copy</param>
            public SourceSettings(SourceSettings settings)
            {
                // This constructor does not chain to the parameterless one. With a null argument
                // every member keeps its type default rather than the defaults above: Active is
                // false, Brightness is 0, and Path and URL are null.
                if (settings == null) return;

                // These copy the backing fields and skip the setters. This is safe only because
                // the source's fields were already clamped.
                this.brightness = settings.brightness;
                this.contrast = settings.contrast;
                this.hue = settings.hue;
                this.saturation = settings.saturation;

                this.Filtering = settings.Filtering;
                this.ColorDecimation = settings.ColorDecimation;
                this.Type = settings.Type;
                this.IPAddress = settings.IPAddress;
                this.Port = settings.Port;
                this.Decoder = settings.Decoder;
                this.Protocol = settings.Protocol;
                this.Channel = settings.Channel;
                this.RenderRate = settings.RenderRate;
                this.CaptureRate = settings.CaptureRate;
                this.Height = settings.Height;
                this.Width = settings.Width;
                this.Active = settings.Active;
                this.ConnectionType = settings.ConnectionType;
                this.Format = settings.Format;
                this.Rotation = settings.Rotation;

                this.Interlaced = settings.Interlaced;

                this.CroppingRectangle = settings.CroppingRectangle;

                this.AudioVolume = settings.AudioVolume;

                this.Path = settings.Path;
                this.Command = settings.Command;
                this.State = settings.State;

                this.RenderingMode = settings.RenderingMode;
                this.DetectionFilter = settings.DetectionFilter;
                this.InactiveStream = settings.InactiveStream;
                this.PhaseAdjustment = settings.PhaseAdjustment;

                // Point is a struct, so building a new one gives the same result as assigning
                // settings.CaptureOffsets.
                CaptureOffsets = new Point(settings.CaptureOffsets.X, settings.CaptureOffsets.Y);

                URL = settings.URL;

                AttemptDelay = settings.AttemptDelay;
                AutoRecovery = settings.AutoRecovery;
                RecoveryAttempts = settings.RecoveryAttempts;

                MultiCast = settings.MultiCast;
            }

            /// <summary>
            /// Gets or sets this source's inactive stream action.
            /// </summary>
            public InactiveStreamAction InactiveStream { get; set; }

            /// <summary>
            /// Gets or sets this source's brightness level.
            /// Range is [0,100]
            /// </summary>
            public int Brightness
            {
                get
                {
                    return brightness;
                }
                set
                {
                    // For example, 150 becomes 100 and -5 becomes 0. Out-of-range input is clamped
                    // and never rejected.
                    brightness = Math.Min(100, Math.Max(0, value));
                }
            }

            /// <summary>
            /// Gets or sets this source's contrast level.
            /// Range is [0,100]
            /// </summary>
            public int Contrast
            {
                get
                {
                    return contrast;
                }
                set
                {
                    contrast = Math.Min(100, Math.Max(0, value));
                }
            }

            /// <summary>
            /// Indicator if input source pixel colors should be decimated (reduced to 16 shades per color channel),
            /// before target conversion.
            /// </summary>
            public bool ColorDecimation { get; set; }

            /// <summary>
            /// Gets or sets this source's hue level.
            /// Range is [-180,180]
            /// </summary>
            public int Hue
            {
                get
                {
                    return hue;
                }
                set
                {
                    // Hue uses a signed range, so -200 becomes -180 and 200 becomes 180.
                    hue = Math.Min(180, Math.Max(-180, value));
                }
            }

            /// <summary>
            /// Gets or sets this source's saturation level.
            /// Range is [0,100]
            /// </summary>
            public int Saturation
            {
                get
                {
                    return saturation;
                }
                set
                {
                    saturation = Math.Min(100, Math.Max(0, value));
                }
            }

            /// <summary>
            /// Gets or sets this source's rotation amount, in degrees.
            /// </summary>
            public int Rotation { get; set; }

            /// <summary>
            /// Gets or sets this source's type of NetworkAPI source.
            /// </summary>
            public SourceType Type { get; set; }

            /// <summary>
            /// Gets or sets this source's filtering type.
            /// </summary>
            public FilteringType Filtering { get; set; }

            /// <summary>
            /// Gets or sets this input source's rendering mode.
            /// </summary>
            public RenderingModeType RenderingMode { get; set; }

            /// <summary>
            /// Gets or sets the indicator for source capture interlace.
            /// </summary>
            public bool Interlaced { get; set; }



            /// <summary>
            /// Gets or sets this source's width.
            /// </summary>
            public int Width { get; set; }

            /// <summary>
            /// Gets or sets this source's height.
            /// </summary>
            public int Height { get; set; }

            /// <summary>
            /// Gets or sets this source's capture rate.
            /// </summary>
            public int CaptureRate { get; set; }

            /// <summary>
            /// Gets or sets this source's rendering rate.
            /// </summary>
            public int RenderRate { get; set; }

            /// <summary>
            /// Gets or sets this source's decoder.
            /// </summary>
            public DecoderType Decoder { get; set; }

            /// <summary>
            /// Gets or sets this source's protocol.
            /// </summary>
            public ProtocolType Protocol { get; set; }

            /// <summary>
            /// Gets or sets this source's channel.
            /// </summary>
            public string Channel { get; set; }

            /// <summary>
            /// Gets or sets this source's IP address.
            /// </summary>
            public string IPAddress { get; set; }

            /// <summary>
            /// Gets or sets this source's port.
            /// </summary>
            public int Port { get; set; }

            /// <summary>
            /// Gets or sets this source's active/inactive state.
            /// </summary>
            public bool Active { get; set; }

            /// <summary>
            /// Gets or sets this source's connection type.
            /// </summary>
            public SourceConnectionType ConnectionType { get; set; }

            /// <summary>
            /// Gets or sets this source's DVI input format.
            /// </summary>
            public InputSourceFormat Format { get; set; }

            /// <summary>
            /// Gets or sets this source's cropping Rectangle.
            /// </summary>
            public Rectangle CroppingRectangle { get; set; }

            /// <summary>
            /// Gets or sets the audio volume of the VLC source.
            /// Range is [0,100]
            /// </summary>
            public int AudioVolume { get; set; }

            /// <summary>
            /// Gets or sets the path of this source.
            /// Used for VLC, local file.
            /// </summary>
            public string Path { get; set; }

            /// <summary>
            /// Defaults to empty in the parameterless constructor and is copied by the copy
            /// constructor.
            /// </summary>
            public string URL { get; set; }

            /// <summary>
            /// Gets or sets the command of this source.
            /// Used for local application.
            /// </summary>
            public string Command { get; set; }

            /// <summary>
            /// Gets or sets the playback state of this VLC source.
            /// </summary>
            public StreamState State { get; set; }

            /// <summary>
            /// Gets or sets the video detection filtering of the input.
            /// </summary>
            public DetectionFilterType DetectionFilter { get; set; }

            /// <summary>
            /// Phase adjustment in 1/16ths of a pixel for SOG sources.
            /// Valid range is 0 - 15.
            /// </summary>
            public byte PhaseAdjustment { get; set; }

            /// <summary>
            /// Gets or sets capture offsets within the source input signature.
            /// </summary>
            public Point CaptureOffsets { get; set; }

            /// <summary>
            /// Gets or sets whether this source recovers automatically.
            /// </summary>
            public bool AutoRecovery { get; set; }

            /// <summary>
            /// Gets or sets the number of recovery attempts.
            /// </summary>
            public int RecoveryAttempts { get; set; }

            /// <summary>
            /// Gets or sets the delay between recovery attempts.
            /// </summary>
            public int AttemptDelay { get; set; }
        }
    }
}
