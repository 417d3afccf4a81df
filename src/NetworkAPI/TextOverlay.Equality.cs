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

                TextOverlay tobj = obj as TextOverlay;
                if (tobj == null)
                    return false;
                else
                {
                    if (Message.Equals(tobj.Message) == false) return false;
                    if (Alignment.Equals(tobj.Alignment) == false) return false;
                    long lcolor1 = Convert.ToInt32(TextColor, 16);
                    long lcolor2 = Convert.ToInt32(tobj.TextColor, 16);
                    if (lcolor1 != lcolor2) return false;
                    if (BackgroundMode.Equals(tobj.BackgroundMode) == false) return false;
                    lcolor1 = Convert.ToInt32(BackgroundColor, 16);
                    lcolor2 = Convert.ToInt32(tobj.BackgroundColor, 16);
                    if (lcolor1 != lcolor2) return false;
                    if (Font.Equals(tobj.Font) == false) return false;
                    if (FontSize.Equals(tobj.FontSize) == false) return false;
                    if (Proportional.Equals(tobj.Proportional) == false) return false;
                    if (ScrollSpeed.Equals(tobj.ScrollSpeed) == false) return false;
                    if (BlinkOn.Equals(tobj.BlinkOn) == false) return false;
                    if (BlinkOff.Equals(tobj.BlinkOff) == false) return false;
                    if (BlendingType.Equals(tobj.BlendingType) == false) return false;
                    if (Alpha.Equals(tobj.Alpha) == false) return false;
                    lcolor1 = Convert.ToInt32(DestinationColorKey, 16);
                    lcolor2 = Convert.ToInt32(tobj.DestinationColorKey, 16);
                    if (lcolor1 != lcolor2) return false;
                    return true;
                }
            }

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
                StringBuilder errorString = new StringBuilder();
                string strippedMessage = Message.Replace("\"", "\"\"");
                errorString.Append(" \"" + strippedMessage + "\"");
                errorString.Append(" /A:" + Alignment.ToString());
                errorString.Append(" /C:" + TextColor);
                errorString.Append(" /BM:" + BackgroundMode.ToString());
                errorString.Append(" /BC:" + BackgroundColor);
                errorString.Append(" /F:\"" + Font + "\"");
                errorString.Append(" /FS:" + FontSize);
                NetworkAPICapabilities capabilities = appliance.capabilities;
                if ((capabilities.IsSupported(Capability.Source_TextOverlay_ProportionalMode) == CommandStatus.OK) && (capabilities.IsSupported(Capability.Window_TextOverlay_ProportionalMode) == CommandStatus.OK))
                    errorString.Append(" /P:" + (Proportional ? "Proportional" : "NonProportional"));
                if ((capabilities.IsSupported(Capability.Source_TextOverlay_ScrollSpeed) == CommandStatus.OK) && (capabilities.IsSupported(Capability.Window_TextOverlay_ScrollSpeed) == CommandStatus.OK))
                    errorString.Append(" /S:" + ScrollSpeed.ToString());
                if ((capabilities.IsSupported(Capability.Source_TextOverlay_Blink) == CommandStatus.OK) && (capabilities.IsSupported(Capability.Window_TextOverlay_Blink) == CommandStatus.OK))
                {
                    errorString.Append(" /BL:" + BlinkOn.ToString());
                    errorString.Append("," + BlinkOff.ToString());
                }
                if (BlendingType != BlendingType.DstColorKey)
                {
                    if (capabilities.IsSupported(Capability.Source_TextOverlay_BlendingType) == CommandStatus.OK)
                    {
                        errorString.Append(" /BT:" + BlendingType.ToString());
                        errorString.Append(" /BA:" + Alpha.ToString());
                    }
                }
                else
                {
                    if ((capabilities.IsSupported(Capability.Source_TextOverlay_BlendingType_DstColorKey) == CommandStatus.OK) &&
						(capabilities.IsSupported(Capability.Source_TextOverlay_DstColorKey) == CommandStatus.OK) &&
						(capabilities.IsSupported(Capability.Window_TextOverlay_BlendingType_DstColorKey) == CommandStatus.OK))
                    {
                        errorString.Append(" /BT:" + BlendingType.ToString());
                        errorString.Append(" /BA:" + Alpha.ToString());
                        errorString.Append(" /DCK:" + DestinationColorKey);
                    }
                }
                return errorString.ToString();
            }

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
