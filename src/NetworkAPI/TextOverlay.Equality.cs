/*
 * Gives text overlays value equality, a position ordering, a defaults routine and a rendering into
 * command options that depends on what the appliance supports. Equals and GetHashCode cover the
 * same fourteen properties and treat the three colors as numbers, so their hex spelling does not
 * matter. ToString(Appliance) always writes the message, alignment, colors, background mode and
 * font. It adds the proportional mode, scroll speed, blink and blending options only when the
 * appliance's capability object reports them supported.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetworkAPI
{
    public partial class Appliance
    {
        public partial class TextOverlay
        {
            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;

                TextOverlay other = obj as TextOverlay;
                if (other == null)
                    return false;
                else
                {
                    if (Message.Equals(other.Message) == false) return false;
                    if (Alignment.Equals(other.Alignment) == false) return false;
                    // Text, background and destination key colors are compared after base-16
                    // parsing, so "0x00FFFFFF" and "FFFFFF" are equal. A color string that is not
                    // hex throws FormatException.
                    long lcolor1 = Convert.ToInt32(TextColor, 16);
                    long lcolor2 = Convert.ToInt32(other.TextColor, 16);
                    if (lcolor1 != lcolor2) return false;
                    if (BackgroundMode.Equals(other.BackgroundMode) == false) return false;
                    lcolor1 = Convert.ToInt32(BackgroundColor, 16);
                    lcolor2 = Convert.ToInt32(other.BackgroundColor, 16);
                    if (lcolor1 != lcolor2) return false;
                    if (Font.Equals(other.Font) == false) return false;
                    if (FontSize.Equals(other.FontSize) == false) return false;
                    if (Proportional.Equals(other.Proportional) == false) return false;
                    if (ScrollSpeed.Equals(other.ScrollSpeed) == false) return false;
                    if (BlinkOn.Equals(other.BlinkOn) == false) return false;
                    if (BlinkOff.Equals(other.BlinkOff) == false) return false;
                    if (BlendingType.Equals(other.BlendingType) == false) return false;
                    if (Alpha.Equals(other.Alpha) == false) return false;
                    lcolor1 = Convert.ToInt32(DestinationColorKey, 16);
                    lcolor2 = Convert.ToInt32(other.DestinationColorKey, 16);
                    if (lcolor1 != lcolor2) return false;
                    return true;
                }
            }

            /// <summary>
            /// Uses the same fourteen properties as Equals, with colors hashed by parsed value, so
            /// overlays that compare equal also hash equally.
            /// </summary>
            public override int GetHashCode()
            {
                return Message.GetHashCode()
                       ^ Alignment.GetHashCode()
                       ^ Convert.ToInt32(TextColor, 16).GetHashCode()
                       ^ BackgroundMode.GetHashCode()
                       ^ Convert.ToInt32(BackgroundColor, 16).GetHashCode()
                       ^ Font.GetHashCode()
                       ^ FontSize.GetHashCode()
                       ^ Proportional.GetHashCode()
                       ^ ScrollSpeed.GetHashCode()
                       ^ BlinkOn.GetHashCode()
                       ^ BlinkOff.GetHashCode()
                       ^ BlendingType.GetHashCode()
                       ^ Alpha.GetHashCode()
                       ^ Convert.ToInt32(DestinationColorKey, 16).GetHashCode();
            }
            
            /// <summary>
            /// Orders overlays only by the underlying value of their Alignment enum. Overlays with
            /// the same alignment compare as 0, so an unstable sort such as List.Sort may leave
            /// them in any order.
            /// </summary>
            private class SortOnPosition : IComparer<TextOverlay>
            {
                public int Compare(TextOverlay first, TextOverlay second)
                {
                    if (first.Alignment > second.Alignment)
                        return 1;
                    if (first.Alignment < second.Alignment)
                        return -1;
                    return 0;
                }
            }
            public string ToString(Appliance appliance)
            {
                StringBuilder options = new StringBuilder();
                // Inner double quotes are doubled before the message is wrapped in quotes, so a
                // message Say "Hi" is written as  "Say ""Hi""".
                string escapedMessage = Message.Replace("\"", "\"\"");
                options.Append(" \"" + escapedMessage + "\"");
                options.Append(" /A:" + Alignment.ToString());
                options.Append(" /C:" + TextColor);
                options.Append(" /BM:" + BackgroundMode.ToString());
                options.Append(" /BC:" + BackgroundColor);
                options.Append(" /F:\"" + Font + "\"");
                options.Append(" /FS:" + FontSize);
                // If this capability object comes from a disconnected appliance, every lookup
                // returns UnableToConnect and all the optional options below are left out.
                NetworkAPICapabilities capabilities = appliance.capabilities;
                // Proportional mode, scroll speed and blink are each written only when both the
                // source and the window text overlay report the matching capability.
                if ((capabilities.IsSupported(Capability.Source_TextOverlay_ProportionalMode) == CommandStatus.OK) && (capabilities.IsSupported(Capability.Window_TextOverlay_ProportionalMode) == CommandStatus.OK))
                    options.Append(" /P:" + (Proportional ? "Proportional" : "NonProportional"));
                if ((capabilities.IsSupported(Capability.Source_TextOverlay_ScrollSpeed) == CommandStatus.OK) && (capabilities.IsSupported(Capability.Window_TextOverlay_ScrollSpeed) == CommandStatus.OK))
                    options.Append(" /S:" + ScrollSpeed.ToString());
                if ((capabilities.IsSupported(Capability.Source_TextOverlay_Blink) == CommandStatus.OK) && (capabilities.IsSupported(Capability.Window_TextOverlay_Blink) == CommandStatus.OK))
                {
                    // The on and off blink values go into one option, separated by a comma.
                    options.Append(" /BL:" + BlinkOn.ToString());
                    options.Append("," + BlinkOff.ToString());
                }
                // Blending types other than DstColorKey need only the source blending-type
                // capability. DstColorKey instead needs three capabilities, source and window
                // DstColorKey blending plus the source destination color key, and it is the only
                // case that also writes /DCK. When the required capabilities are missing, /BT and
                // /BA are omitted as well.
                if (BlendingType != BlendingType.DstColorKey)
                {
                    if (capabilities.IsSupported(Capability.Source_TextOverlay_BlendingType) == CommandStatus.OK)
                    {
                        options.Append(" /BT:" + BlendingType.ToString());
                        options.Append(" /BA:" + Alpha.ToString());
                    }
                }
                else
                {
                    if ((capabilities.IsSupported(Capability.Source_TextOverlay_BlendingType_DstColorKey) == CommandStatus.OK) &&
						(capabilities.IsSupported(Capability.Source_TextOverlay_DstColorKey) == CommandStatus.OK) &&
						(capabilities.IsSupported(Capability.Window_TextOverlay_BlendingType_DstColorKey) == CommandStatus.OK))
                    {
                        options.Append(" /BT:" + BlendingType.ToString());
                        options.Append(" /BA:" + Alpha.ToString());
                        options.Append(" /DCK:" + DestinationColorKey);
                    }
                }
                return options.ToString();
            }

            /// <summary>
            /// Sets defaults for ten properties and leaves Message, ScrollSpeed, BlinkOn and
            /// BlinkOff untouched. Alpha starts at 255, and BlendingType starts at Default rather
            /// than DstColorKey.
            /// </summary>
            private void Initialize()
            {
                Alignment = OverlayAlignment.MiddleCenter;
                TextColor = "0x00FFFFFF";
                BackgroundMode = BackgroundMode.Transparent;
                BackgroundColor = "0x00000000";
                Font = "Arial";
                FontSize = 24;
                Proportional = false;
                BlendingType = BlendingType.Default;
                DestinationColorKey = "0x00000000";
                Alpha = 255;
            }

        }

    }
}
