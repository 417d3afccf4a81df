using NetworkAPI;
using Xunit;

namespace SELRAFENUtility.Tests
{
    public class ValueObjectTests
    {
        [Fact]
        public void DateTimeWindowFromStringKeepsAQuotedComma()
        {
            var window = Appliance.DateTimeWindow.FromString(
                "\"dd, MMM yyyy\",\"HH:mm\",BottomLeft,0x00FF0000,Transparent,0x00000000,\"Courier New\",18");

            Assert.Equal("dd, MMM yyyy", window.DateFormat);
            Assert.Equal(Appliance.OverlayAlignment.BottomLeft, window.Alignment);
            Assert.Equal(Appliance.BackgroundMode.Transparent, window.BackgroundMode);
            Assert.Equal(18, window.FontSize);
            Assert.Equal(" /Date:\"dd, MMM yyyy\" /Time:\"HH:mm\" /A:BottomLeft /C:0x00FF0000 /BM:Transparent"
                + " /BC:0x00000000 /F:\"Courier New\" /FS:18", window.ToString());
        }
    }
}
