/*
 * Tests the source and layout objects that Appliance hands out: source settings, overlays and
 * client data; layout windows, look, date-time window and schedule items; and the static name
 * checks. Tests take StandIn.Started() and get handles through GetSource and GetLayout, or the
 * NewLayout helper. Later calls on a handle act on the controller's current data, so a rename or
 * delete made through one call shows up in the next read. The asserts also pin index rules:
 * deleting a window shifts later ones down, and missing items answer NotFound or InvalidIndex
 * depending on the command.
 */
using NetworkAPI;
using System.Collections.Generic;
using System.Drawing;
using Xunit;
using SourceType = NetworkAPI.Appliance.SourceSettings.SourceType;
using Status = NetworkAPI.Appliance.CommandStatus;

namespace SELRAFENUtility.Tests
{
    public class LayoutTests
    {
        /// <summary>
        /// Creates the layout and fetches its handle in one step, failing the test if either call
        /// is not OK.
        /// </summary>
        private static Appliance.Layout NewLayout(Appliance appliance, string name)
        {
            Assert.Equal(Status.OK, appliance.CreateLayout(name));
            Assert.Equal(Status.OK, appliance.GetLayout(name, out Appliance.Layout layout));
            return layout;
        }

        [Fact]
        public void SourceCreatedSetAndReadBack()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                Assert.Equal(Status.OK, appliance.CreateSource("Clip", SourceType.VLC));
                // Source names are compared without regard to case, so clip collides with Clip.
                Assert.Equal(Status.AlreadyExist, appliance.CreateSource("clip", SourceType.VLC));
                Assert.Equal(Status.OK, appliance.GetSource("Clip", out Appliance.Source clip));
                var settings = new Appliance.SourceSettings { Type = SourceType.VLC, Brightness = 70, Path = @"C:\SELRAFEN\Media\intro.mp4",
                    CroppingRectangle = new Rectangle(10, 20, 300, 200) };
                Assert.Equal(Status.OK, clip.SetSource(settings));
                Assert.Equal(Status.OK, clip.GetSettings(out Appliance.SourceSettings read));
                Assert.Equal(70, read.Brightness);
                Assert.Equal(new Rectangle(10, 20, 300, 200), read.CroppingRectangle);
                Assert.Equal(settings.Path, read.Path);
                Assert.Equal(Status.OK, clip.GetSize(out Size size));
                // The size of this VLC source is expected as 1920x1080.
                Assert.Equal(new Size(1920, 1080), size);

                Assert.Equal(Status.OK, appliance.GetSource("Input 1", out Appliance.Source input));
                var inputSettings = new Appliance.SourceSettings { Type = SourceType.Input };
                // Input sources carry an inactive-stream action plus VGA connection and phase
                // settings, which a VLC source does not use.
                inputSettings.InactiveStream.Type = Appliance.SourceSettings.InactiveStreamAction.ActionType.ColorFill;
                inputSettings.InactiveStream.Trigger = Appliance.SourceSettings.InactiveStreamAction.ActionTrigger.Inactivity;
                inputSettings.InactiveStream.ColorFill = "0x000000FF";
                inputSettings.ConnectionType = Appliance.SourceSettings.SourceConnectionType.VGA;
                inputSettings.PhaseAdjustment = 5;
                Assert.Equal(Status.OK, input.SetSource(inputSettings));
                input.GetSettings(out read);
                // InactiveStream is compared with its own Equals; the copy made with the
                // SourceSettings constructor must keep the phase adjustment of 5.
                Assert.True(inputSettings.InactiveStream.Equals(read.InactiveStream));
                Assert.Equal(5, new Appliance.SourceSettings(read).PhaseAdjustment);

                Assert.Equal(Status.OK, clip.Rename("Clip 2"));
                // After the rename the old name no longer resolves.
                Assert.Equal(Status.NotFound, appliance.GetSource("Clip", out _));
                Assert.Equal(Status.OK, appliance.DeleteSource("Clip 2"));
                // Deleting the same source a second time gives NotFound.
                Assert.Equal(Status.NotFound, appliance.DeleteSource("Clip 2"));
                // The clip handle still works after the rename, but once the source is deleted its
                // reads give NotFound.
                Assert.Equal(Status.NotFound, clip.GetSettings(out _));
            }
        }

        [Fact]
        public void SourceOverlaysAndClientData()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                appliance.GetSource("Input 2", out Appliance.Source source);
                Assert.Equal(Status.OK, source.SetSourceImageOverlay("logo.png", new Point(5, 6), Appliance.BlendingType.Alpha, "0x00000000", "0x00000000", 128));
                // This overload returns all six overlay values; blending and alpha come back as
                // they were set.
                source.GetImageOverlay(out string image, out Point location, out Appliance.BlendingType blending, out _, out _, out int alpha);
                Assert.Equal(new object[] { "logo.png", new Point(5, 6), Appliance.BlendingType.Alpha, 128 }, new object[] { image, location, blending, alpha });

                var overlay = new Appliance.TextOverlay("Gate 4") { Alignment = Appliance.OverlayAlignment.BottomCenter, ScrollSpeed = 3 };
                Assert.Equal(Status.OK, source.AddSourceTextOverlay(overlay));
                source.GetSourceTextOverlays(out List<Appliance.TextOverlay> overlays);
                // CompareList checks the overlay read back against the single one added.
                Assert.True(Appliance.TextOverlay.CompareList(new List<Appliance.TextOverlay> { overlay }, overlays));
                Assert.Equal(Status.OK, source.ClearSourceOverlays());
                source.GetSourceTextOverlays(out overlays);
                Assert.Empty(overlays);
                // ClearSourceOverlays removes the image overlay as well as the text overlays, so
                // the shorter overload returns an empty path.
                source.GetImageOverlay(out image, out _);
                Assert.Empty(image);

                Assert.Equal(Status.NotFound, source.GetClientData("ops", "label", out _));
                Assert.Equal(Status.OK, source.SetClientData("ops", "label", "Lobby"));
                Assert.Equal(Status.OK, source.GetClientData("ops", "label", out string label));
                Assert.Equal("Lobby", label);
                Assert.Equal(Status.NotFound, appliance.GetSource("Nowhere", out _));
            }
        }

        [Fact]
        public void LayoutsAndTheirWindows()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                Appliance.Layout empty = NewLayout(appliance, "Empty");
                // A layout with no windows answers NoWindow to GetNumberOfWindows, while
                // GetLayoutAndWindows returns OK with an empty list.
                Assert.Equal(Status.NoWindow, empty.GetNumberOfWindows(out int count));
                Assert.Equal(Status.OK, appliance.GetLayoutAndWindows("Empty", out _, out List<Appliance.StreamingWindow> windows));
                Assert.Empty(windows);

                Appliance.Layout wall = NewLayout(appliance, "Wall");
                Assert.Equal(Status.OK, wall.AddWindow(new Rectangle(0, 0, 960, 540), "Input 1", out int first));
                // A null source is accepted, and the refused Nowhere window takes no index, so the
                // two windows that succeed get 0 and 1.
                Assert.Equal(Status.OK, wall.AddWindow(new Rectangle(960, 0, 960, 540), null, out int second));
                Assert.Equal(Status.InvalidSource, wall.AddWindow(new Rectangle(0, 540, 960, 540), "Nowhere", out _));
                Assert.Equal(new[] { 0, 1 }, new[] { first, second });
                Assert.Equal(Status.OK, wall.SetWindow(second, new Rectangle(960, 0, 960, 1080), "Input 2"));
                // The two-argument SetWindow sets the stacking order, read back below as Z = 4.
                Assert.Equal(Status.OK, wall.SetWindow(second, 4));
                Assert.Equal(Status.OK, wall.SetWindowProcAmps(second, 60, 5, 40, 55));
                Assert.Equal(Status.OK, wall.SetWindowStreamingRegion(second, new Rectangle(0, 0, 640, 480)));

                Assert.Equal(Status.OK, appliance.GetLayoutAndWindows("Wall", out _, out windows));
                Assert.Equal(2, windows.Count);
                Assert.Equal("Input 1", windows[0].Source);
                Assert.Equal(new Rectangle(960, 0, 960, 1080), windows[1].Position);
                Assert.Equal(new Rectangle(0, 0, 640, 480), windows[1].StreamingRegion);
                // The values 60, 5, 40, 55 passed to SetWindowProcAmps come back as brightness 60,
                // hue 5, saturation 40 and contrast 55, so the third argument is saturation and
                // the fourth contrast.
                Assert.Equal(new[] { 4, 60, 5, 55, 40 }, new[] { windows[1].Z, windows[1].Brightness, windows[1].Hue, windows[1].Contrast, windows[1].Saturation });
                Assert.Equal(Status.OK, wall.GetNumberOfWindows(out count));
                Assert.Equal(2, count);

                // Deleting window 0 shifts the Input 2 window down to index 0, which leaves index
                // 1 empty and makes its delete fail with InvalidIndex.
                Assert.Equal(Status.OK, wall.DeleteWindow(0));
                Assert.Equal(Status.OK, wall.GetWindow(0, out Appliance.StreamingWindow moved));
                Assert.Equal("Input 2", moved.Source);
                Assert.Equal(Status.InvalidIndex, wall.DeleteWindow(1));
                Assert.Equal(Status.NotFound, appliance.GetLayoutAndWindows("Nowhere", out _, out _));
            }
        }

        [Fact]
        public void LayoutRenameCopyAndDelete()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                Appliance.Layout layout = NewLayout(appliance, "Day");
                layout.AddWindow(new Rectangle(0, 0, 100, 100), "Input 1", out _);
                Assert.Equal(Status.OK, layout.Rename("Morning"));
                // Rename updates the handle's Name, while Copy leaves it on the original name.
                Assert.Equal("Morning", layout.Name);
                Assert.Equal(Status.OK, layout.Copy("Evening"));
                Assert.Equal("Morning", layout.Name);
                // Copying onto an existing name, even the layout's own, gives AlreadyExist.
                Assert.Equal(Status.AlreadyExist, layout.Copy("Morning"));
                Assert.Equal(Status.OK, appliance.GetLayouts(out string[] names));
                // The renamed layout keeps its place and the copy comes after it.
                Assert.Equal(new[] { "Morning", "Evening" }, names);
                appliance.GetLayout("Evening", out Appliance.Layout copy);
                Assert.Equal(Status.OK, copy.GetNumberOfWindows(out int count));
                // The copy carries the window added before Copy was called.
                Assert.Equal(1, count);
                Assert.Equal(Status.OK, appliance.DeleteLayout("Morning"));
                Assert.Equal(Status.NotFound, appliance.GetLayout("Morning", out _));
            }
        }

        [Fact]
        public void LayoutLookAndDateTimeWindow()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance.Layout layout = NewLayout(standIn.Appliance, "Lobby");
                Assert.Equal(Status.OK, layout.SetLayoutColor("0x00102030"));
                // Colours are passed and read back as the same hex strings.
                layout.GetLayoutColor(out string color);
                Assert.Equal("0x00102030", color);
                Assert.Equal(Status.OK, layout.SetLayoutImage("background.bmp", new Point(1, 2), Appliance.BlendingType.SrcColorKey, "0x00FF00FF", 200));
                layout.GetLayoutImage(out string image, out Point location, out Appliance.BlendingType blending, out string key, out int alpha);
                Assert.Equal(new object[] { "background.bmp", new Point(1, 2), Appliance.BlendingType.SrcColorKey, "0x00FF00FF", 200 },
                    new object[] { image, location, blending, key, alpha });
                Assert.Equal(Status.OK, layout.SetLayoutBorder(Appliance.VideoBorder.Solid, 5, "0x00FF0000"));
                layout.GetLayoutBorder(out Appliance.VideoBorder border, out int thickness, out string borderColor);
                Assert.Equal(new object[] { Appliance.VideoBorder.Solid, 5, "0x00FF0000" }, new object[] { border, thickness, borderColor });

                Assert.Equal(Status.OK, layout.GetLayoutDateTime(out Appliance.DateTimeWindow shown));
                // A layout with no date-time window answers OK with a null window, not an error
                // status.
                Assert.Null(shown);
                var dateTime = new Appliance.DateTimeWindow { DateFormat = "ddd, d MMM", Alignment = Appliance.OverlayAlignment.BottomRight, Font = "Courier New" };
                Assert.Equal(Status.OK, layout.ShowLayoutDateTime(dateTime));
                layout.GetLayoutDateTime(out shown);
                // Assert.Equal compares the two DateTimeWindow objects through their Equals.
                Assert.Equal(dateTime, shown);
                Assert.Equal(Status.OK, layout.HideLayoutDateTime());
                layout.GetLayoutDateTime(out shown);
                Assert.Null(shown);

                Assert.Equal(Status.OK, layout.SetLayoutClientData("ops", "shift", "B"));
                Assert.Equal(Status.OK, layout.GetLayoutClientData("ops", "shift", out string shift));
                Assert.Equal("B", shift);
            }
        }

        [Fact]
        public void WindowOverlaysBlendingAndClientData()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance.Layout layout = NewLayout(standIn.Appliance, "Ops");
                layout.AddWindow(new Rectangle(0, 0, 640, 360), "Input 1", out int index);

                // The text holds quotes and a comma, and the Equal check below requires them to
                // come back unchanged.
                var overlay = new Appliance.TextOverlay("Say \"hi\", then go") { Font = "Courier New", FontSize = 18, Proportional = true,
                    BlinkOn = 2, BlinkOff = 1, BlendingType = Appliance.BlendingType.Alpha, Alpha = 100 };
                Assert.Equal(Status.OK, layout.AddWindowTextOverlay(index, overlay));
                layout.GetWindowTextOverlays(index, out List<Appliance.TextOverlay> overlays);
                Assert.Single(overlays);
                Assert.Equal(overlay, overlays[0]);

                Assert.Equal(Status.OK, layout.SetWindowImageOverlay(index, "logo.png", new Point(3, 4)));
                layout.GetWindowImageOverlay(index, out string image, out Point location);
                Assert.Equal("logo.png", image);
                // ClearWindowOverlay drops the window's text overlays as well as its image.
                Assert.Equal(Status.OK, layout.ClearWindowOverlay(index));
                layout.GetWindowTextOverlays(index, out overlays);
                Assert.Empty(overlays);

                Assert.Equal(Status.OK, layout.SetWindowBlending(index, Appliance.BlendingType.SrcColorKeyAlpha, "0x0000FF00", "0x00000000", 90));
                // The out parameter skipped here is the second colour value passed to
                // SetWindowBlending.
                layout.GetWindowBlending(index, out Appliance.BlendingType blending, out string key, out _, out int alpha);
                Assert.Equal(new object[] { Appliance.BlendingType.SrcColorKeyAlpha, "0x0000FF00", 90 }, new object[] { blending, key, alpha });
                Assert.Equal(Status.OK, layout.SetWindowFiltering(index, Appliance.ScalingFiltering.Gaussian));
                layout.GetWindowFiltering(index, out Appliance.ScalingFiltering filtering);
                Assert.Equal(Appliance.ScalingFiltering.Gaussian, filtering);
                Assert.Equal(Status.OK, layout.SetWindowBordersOverride(index, Appliance.VideoBorder.Bumped, 2, "0x00FFFFFF"));
                layout.GetWindowBorderOverride(index, out Appliance.VideoBorder border, out int thickness, out _);
                Assert.Equal(Appliance.VideoBorder.Bumped, border);
                Assert.Equal(2, thickness);
                Assert.Equal(Status.OK, layout.SetWindowBackgroundColor(index, "0x00334455"));

                Assert.Equal(Status.OK, layout.SetWindowClientData(index, "ops", "camera", "North"));
                Assert.Equal(Status.OK, layout.GetWindowClientData(index, "ops", "camera", out string camera));
                Assert.Equal("North", camera);
                // A window index with no window gives NotFound for client data.
                Assert.Equal(Status.NotFound, layout.GetWindowClientData(index + 1, "ops", "camera", out _));
            }
        }

        [Fact]
        public void LayoutAndWindowScheduleItems()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                Appliance.Layout layout = NewLayout(appliance, "Shifts");
                layout.AddWindow(new Rectangle(0, 0, 640, 360), "Input 1", out int index);
                Assert.Equal(Status.OK, layout.AppendScheduleItem(index, "/Start:07:00 /S:\"Input 2\""));
                Assert.Equal(Status.OK, layout.AppendScheduleItem(index, "/Start:19:00 /S:\"Input 1\""));
                // Appending to a window that does not exist gives InvalidIndex.
                Assert.Equal(Status.InvalidIndex, layout.AppendScheduleItem(index + 1, "/Start:07:00"));
                Assert.Equal(Status.OK, layout.DeleteScheduleItem(index, 0));
                appliance.GetScheduleItems(out string items);
                // The controller-level list shows a window item prefixed by the quoted layout name
                // and window index; after item 0 is deleted only the 19:00 item remains.
                Assert.Equal("\"Shifts\" 0 /Start:19:00 /S:\"Input 1\"", items);
                Assert.Equal(Status.OK, layout.DeleteAllWindowScheduleItems(index));
                // After the window's items are all gone, the one-argument DeleteScheduleItem finds
                // nothing at index 0.
                Assert.Equal(Status.InvalidIndex, layout.DeleteScheduleItem(0));
                // Deleting all the layout's items still answers OK when none are left.
                Assert.Equal(Status.OK, layout.DeleteAllScheduleItems());
                appliance.GetScheduleItems(out items);
                Assert.Empty(items);
            }
        }

        [Fact]
        public void NameChecks()
        {
            // These are static checks that need no controller: names with spaces pass, a slash in
            // a layout name, COM1 as an encoder name and a colon in an RTSP server name are
            // refused.
            Assert.True(Appliance.IsValidSourceName("Camera 1"));
            Assert.False(Appliance.IsValidLayoutName("a/b"));
            Assert.False(Appliance.IsValidEncoderName("COM1"));
            Assert.False(Appliance.IsValidRtspServerName("x:y"));
            Assert.True(Appliance.IsValidRecordingName("Night shift"));
        }
    }
}
