/*
 * Declares the option sets that describe a video source and holds part of the source's state. The
 * nested InactiveStreamAction describes what to show when a stream triggers on detection or
 * inactivity, and GetCommand renders it as a command-line style option. SourceSettings.Equals
 * compares the picture adjustment values and the source's connection, stream, geometry and
 * recovery properties one by one. Reset restores the four picture adjustments.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;

namespace NetworkAPI
{
    public partial class Appliance
    {
        public partial class SourceSettings : IEquatable<SourceSettings>
        {
            #region Public Inner Types
            /// <summary>
            /// Undefined is 0 and the rest are numbered 1 to 3 implicitly, so an unassigned value
            /// reads Undefined.
            /// </summary>
            public enum DecoderType
            { 
                Undefined = 0,
                MJPEG,
                MPEG4,
                H264,
            }
            /// <summary>
            /// Each member is a distinct bit, so filters combine with |: VGA | DVI_HDMI is 0x30,
            /// and a single input is tested with &amp;. DEFAULT has its own bit, 0x80, rather than
            /// 0, so it can be combined with the others, and a value of 0 means no member is set.
            /// </summary>
            [Flags]
            public enum DetectionFilterType
            {
                COMPOSITE = 0x01,
                SVIDEO    = 0x02,
                COMPONENT_SD = 0x04,
                COMPONENT_HD = 0x08,
                VGA          = 0x10,
                DVI_HDMI     = 0x20,
                SDI          = 0x40,

                DEFAULT   = 0x80,
            }
            /// <summary>
            /// Undefined is 0, so a value that was never assigned reads Undefined rather than a
            /// real filtering mode.
            /// </summary>
            public enum FilteringType
            {
                Undefined = 0,
                Bob,
                Weave,
                SingleFieldTop,
                SingleFieldBottom,
                Adaptive
            }
            public enum InputSourceFormat
            {
                Undefined = 0,
                RGB,
                YUV,
            }
            /// <summary>
            /// Numbered 0 to 5 implicitly in declaration order, so inserting or reordering members
            /// changes what any stored number refers to.
            /// </summary>
            public enum ProtocolType
            {
                Undefined = 0,
                Multicast_RTP_UDP,
                Unicast_RDP_UDP,
                Unicast_RTP_RTSP_TCP,
                Unicast_RTP_RTSP_HTTP_TCP,
                Unicasr_RTP_RTSP_HTTPS_TCP
            }
            public enum RenderingModeType
            {
                Undefined = 0,
                Opaque,
                Transparent
            }
            /// <summary>
            /// HDMI comes after SDI and is separate from DVI_HDMI, with its own implicit value of
            /// 7.
            /// </summary>
            public enum SourceConnectionType
            {
                Undefined = 0,
                Composite,
                SVideo,
                Component,
                VGA,
                DVI_HDMI,
                SDI,
                HDMI
            }
            /// <summary>
            /// Implicitly numbered from Undefined at 0 to IPSource at 9, in declaration order.
            /// </summary>
            public enum SourceType
            {
                Undefined = 0,
                Input,
                EdgeDevice,
                RTSP,
                VLC,
                Image,
                Application,
                SourceTouring,
                HTML,
                IPSource
            }
            /// <summary>
            /// Undefined at 0 marks a stream whose state has not been set. Playing, Paused and
            /// Stopped follow as 1 to 3.
            /// </summary>
            public enum StreamState
            {
                Undefined = 0,
                Playing,
                Paused,
                Stopped,
            }
            /// <summary>
            /// Describes the action taken when a stream is inactive. GetCommand turns it into an
            /// option string, and Equals compares all four members.
            /// </summary>
            public class InactiveStreamAction : IEquatable<InactiveStreamAction>
            {
                public enum ActionTrigger
                {
                    Undefined = 0,
                    Detection,
                    Inactivity
                }
                public enum ActionType
                {
                    Undefined = 0,
                    Default,
                    ColorFill,
                    DefaultImage,
                    CustomImage,
                    None
                }
                /// <summary>
                /// Together with Type, this must be set to something other than Undefined before
                /// GetCommand produces any text.
                /// </summary>
                public ActionTrigger Trigger { get; set; }
                public ActionType Type { get; set; }
                /// <summary>
                /// Appended to the command only when Type is ColorFill.
                /// </summary>
                public string ColorFill { get; set; }
                /// <summary>
                /// Appended to the command, inside quotes, only when Type is CustomImage.
                /// </summary>
                public string ImagePath { get; set; }

                /// <summary>
                /// Starts with empty strings, so Equals can call ColorFill.Equals, and with both
                /// enums Undefined, so GetCommand returns an empty string until Trigger and Type
                /// are set.
                /// </summary>
                public InactiveStreamAction()
                {
                    ColorFill = string.Empty;
                    ImagePath = string.Empty;
                    Trigger = ActionTrigger.Undefined;
                    Type = ActionType.Undefined;
                }
                /// <summary>
                /// Copies all four members. The argument must not be null, because its properties
                /// are read without a check.
                /// </summary>
                public InactiveStreamAction(InactiveStreamAction inactiveStreamAction)
                {
                    ColorFill = inactiveStreamAction.ColorFill;
                    ImagePath = inactiveStreamAction.ImagePath;
                    Trigger = inactiveStreamAction.Trigger;
                    Type = inactiveStreamAction.Type;
                }
                public string GetCommand()
                {
                    string command = string.Empty;

                    // If either value is left Undefined, the result is an empty string rather than
                    // a partial option.
                    if (Trigger != ActionTrigger.Undefined)
                    {
                        if (Type != ActionType.Undefined)
                        {
                            switch (Type)
                            {
                                // Default and None carry no extra data: Type Default with Trigger
                                // Detection gives " /IA:Default,Detection".
                                case ActionType.Default:
                                case ActionType.None:
                                    command = new StringBuilder()
                                                    .Append(" /IA:")
                                                    .Append(Type.ToString())
                                                    .Append(",")
                                                    .Append(Trigger.ToString())
                                                    .ToString();
                                    break;
                                // Has the same shape as Default and None. Type DefaultImage with
                                // Trigger Inactivity gives " /IA:DefaultImage,Inactivity".
                                case ActionType.DefaultImage:
                                    command = new StringBuilder()
                                                    .Append(" /IA:")
                                                    .Append(Type.ToString()) 
                                                    .Append(",")
                                                    .Append(Trigger.ToString())
                                                    .ToString();
                                    break;
                                // The colour text is appended as it is: Type ColorFill, Trigger
                                // Inactivity and ColorFill "#FF0000" give "
                                // /IA:ColorFill,Inactivity,#FF0000".
                                case ActionType.ColorFill:
                                    command = new StringBuilder()
                                                    .Append(" /IA:")
                                                    .Append(Type.ToString())
                                                    .Append(",")
                                                    .Append(Trigger.ToString())
                                                    .Append(",")
                                                    .Append(ColorFill)
                                                    .ToString();
                                    break;
                                // The path is wrapped in double quotes: Trigger Detection with
                                // ImagePath C:\img\idle.png gives `
                                // /IA:CustomImage,Detection,"C:\img\idle.png"`.
                                case ActionType.CustomImage:
                                    command = new StringBuilder()
                                                    .Append(" /IA:")
                                                    .Append(Type.ToString())
                                                    .Append(",")
                                                    .Append(Trigger.ToString())
                                                    .Append(",\"")
                                                    .Append(ImagePath)
                                                    .Append("\"")
                                                    .ToString();
                                    break;
                                // Every declared ActionType except Undefined has a case above, so
                                // only a number cast to ActionType outside the declared members
                                // reaches this throw.
                                default:
                                    throw new Exception("Not supported");
                            }
                        }
                    }
                    return command;
                }
                /// <summary>
                /// ColorFill must be non-null here, because its Equals is called directly.
                /// ImagePath uses ==, which accepts null on either side.
                /// </summary>
                public bool Equals(InactiveStreamAction other)
                {
                    return ColorFill.Equals(other.ColorFill) &&
                        Type == other.Type &&
                        Trigger == other.Trigger &&
                        ImagePath == other.ImagePath;
                }
            }
            #endregion
            #region Public Properties
            /// <summary>
            /// An auto-property that is included in SourceSettings.Equals.
            /// </summary>
            public bool MultiCast
            {
                get;
                set;
            }

            /// <summary>
            /// other must not be null. The brightness, contrast, hue and saturation fields are
            /// compared directly, and every property is compared with ==, so strings compare by
            /// value and other members use whatever == means for their type.
            /// </summary>
            public bool Equals(SourceSettings other)
            {
                bool result = brightness == other.brightness &&
                   contrast == other.contrast &&
                   hue == other.hue &&
                   saturation == other.saturation &&
                   Filtering == other.Filtering &&
                   ColorDecimation == other.ColorDecimation &&
                   Type == other.Type &&
                   IPAddress == other.IPAddress &&
                   Port == other.Port &&
                   Decoder == other.Decoder &&
                   Protocol == other.Protocol &&
                   Channel == other.Channel &&
                   Height == other.Height &&
                   Width == other.Width &&
                   Active == other.Active &&
                   ConnectionType == other.ConnectionType &&
                   Format == other.Format &&
                   Interlaced == other.Interlaced &&
                   AudioVolume == other.AudioVolume &&
                   Path == other.Path &&
                   Command == other.Command &&
                   State == other.State &&
                   Rotation == other.Rotation &&
                   DetectionFilter == other.DetectionFilter &&
                   URL == other.URL &&
                   AutoRecovery == other.AutoRecovery &&
                   CaptureOffsets == other.CaptureOffsets &&
                   AttemptDelay == other.AttemptDelay &&
                   RecoveryAttempts == other.RecoveryAttempts &&
                   MultiCast == other.MultiCast;

                return result;
            }
            /// <summary>
            /// Sets brightness, contrast and saturation to 50 and hue to 0. Nothing else is changed
            /// here, so type, connection and stream properties keep their values.
            /// </summary>
            public void Reset()
            {
                brightness = 50;
                contrast = 50;
                hue = 0;
                saturation = 50;
            }
            #endregion
        }
    }
}
