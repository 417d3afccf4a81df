/*
 * Holds the configuration of one RTSP server output: its name, URL, ports, path suffix, unicast or
 * multicast routing with an address and time-to-live, its state, and the encoder settings for the
 * stream. Construction and Reset fill fixed defaults, including unicast routing and a fresh
 * EncoderSettings. The copy constructor copies each value and gives the copy its own
 * EncoderSettings object. Static helpers translate routing scheme and state to and from labels by
 * stripping or adding the five-character "Rtsp_" prefix, and Equals compares every property, State
 * included.
 */
using System;

namespace NetworkAPI
{
    public partial class Appliance
    {
        public class RtspServerSettings : IEquatable<RtspServerSettings>
        {
            #region Public Enumerations
            /// <summary>
            /// Multicast is 0, so an instance that skipped Reset, such as one built from a null
            /// argument, reads Multicast, even though Reset and the label converters default to
            /// Unicast.
            /// </summary>
            public enum RtspRoutingScheme
            {
                Rtsp_Multicast = 0,
                Rtsp_Unicast = 1
            }
            public enum RtspServerState
            {
                Rtsp_Inactive = 0,
                Rtsp_Active = 1,
            }
            #endregion
            #region Public Methods
            public RtspServerSettings()
            {
                Reset();
            }
            /// <summary>
            /// A null argument returns at once, leaving the ports and TimeToLive at 0,
            /// RoutingScheme at Rtsp_Multicast and EncoderSettings null, instead of Reset's values.
            /// </summary>
            public RtspServerSettings(RtspServerSettings settings)
            {
                if (settings == null) return;

                RtspServerName = settings.RtspServerName;
                URL = settings.URL;
                State = settings.State;
                BasePort = settings.BasePort;
                RtspPort = settings.RtspPort;
                Suffix = settings.Suffix;
                RoutingScheme = settings.RoutingScheme;
                MulticastAddress = settings.MulticastAddress;
                TimeToLive = settings.TimeToLive;
                // Copying through the EncoderSettings copy constructor means edits to this copy's
                // encoder do not affect the source.
                EncoderSettings = new EncoderSettings(settings.EncoderSettings);
            }
            public static string ConvertRoutingSchemeToLabelString(RtspRoutingScheme routingScheme)
            {
                string methodLabelString = string.Empty;

                switch (routingScheme)
                {
                    case RtspRoutingScheme.Rtsp_Multicast:
                    case RtspRoutingScheme.Rtsp_Unicast:
                        // Substring(5) removes "Rtsp_", giving "Multicast" or "Unicast". Undefined
                        // values read "Unicast", which matches the parser's default.
                        methodLabelString = routingScheme.ToString().Substring(5);
                        break;
                    default: methodLabelString = "Unicast"; break;
                }

                return methodLabelString;
            }
            /// <summary>
            /// Maps labels directly, without EnumTryParse. Anything other than an exact
            /// "Multicast", including "multicast" or null, yields Unicast.
            /// </summary>
            public static RtspRoutingScheme ConvertLabelStringToRoutingScheme(string labelString)
            {
                RtspRoutingScheme routingScheme = RtspRoutingScheme.Rtsp_Unicast;

                switch (labelString)
                {
                    case "Unicast": routingScheme = RtspServerSettings.RtspRoutingScheme.Rtsp_Unicast; break;
                    case "Multicast": routingScheme = RtspServerSettings.RtspRoutingScheme.Rtsp_Multicast; break;
                    default: routingScheme = RtspServerSettings.RtspRoutingScheme.Rtsp_Unicast; break;
                }

                return routingScheme;
            }
            public static string ConvertStateToLabelString(RtspServerState state)
            {
                string stateLabelString = string.Empty;

                switch (state)
                {
                    case RtspServerState.Rtsp_Inactive:
                    case RtspServerState.Rtsp_Active:
                        // Rtsp_Active gives "Active". Undefined values fall back to "Inactive".
                        stateLabelString = state.ToString().Substring(5);
                        break;
                    default: stateLabelString = "Inactive"; break;
                }

                return stateLabelString;
            }
            public static RtspServerState ConvertLabelStringToState(string labelString)
            {
                RtspServerState state = RtspServerState.Rtsp_Inactive;

                switch (labelString)
                {
                    case "Inactive":
                    case "Active":
                        // Only the two known labels are prefixed, giving "Rtsp_Inactive" or
                        // "Rtsp_Active". Other text returns Rtsp_Inactive without parsing.
                        state = EnumTryParse<RtspServerState>("Rtsp_" + labelString, RtspServerState.Rtsp_Inactive);
                        break;
                    default: state = RtspServerState.Rtsp_Inactive; break;
                }

                return state;
            }
            #endregion
            #region Public Methods            
            /// <summary>
            /// Unlike the one-argument RecordingSettings.Equals, State is part of this comparison.
            /// other and both EncoderSettings objects must be non-null, since their members and
            /// Equals are used directly.
            /// </summary>
            public bool Equals(RtspServerSettings other)
            {
                bool result = RtspServerName == other.RtspServerName &&
                                URL == other.URL &&
                                State == other.State &&
                                BasePort == other.BasePort &&
                                RtspPort == other.RtspPort &&
                                Suffix == other.Suffix &&
                                RoutingScheme == other.RoutingScheme &&
                                MulticastAddress == other.MulticastAddress &&
                                TimeToLive == other.TimeToLive &&
                                EncoderSettings.Equals(other.EncoderSettings);

                return result;
            }
            /// <summary>
            /// Restores fixed defaults: empty name, URL, suffix and multicast address, base port
            /// 8646, RTSP port 3049, Unicast routing, inactive state and a TimeToLive of -1.
            /// </summary>
            public void Reset()
            {
                RtspServerName = string.Empty;
                URL = string.Empty;
                State = RtspServerState.Rtsp_Inactive;
                BasePort = 8646;
                RtspPort = 3049;
                Suffix = string.Empty;
                RoutingScheme = RtspRoutingScheme.Rtsp_Unicast;
                MulticastAddress = string.Empty;
                TimeToLive = -1;

                // A new EncoderSettings object replaces the existing one, so any other reference
                // to the old object keeps its values.
                EncoderSettings = new EncoderSettings();
                EncoderSettings.Reset();
            }
            #endregion
            #region Public Properties            
            public string RtspServerName { get; set; }
            public string URL { get; set; }
            public RtspServerState State { get; set; }
            public int BasePort { get; set; }
            public int RtspPort { get; set; }
            public string Suffix { get; set; }
            public RtspRoutingScheme RoutingScheme { get; set; }
            public string MulticastAddress { get; set; }
            public int TimeToLive { get; set; }
            public EncoderSettings EncoderSettings { get; set; }
            #endregion
        }
    }
}
