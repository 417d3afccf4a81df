/*
 * Declares the enumerations nested in the partial Appliance class, so callers name them as
 * Appliance.CommandStatus, Appliance.Capability and so on. ConnectionType picks the medium to the
 * device, CommandStatus carries the outcome of a Network API command, and Capability names
 * commands and their options, grouped under comment headings. The other enums give values for key
 * events, overlay alignment, blending, overlay background, video borders and scaling filters. No
 * member has an explicit value, so each enum numbers its members from 0 in declaration order.
 * Inserting or reordering members therefore changes the number of every member after it.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System.Drawing;
using NetAPIClientForServiceStack;

namespace NetworkAPI
{
    /// <summary>
    /// Connection to the SELRAFEN device
    /// </summary>
    public partial class Appliance
    {
        /// <summary>
        /// Connection medium to the SELRAFEN device
        /// </summary>
        public enum ConnectionType
        {
            /// <summary>
            /// Telnet is 0, so an unassigned ConnectionType field or default(ConnectionType) reads
            /// as Telnet.
            /// </summary>
            Telnet,
            RS232,
            /// <summary>
            /// HTTPs is 2; the trailing comma lets a member be appended without editing this line.
            /// </summary>
            HTTPs,
        }

        /// <summary>
        /// Return status for Network API commands
        /// </summary>
        public enum CommandStatus
        {
            /// <summary>
            /// OK is 0, so default(CommandStatus) and an unassigned status field both read as
            /// success. Keeping OK first keeps a zero value meaning success.
            /// </summary>
            OK,
            InvalidPassword,
            UnableToConnect,
            InvalidParameters,
            InvalidIndex,
            InternalError,
            NotFound,
            AlreadyStarted,
            AlreadyStopped,
            InvalidCommand,
            InvalidIP,
            /// <summary>
            /// Unsupported (11) is a different member from NotSupported (21) and NotSupportedOnAll
            /// (22), so a test against one of them does not match the others.
            /// </summary>
            Unsupported,
            UnsupportedLayout,
            UnsupportedMode,
            AlreadyExist,
            Blocked,
            InvalidImage,
            NoWindow,
            InvalidSource,
            NoImages,
            NeedReboot,
            NotSupported,
            NotSupportedOnAll,
            /// <summary>
            /// UnknownError is 23 but is not the last member, since NotStarted follows at 24. It
            /// cannot serve as an upper bound of the enum's values.
            /// </summary>
            UnknownError,
            NotStarted,
            UnableToStart,
            ConnectionCanceled,
            InvalidPath,
            InvalidIPV4Format,
            /// <summary>
            /// From InvalidEncoderType (29) to MulticastAddressError (63), the members name
            /// failures of encoder, stream, RTSP and recording settings. This matches the Encoder,
            /// RTSPServer and Recording members that close Capability.
            /// </summary>
            InvalidEncoderType,
            RegionError,
            FrameSizeError,
            ChromaSubSamplingError,
            RateControlModeError,
            TargetBitRateError,
            MaxBitRateError,
            FrameRateError,
            BitDepthError,
            QuantizationError,
            ProfileError,
            GOPError,
            InvalidName,
            ShowCursorError,
            EncoderNotFound,
            EncoderError,
            StreamCreationError,
            SuffixError,
            BasePortError,
            RTSPPortError,
            /// <summary>
            /// InvalidSuffix (49), SuffixError (46) and SuffixAlreadyExists (52) are three separate
            /// values, so code that handles suffix failures must check each one.
            /// </summary>
            InvalidSuffix,
            InvalidRouting,
            MCTTLError,
            SuffixAlreadyExists,
            RTSPStartFailed,
            FilePathError,
            FileNameError,
            FileFormatError,
            UsernameError,
            PasswordError,
            FileDestinationAlreadyExists,
            FileSplitLengthError,
            RecordingCreationError,
            RecordingStartFailed,
            /// <summary>
            /// MulticastAddressError is the last member, at 63. Adding new statuses here at the end
            /// leaves every existing value unchanged.
            /// </summary>
            MulticastAddressError,
        }

        // Possible Network API commands
        // -----------------------------
        public enum Capability
        {
            // Source commands
            // ---------------
            Source_Input_ColorDecimation,
            /// <summary>
            /// Source_Input_ColorDecimation, just above, is 0, so Source_Input_Filtering is 1.
            /// Numbering runs through this block to Source_IPSource_Cropping at 43.
            /// </summary>
            Source_Input_Filtering,
            Source_Input_Cropping,
            Source_Input_Brightness,
            Source_Input_Contrast,
            Source_Input_Hue,
            Source_Input_Saturation,
            Source_Input_Rotation,
            Source_Input_AutoDetection,
            Source_Input_InactiveAction,
            Source_Input_PhaseAdjustment,
            Source_Input_DetectionFilters,
            Source_Input_CaptureOffsets,
            Source_Input_ForceNoCopyProtect,
            Source_Input_Prescale,
            Source_Input_Format,
            Source_Input_Interlaced,
            Source_VLC_Path,
            Source_VLC_Cropping,
            Source_VLC_Brightness,
            Source_VLC_Contrast,
            Source_VLC_Hue,
            Source_VLC_Saturation,
            Source_VLC_AudioVolume,
            Source_VLC_State,
            Source_VLC_VideoFormat,
            Source_Application_Command,
            Source_Image_Path,
            Source_Image_Cropping,
            Source_HTML_Path,
            Source_HTML_Cropping,
            Source_HTML_RenderSize,
            Source_HTML_RenderMode,
            Source_IPSource_Brightness,
            Source_IPSource_Contrast,
            Source_IPSource_Hue,
            Source_IPSource_Saturation,
            Source_IPSource_Rotation,
            Source_IPSource_URL,
            Source_IPSource_AutoRecovery,
            Source_IPSource_AutoRecoveryAttempts,
            Source_IPSource_AutoRecoveryDelay,
            Source_IPSource_MultiCast,
            Source_IPSource_Cropping,

            // Appliance commands
            // ------------------
            NetInfo,
            /// <summary>
            /// The headings are comments only and do not restart numbering. NetInfo continues at 44
            /// and NetSetup_AutoIP is 45.
            /// </summary>
            NetSetup_AutoIP,
            NetSetup_AutoDns,
            NetSetup_IPAddress,
            NetSetup_SubNetMask,
            NetSetup_Gateway,
            NetSetup_DNS,
            NetSetup_Host,
            NetSetup_Domain,
            Output,
            OutputLayouts,
            MonitorPosition,
            Modes,
            OutputLayout_Bezel,
            Mode_ColorDecimation,
            Mode_TenBitMode,

            // Output commands
            // ---------------
            Source,
            /// <summary>
            /// Source is 60 and Source_Input is 61. The Source_Input_* option names sit much
            /// earlier, at 0 to 16, so a parent command and its options are not adjacent in value.
            /// </summary>
            Source_Input,
            Source_VLC,
            Source_Application,
            Source_Image,
            Source_HTML,
            Source_IPSource,
            SourcePreview,
            Source_TextOverlay,
            Source_TextOverlay_Alignment,
            Source_TextOverlay_TextColor,
            Source_TextOverlay_BackgroundMode,
            Source_TextOverlay_BackgroundColor,
            Source_TextOverlay_FaceName,
            Source_TextOverlay_FontSize,
            Source_TextOverlay_ProportionalMode,
            Source_TextOverlay_ScrollSpeed,
            Source_TextOverlay_Blink,
            Source_TextOverlay_BlendingType,
            /// <summary>
            /// Text overlays list Default, Solid, Alpha and DstColorKey as blending options. Image
            /// overlays, below, list Solid, Alpha, the source colour-key variants and DstColorKey
            /// instead.
            /// </summary>
            Source_TextOverlay_BlendingType_Default,
            Source_TextOverlay_BlendingType_Solid,
            Source_TextOverlay_BlendingType_Alpha,
            Source_TextOverlay_BlendingType_DstColorKey,
            Source_TextOverlay_DstColorKey,
            Source_ImageOverlay,
            Source_ImageOverlay_x,
            Source_ImageOverlay_y,
            Source_ImageOverlay_BlendingType,
            /// <summary>
            /// The BlendingType enum further down has no Range members. The SrcColorKeyRange names
            /// here therefore have no same-named counterpart there.
            /// </summary>
            Source_ImageOverlay_BlendingType_Solid,
            Source_ImageOverlay_BlendingType_Alpha,
            Source_ImageOverlay_BlendingType_SrcColorKey,
            Source_ImageOverlay_BlendingType_SrcColorKeyRange,
            Source_ImageOverlay_BlendingType_SrcColorKeyAlpha,
            Source_ImageOverlay_BlendingType_SrcColorKeyRangeAlpha,
            Source_ImageOverlay_BlendingType_DstColorKey,
            Source_ImageOverlay_InverseSCKFlag,
            Source_ImageOverlay_DstColorKey,
            Window_TextOverlay,
            Window_TextOverlay_Alignment,
            Window_TextOverlay_TextColor,
            Window_TextOverlay_BackgroundMode,
            Window_TextOverlay_BackgroundColor,
            Window_TextOverlay_FaceName,
            Window_TextOverlay_FontSize,
            Window_TextOverlay_ProportionalMode,
            Window_TextOverlay_ScrollSpeed,
            Window_TextOverlay_Blink,
            Window_TextOverlay_BlendingType,
            Window_TextOverlay_BlendingType_Default,
            Window_TextOverlay_BlendingType_Solid,
            Window_TextOverlay_BlendingType_Alpha,
            Window_TextOverlay_BlendingType_DstColorKey,
            Window_TextOverlay_InverseSourceColorKeyFlag,
            Window_ImageOverlay,
            Window_ImageOverlay_x,
            Window_ImageOverlay_y,
            Window_ImageOverlay_BlendingType,
            Window_ImageOverlay_BlendingType_Solid,
            Window_ImageOverlay_BlendingType_Alpha,
            Window_ImageOverlay_BlendingType_SrcColorKey,
            Window_ImageOverlay_BlendingType_SrcColorKeyRange,
            Window_ImageOverlay_BlendingType_SrcColorKeyAlpha,
            Window_ImageOverlay_BlendingType_SrcColorKeyRangeAlpha,
            Window_ImageOverlay_BlendingType_DstColorKey,
            Window_ImageOverlay_InverseSCKFlag,
            Window_ImageOverlay_DstColorKey,
            Transition_Position,
            Transition_Source,
            Transition_Crop,
            Transition_GeometryPosition,
            Transition_GeometryCenter,
            Transition_GeometryAngle,
            Transition_Zindex,
            Transition_Alpha,
            Transition_Brightness,
            Transition_Contrast,
            Transition_Hue,
            Transition_Saturation,
            Transition_AutoDelete,
            Transition_StartAfter,
            Transition_SuspendAutostart,
            Transition_ResumeAutostart,
            SourceClientData,
            WindowClientData,
            LayoutClientData,
            ControllerClientData,
            LayoutColor,
            LayoutImage,
            /// <summary>
            /// Layout images list no DstColorKey option and no Default option, unlike the window
            /// and overlay blending groups.
            /// </summary>
            LayoutImage_BlendingType,
            LayoutImage_BlendingType_Solid,
            LayoutImage_BlendingType_Alpha,
            LayoutImage_BlendingType_SrcColorKey,
            LayoutImage_BlendingType_SrcColorKeyRange,
            LayoutImage_BlendingType_SrcColorKeyAlpha,
            LayoutImage_BlendingType_SrcColorKeyRangeAlpha,
            LayoutImage_InverseSourceColorKeyFlag,
            Layout_DateTime,
            /// <summary>
            /// ImageType_BMP, ImageType_JPG and ImageType_PNG are three separate members, one per
            /// image format name.
            /// </summary>
            ImageType_BMP,
            ImageType_JPG,
            ImageType_PNG,
            Window_Position,
            Window_Source,
            Window_Caption,
            Window_Zindex,
            Window_BackgroundColor,
            Window_BlendingType,
            Window_BlendingType_Alpha,
            Window_BlendingType_SrcColorKey,
            Window_BlendingType_SrcColorKeyRange,
            Window_BlendingType_SrcColorKeyAlpha,
            Window_BlendingType_SrcColorKeyRangeAlpha,
            Window_BlendingType_DstColorKey,
            Window_InverseSourceColorKeyFlag,
            Window_Filtering,
            /// <summary>
            /// The six Window_Filtering_* names follow the ScalingFiltering members in the same
            /// order, but their values differ. Window_Filtering_Nearest is 174 while
            /// ScalingFiltering.Nearest is 0, so converting between the two needs a name or switch
            /// mapping, not a cast.
            /// </summary>
            Window_Filtering_Nearest,
            Window_Filtering_Bilinear,
            Window_Filtering_Constant,
            Window_Filtering_Gaussian,
            Window_Filtering_Pyramidal,
            Window_Filtering_Anisotropic,
            Window_GeometryPosition,
            Window_GeometryCenter,
            Window_GeometryAngle,
            Window_Brightness,
            Window_Contrast,
            Window_Hue,
            Window_Saturation,
            WindowBorders,
            /// <summary>
            /// WindowBorders_Type_None, Solid and Bumped mirror VideoBorder None, Solid and Bumped
            /// by name. Here None is 188, whereas VideoBorder.None is 0.
            /// </summary>
            WindowBorders_Type_None,
            WindowBorders_Type_Solid,
            WindowBorders_Type_Bumped,
            WindowBordersOverride,
            WindowBorders_Negative,
            CustomFields,
            Shutdown,
            Reboot,
            Keyboard,
            Mouse,
            Focus,
            GetInstalledApps,
            Dir,
            /// <summary>
            /// The five Proxy_* members are distinct values from 201 to 205.
            /// </summary>
            Proxy_Auto,
            Proxy_ConfigFile,
            Proxy_ProxyServer,
            Proxy_Credentials,
            Proxy_Clear,
            Password,
            FaceNames,
            Images,
            SELRAFENDevice,
            CopyDatabase,
            DateTime,
            Scheduler_Window,
            Scheduler_Layout,
            Scheduler_Control,
            /// <summary>
            /// The Start_* members run from 215 (Start_NoBackground) to 221 (Start_NoIPAsync).
            /// </summary>
            Start_NoBackground,
            Start_WindowsAlwaysOnTop,
            Start_NoWindowsFrame,
            Start_StaticCapture,
            Start_ShowID,
            Start_NoLayout,
            Start_NoIPAsync,

            /// <summary>
            /// Encoder, RTSPServer and Recording are the last three members, with values 222, 223
            /// and 224. Recording has no trailing comma, so appending after it means editing that
            /// line.
            /// </summary>
            Encoder,
            RTSPServer,
            Recording
        }

        /// <summary>
        /// Keyboard event
        /// </summary>
        public enum KeyState
        {
            /// <summary>
            /// Down is 0 and Up is 1, so default(KeyState) is Down.
            /// </summary>
            Down,                           /// <summary>Key down event</summary>
            Up                              /// <summary>Key up event</summary>
        }

        /// <summary>
        /// Horizontal and vertical alignment for an overlay
        /// </summary>
        public enum OverlayAlignment
        {
            /// <summary>
            /// The nine members run row by row, top to bottom and left to right within each row.
            /// For any value, value / 3 gives the row and value % 3 the column; for example,
            /// BottomCenter is 7, giving row 2 and column 1.
            /// </summary>
            TopLeft,
            TopCenter,
            TopRight,
            MiddleLeft,
            MiddleCenter,
            MiddleRight,
            BottomLeft,
            BottomCenter,
            BottomRight,
        }

        public enum BlendingType
        {
            /// <summary>
            /// Undefined is 0 and therefore the default, and it is distinct from Default, which is
            /// 1. An unassigned BlendingType reads as Undefined, not Default.
            /// </summary>
            Undefined,
            Default,
            Solid,
            Alpha,
            SrcColorKey,
            SrcColorKeyAlpha,
            DstColorKey,
        }

        /// <summary>
        /// BackgroundMode has three values: Transparent (0), Opaque (1) and OpaqueFullWidth (2).
        /// </summary>
        public enum BackgroundMode
        {
            /// <summary>
            /// Transparent is 0 and therefore the default background mode.
            /// </summary>
            Transparent,
            Opaque,
            OpaqueFullWidth,
        }

        public enum VideoBorder
        {
            /// <summary>
            /// None is 0, so an unassigned VideoBorder means no border.
            /// </summary>
            None,
            Solid,
            Bumped,
        }

        /// <summary>
        /// Filtering scaling
        /// </summary>
        public enum ScalingFiltering
        {
            /// <summary>
            /// ScalingFiltering runs from Nearest at 0 to Anisotropic at 5. The default, when
            /// nothing is set, is Nearest.
            /// </summary>
            Nearest,
            Bilinear,
            Constant,
            Gaussian,
            Pyramidal,
            Anisotropic,
        }
    }
}
