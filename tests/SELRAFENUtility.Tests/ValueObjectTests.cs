/*
 * Parses overlay settings from comma-separated strings with quoted fields and checks the parsed
 * values. For the date-time window it also checks the switch-style string that ToString gives
 * back.
 */
using NetworkAPI;
using Xunit;

namespace SELRAFENUtility.Tests
{
    public class ValueObjectTests
    {
        [Fact]
        public void DateTimeWindowFromStringKeepsAQuotedComma()
        {
            // The quotes keep the comma inside "dd, MMM yyyy" in one field, and ToString quotes
            // that field again.
            var window = Appliance.DateTimeWindow.FromString(
                "\"dd, MMM yyyy\",\"HH:mm\",BottomLeft,0x00FF0000,Transparent,0x00000000,\"Courier New\",18");

            Assert.Equal("dd, MMM yyyy", window.DateFormat);
            Assert.Equal(Appliance.OverlayAlignment.BottomLeft, window.Alignment);
            Assert.Equal(Appliance.BackgroundMode.Transparent, window.BackgroundMode);
            Assert.Equal(18, window.FontSize);
            Assert.Equal(" /Date:\"dd, MMM yyyy\" /Time:\"HH:mm\" /A:BottomLeft /C:0x00FF0000 /BM:Transparent"
                + " /BC:0x00000000 /F:\"Courier New\" /FS:18", window.ToString());
        }
    
        [Fact]
        public void TextOverlayFromStringWithoutScrollOrBlending()
        {
            // Only the message's outer quotes are removed, so the quotes around B stay. The
            // missing scroll, blink and alpha fields take 0, 0, 0 and 255, and BlendingType is
            // Default.
            var overlay = Appliance.TextOverlay.FromString("\"Exit, \"B\"\",TopCenter,0x00FFFFFF,Opaque,0x00000000,Arial,20,Proportional");

            Assert.Equal("Exit, \"B\"", overlay.Message);
            Assert.Equal(Appliance.OverlayAlignment.TopCenter, overlay.Alignment);
            Assert.True(overlay.Proportional);
            Assert.Equal(new[] { 0, 0, 0, 255 }, new[] { overlay.ScrollSpeed, overlay.BlinkOn, overlay.BlinkOff, overlay.Alpha });
            Assert.Equal(Appliance.BlendingType.Default, overlay.BlendingType);
        }
    }
}
