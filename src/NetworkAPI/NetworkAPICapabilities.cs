/*
 * Answers whether an appliance supports a feature by looking up capability names in a list filled
 * once at construction. The list comes either from the appliance's own report or, when that
 * request fails, from a list generated for its API level. IsSupported is the lookup every other
 * member builds on and yields OK, Unsupported or UnableToConnect. The grouped properties and
 * per-source-type methods need every capability they name for OK. Since a disconnected instance
 * answers UnableToConnect for every capability, each probes one representative capability to tell
 * a lost connection from a missing feature. Connection state is a snapshot taken at construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace NetworkAPI
{
    public partial class Appliance
    {
        public class NetworkAPICapabilities
        {
            /// <summary>
            /// List of capabilities, either retrieved from the connected appliance or generated for its API level.
            /// </summary>
            List<string> capabilities;

            /// <summary>
            /// Bool showing whether the appliance reported its capabilities itself, i.e. false is given whenever
            /// the capabilities list has been generated for the appliance's API level.
            /// </summary>
            bool supported;
            /// <summary>
            /// Connection state copied from the appliance in the constructor and never updated
            /// afterwards. While it is false, IsSupported answers UnableToConnect for every
            /// capability, whatever the list holds.
            /// </summary>
            bool applianceConnected;

            /// <summary>
            /// Leaves the instance not connected with an empty list, so IsSupported returns
            /// UnableToConnect for any capability.
            /// </summary>
            public NetworkAPICapabilities()
            {
                capabilities = new List<string>();
                supported = false;
                applianceConnected = false;
            }
            /// <summary>
            /// Constructor passed a connected appliance. Checks if the Capabilities subcommand is supported, filling the capabilities list and setting supported
            /// appropriately. Otherwise calls GetAPILevelCapabilities to generate a list of well known capabilities for the appliance's API level, and sets
            /// 'supported' to false
            /// </summary>
            /// <param name="appliance">Connected appliance</param>
            public NetworkAPICapabilities(Appliance appliance)
            {
                applianceConnected = appliance.IsConnected;
                // When this call reports OK, the appliance's own list is kept and Supported
                // becomes true. Any other status switches to the API-level list and leaves
                // Supported false.
                CommandStatus status = appliance.GetCapabilities(out this.capabilities);
                if (status == CommandStatus.OK)
                {
                    supported = true;
                }
                else
                {
                    supported = false;
                    // The fallback list is filled even when the appliance is not connected. In
                    // that case IsSupported never consults it, because applianceConnected is
                    // false.
                    appliance.GetAPILevelCapabilities(out this.capabilities);
                }

            }

            /// <summary>
            /// True only when the list came from the appliance's own report rather than the
            /// API-level fallback.
            /// </summary>
            public bool Supported
            {
                get { return supported; }
            }

            /// <summary>
            /// OK only when all three scheduler capabilities are present. On any miss, only the
            /// window capability is rechecked for UnableToConnect; that one check is enough because
            /// a disconnected instance returns that status for every capability.
            /// </summary>
            public CommandStatus IsSupported_Base_Scheduler
            {
                get
                {
                    if (IsSupported(Capability.Scheduler_Window) != CommandStatus.OK ||
                        IsSupported(Capability.Scheduler_Layout) != CommandStatus.OK ||
                        IsSupported(Capability.Scheduler_Control) != CommandStatus.OK)
                    {
                        // Check if connection failed everywhere..
                        if (IsSupported(Capability.Scheduler_Window) == CommandStatus.UnableToConnect)
                            return CommandStatus.UnableToConnect;
                        // ..if not then they must be unsupported..
                        return CommandStatus.Unsupported;
                    }
                    return CommandStatus.OK;
                }
            }

            /// <summary>
            /// Requires all four window color adjustments: brightness, contrast, hue and
            /// saturation. If brightness, contrast and hue are present but saturation is absent,
            /// the result is still Unsupported.
            /// </summary>
            public CommandStatus IsSupported_WindowProcamps
            {
                get
                {
                    if (IsSupported(Capability.Window_Brightness) == CommandStatus.OK &&
                        IsSupported(Capability.Window_Contrast) == CommandStatus.OK &&
                        IsSupported(Capability.Window_Hue) == CommandStatus.OK &&
                        IsSupported(Capability.Window_Saturation) == CommandStatus.OK)
                    {
                        return CommandStatus.OK;
                    }
                    else
                    {
                        // Check if connection failed..
                        if (IsSupported(Capability.Window_Brightness) == CommandStatus.UnableToConnect)
                            return CommandStatus.UnableToConnect;
                        // ..if not then they must be unsupported..
                        return CommandStatus.Unsupported;
                    }
                }
            }

            /// <summary>
            /// Requires client data support on sources, windows, layouts and controllers together;
            /// a single missing kind makes the whole group Unsupported.
            /// </summary>
            public CommandStatus IsSupported_ClientData
            {
                get
                {
                    if (IsSupported(Capability.SourceClientData) == CommandStatus.OK &&
                        IsSupported(Capability.WindowClientData) == CommandStatus.OK &&
                        IsSupported(Capability.LayoutClientData) == CommandStatus.OK &&
                        IsSupported(Capability.ControllerClientData) == CommandStatus.OK)
                    {
                        return CommandStatus.OK;
                    }
                    else
                    {
                        // Check if connection failed..
                        if (IsSupported(Capability.SourceClientData) == CommandStatus.UnableToConnect)
                            return CommandStatus.UnableToConnect;
                        // ..if not then they must be unsupported..
                        return CommandStatus.Unsupported;
                    }
                }
            }

            /// <summary>
            /// Needs all six blending-type capabilities, covering windows, layout images, and the
            /// image and text overlays of both windows and sources.
            /// </summary>
            public CommandStatus IsSupported_Blending
            {
                get
                {
                    if (IsSupported(Capability.Window_BlendingType) == CommandStatus.OK &&
                        IsSupported(Capability.LayoutImage_BlendingType) == CommandStatus.OK &&
                        IsSupported(Capability.Window_ImageOverlay_BlendingType) == CommandStatus.OK &&
                        IsSupported(Capability.Window_TextOverlay_BlendingType) == CommandStatus.OK &&
                        IsSupported(Capability.Source_ImageOverlay_BlendingType) == CommandStatus.OK &&
                        IsSupported(Capability.Source_TextOverlay_BlendingType) == CommandStatus.OK)
                    {
                        return CommandStatus.OK;
                    }
                    else
                    {
                        // Check if connection failed..
                        if (IsSupported(Capability.Window_BlendingType) == CommandStatus.UnableToConnect)
                            return CommandStatus.UnableToConnect;
                        // ..if not then they must be unsupported..
                        return CommandStatus.Unsupported;
                    }
                }
            }

            /// <summary>
            /// Image overlay support is inferred from the blending-type capabilities of window and
            /// source image overlays, and both must be present.
            /// </summary>
            public CommandStatus IsSupported_ImageOverlay
            {
                get
                {
                    if (IsSupported(Capability.Window_ImageOverlay_BlendingType) == CommandStatus.OK &&
                        IsSupported(Capability.Source_ImageOverlay_BlendingType) == CommandStatus.OK)
                    {
                        return CommandStatus.OK;
                    }
                    else
                    {
                        // Check if connection failed..
                        if (IsSupported(Capability.Window_ImageOverlay_BlendingType) == CommandStatus.UnableToConnect)
                            return CommandStatus.UnableToConnect;
                        // ..if not then they must be unsupported..
                        return CommandStatus.Unsupported;
                    }
                }
            }

            /// <summary>
            /// Matches the enum member's name against each listed string, ignoring case under
            /// invariant culture rules, so Capability.Window_Hue matches a reported "window_hue" or
            /// "WINDOW_HUE". The connection check comes first, so when the snapshot says
            /// disconnected the list is never searched. Duplicate entries make no difference, since
            /// only existence is tested.
            /// </summary>
            public CommandStatus IsSupported(Capability targetCapability)
            {
                if (applianceConnected == false)
                    return CommandStatus.UnableToConnect;

                if (capabilities.Exists(s => s.Equals(targetCapability.ToString(), System.StringComparison.InvariantCultureIgnoreCase)))
                {
                    return CommandStatus.OK;
                }
                else
                {
                    return CommandStatus.Unsupported;
                }
            }

            /// <summary>
            /// Picks the four color-adjustment capabilities that belong to the VLC, IPSource or
            /// Input source type and needs all four for OK. Any other source type returns
            /// Unsupported straight away, without the connection check the three handled types get.
            /// </summary>
            public CommandStatus IsSupported_Source_Procamps(SourceSettings.SourceType sourceType)
            {
                if (sourceType == SourceSettings.SourceType.VLC)
                {
                    if (IsSupported(Capability.Source_VLC_Brightness) == CommandStatus.OK &&
                        IsSupported(Capability.Source_VLC_Contrast) == CommandStatus.OK &&
                        IsSupported(Capability.Source_VLC_Hue) == CommandStatus.OK &&
                        IsSupported(Capability.Source_VLC_Saturation) == CommandStatus.OK)
                    {
                        return CommandStatus.OK;
                    }
                    else
                    {
                        // Check if connection failed..
                        if (IsSupported(Capability.Source_VLC_Brightness) == CommandStatus.UnableToConnect)
                            return CommandStatus.UnableToConnect;
                        // ..if not then they must be unsupported..
                        return CommandStatus.Unsupported;
                    }
                }
                else if (sourceType == SourceSettings.SourceType.IPSource)
                {
                    if (IsSupported(Capability.Source_IPSource_Brightness) == CommandStatus.OK &&
                        IsSupported(Capability.Source_IPSource_Contrast) == CommandStatus.OK &&
                        IsSupported(Capability.Source_IPSource_Hue) == CommandStatus.OK &&
                        IsSupported(Capability.Source_IPSource_Saturation) == CommandStatus.OK)
                    {
                        return CommandStatus.OK;
                    }
                    else
                    {
                        // Check if connection failed..
                        if (IsSupported(Capability.Source_IPSource_Brightness) == CommandStatus.UnableToConnect)
                            return CommandStatus.UnableToConnect;
                        // ..if not then they must be unsupported..
                        return CommandStatus.Unsupported;
                    }
                }
                else if (sourceType == SourceSettings.SourceType.Input)
                {
                    if (IsSupported(Capability.Source_Input_Brightness) == CommandStatus.OK &&
                        IsSupported(Capability.Source_Input_Contrast) == CommandStatus.OK &&
                        IsSupported(Capability.Source_Input_Hue) == CommandStatus.OK &&
                        IsSupported(Capability.Source_Input_Saturation) == CommandStatus.OK)
                    {
                        return CommandStatus.OK;
                    }
                    else
                    {
                        // Check if connection failed..
                        if (IsSupported(Capability.Source_Input_Brightness) == CommandStatus.UnableToConnect)
                            return CommandStatus.UnableToConnect;
                        // ..if not then they must be unsupported..
                        return CommandStatus.Unsupported;
                    }
                }
                else
                {
                    return CommandStatus.Unsupported;
                }

            }

            /// <summary>
            /// Source types other than VLC, Input and IPSource return Unsupported before any
            /// lookup, so they never report UnableToConnect. For the handled types only the
            /// capability matching the given type counts: Input with Source_Input_Brightness
            /// present gives OK even if Source_VLC_Brightness is absent. On a miss the connection
            /// probe uses the VLC capability whatever the type, which works because a disconnected
            /// instance reports UnableToConnect for all of them.
            /// </summary>
            public CommandStatus IsSupported_SourceBrightness(SourceSettings.SourceType sourceType)
            {
                if ((sourceType != SourceSettings.SourceType.VLC) && (sourceType != SourceSettings.SourceType.Input) && sourceType != SourceSettings.SourceType.IPSource)
                    return CommandStatus.Unsupported;

                if ((sourceType == SourceSettings.SourceType.VLC && IsSupported(Capability.Source_VLC_Brightness) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.Input && IsSupported(Capability.Source_Input_Brightness) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.IPSource && IsSupported(Capability.Source_IPSource_Brightness) == CommandStatus.OK))
                {
                    return CommandStatus.OK;
                }
                else
                {
                    // Check if connection failed..
                    if (IsSupported(Capability.Source_VLC_Brightness) == CommandStatus.UnableToConnect)
                        return CommandStatus.UnableToConnect;
                    // ..if not then they must be unsupported..
                    return CommandStatus.Unsupported;
                }
            }

            /// <summary>
            /// Same structure as the brightness check, applied to the contrast capability of VLC,
            /// Input and IPSource sources, with the VLC capability used as the connection probe.
            /// </summary>
            public CommandStatus IsSupported_SourceContrast(SourceSettings.SourceType sourceType)
            {
                if ((sourceType != SourceSettings.SourceType.VLC) && (sourceType != SourceSettings.SourceType.Input) && sourceType != SourceSettings.SourceType.IPSource)
                    return CommandStatus.Unsupported;

                if ((sourceType == SourceSettings.SourceType.VLC && IsSupported(Capability.Source_VLC_Contrast) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.Input && IsSupported(Capability.Source_Input_Contrast) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.IPSource && IsSupported(Capability.Source_IPSource_Contrast) == CommandStatus.OK))
                {
                    return CommandStatus.OK;
                }
                else
                {
                    // Check if connection failed..
                    if (IsSupported(Capability.Source_VLC_Contrast) == CommandStatus.UnableToConnect)
                        return CommandStatus.UnableToConnect;
                    // ..if not then they must be unsupported..
                    return CommandStatus.Unsupported;
                }
            }

            /// <summary>
            /// Same structure as the brightness check, applied to the hue capability of each
            /// handled source type; other types are Unsupported without a lookup.
            /// </summary>
            public CommandStatus IsSupported_SourceHue(SourceSettings.SourceType sourceType)
            {
                if ((sourceType != SourceSettings.SourceType.VLC) && (sourceType != SourceSettings.SourceType.Input) && sourceType != SourceSettings.SourceType.IPSource)
                    return CommandStatus.Unsupported;

                if ((sourceType == SourceSettings.SourceType.VLC && IsSupported(Capability.Source_VLC_Hue) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.Input && IsSupported(Capability.Source_Input_Hue) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.IPSource && IsSupported(Capability.Source_IPSource_Hue) == CommandStatus.OK))
                {
                    return CommandStatus.OK;
                }
                else
                {
                    // Check if connection failed..
                    if (IsSupported(Capability.Source_VLC_Hue) == CommandStatus.UnableToConnect)
                        return CommandStatus.UnableToConnect;
                    // ..if not then they must be unsupported..
                    return CommandStatus.Unsupported;
                }
            }

            /// <summary>
            /// Same structure as the brightness check, applied to the saturation capability of each
            /// handled source type; other types are Unsupported without a lookup.
            /// </summary>
            public CommandStatus IsSupported_SourceSaturation(SourceSettings.SourceType sourceType)
            {
                if ((sourceType != SourceSettings.SourceType.VLC) && (sourceType != SourceSettings.SourceType.Input) && sourceType != SourceSettings.SourceType.IPSource)
                    return CommandStatus.Unsupported;

                if ((sourceType == SourceSettings.SourceType.VLC && IsSupported(Capability.Source_VLC_Saturation) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.Input && IsSupported(Capability.Source_Input_Saturation) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.IPSource && IsSupported(Capability.Source_IPSource_Saturation) == CommandStatus.OK))
                {
                    return CommandStatus.OK;
                }
                else
                {
                    // Check if connection failed..
                    if (IsSupported(Capability.Source_VLC_Saturation) == CommandStatus.UnableToConnect)
                        return CommandStatus.UnableToConnect;
                    // ..if not then they must be unsupported..
                    return CommandStatus.Unsupported;
                }
            }

            /// <summary>
            /// RTSP and EdgeDevice sources return OK without consulting the list, so they report OK
            /// even on a disconnected instance. Input and IPSource depend on their own rotation
            /// capability, and every other type is Unsupported before any lookup. A miss is checked
            /// for a lost connection through the IPSource rotation capability.
            /// </summary>
            public CommandStatus IsSupported_SourceRotation(SourceSettings.SourceType sourceType)
            {
                if ((sourceType != SourceSettings.SourceType.RTSP) && (sourceType != SourceSettings.SourceType.EdgeDevice) && (sourceType != SourceSettings.SourceType.Input) && sourceType != SourceSettings.SourceType.IPSource)
                    return CommandStatus.Unsupported;

                if ((sourceType == SourceSettings.SourceType.RTSP) || (sourceType == SourceSettings.SourceType.EdgeDevice) ||
                    (sourceType == SourceSettings.SourceType.Input && IsSupported(Capability.Source_Input_Rotation) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.IPSource && IsSupported(Capability.Source_IPSource_Rotation) == CommandStatus.OK))
                {
                    return CommandStatus.OK;
                }
                else
                {
                    // Check if connection failed..
                    if (IsSupported(Capability.Source_IPSource_Rotation) == CommandStatus.UnableToConnect)
                        return CommandStatus.UnableToConnect;
                    // ..if not then they must be unsupported..
                    return CommandStatus.Unsupported;
                }
            }

            /// <summary>
            /// Cropping is checked for five source types, Input, VLC, Image, HTML and IPSource,
            /// each against its own capability. Other types get Unsupported without a lookup, and a
            /// miss uses the Input capability as the connection probe.
            /// </summary>
            public CommandStatus IsSupported_SourceCropping(SourceSettings.SourceType sourceType)
            {
                if ((sourceType != SourceSettings.SourceType.Input) && (sourceType != SourceSettings.SourceType.VLC) && (sourceType != SourceSettings.SourceType.Image) && (sourceType != SourceSettings.SourceType.HTML) && sourceType != SourceSettings.SourceType.IPSource)
                    return CommandStatus.Unsupported;

                if ((sourceType == SourceSettings.SourceType.Input && IsSupported(Capability.Source_Input_Cropping) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.VLC && IsSupported(Capability.Source_VLC_Cropping) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.Image && IsSupported(Capability.Source_Image_Cropping) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.HTML && IsSupported(Capability.Source_HTML_Cropping) == CommandStatus.OK) ||
                    (sourceType == SourceSettings.SourceType.IPSource && IsSupported(Capability.Source_IPSource_Cropping) == CommandStatus.OK))
                {
                    return CommandStatus.OK;
                }
                else
                {
                    // Check if connection failed..
                    if (IsSupported(Capability.Source_Input_Cropping) == CommandStatus.UnableToConnect)
                        return CommandStatus.UnableToConnect;
                    // ..if not then they must be unsupported..
                    return CommandStatus.Unsupported;
                }
            }

            /// <summary>
            /// Because &amp;&amp; binds tighter than ||, each filter value is paired with its own
            /// capability, so only the capability for the requested filtering mode matters. A value
            /// outside the six listed ones matches no pair and falls through to the connection
            /// probe. That probe gives UnableToConnect when the instance is disconnected and
            /// Unsupported otherwise.
            /// </summary>
            public CommandStatus IsSupported_WindowFiltering(ScalingFiltering filtering)
            {
                if ((filtering == ScalingFiltering.Nearest) && (IsSupported(Capability.Window_Filtering_Nearest) == CommandStatus.OK) ||
                    (filtering == ScalingFiltering.Bilinear) && (IsSupported(Capability.Window_Filtering_Bilinear) == CommandStatus.OK) ||
                    (filtering == ScalingFiltering.Constant) && (IsSupported(Capability.Window_Filtering_Constant) == CommandStatus.OK) ||
                    (filtering == ScalingFiltering.Gaussian) && (IsSupported(Capability.Window_Filtering_Gaussian) == CommandStatus.OK) ||
                    (filtering == ScalingFiltering.Pyramidal) && (IsSupported(Capability.Window_Filtering_Pyramidal) == CommandStatus.OK) ||
                    (filtering == ScalingFiltering.Anisotropic) && (IsSupported(Capability.Window_Filtering_Anisotropic) == CommandStatus.OK))
                {
                    return CommandStatus.OK;
                }
                else
                {
                    // Check if connection failed..
                    if (IsSupported(Capability.Window_Filtering_Nearest) == CommandStatus.UnableToConnect)
                        return CommandStatus.UnableToConnect;
                    // ..if not then they must be unsupported..
                    return CommandStatus.Unsupported;
                }
            }
        }
    }
}
