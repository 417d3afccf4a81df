/*
 * Tests Appliance's controller-wide commands: output layout and display mode, monitor positions,
 * legacy replies, the scheduler, date, time and time zone, client data, files, apps and input, and
 * stopping. Most tests take StandIn.Started() and use its Appliance without calling Connect or
 * Start first. The file and input test instead builds a plain StandIn and only connects it, so the
 * NotStarted replies can be seen before Start. Values that are set are read back through Appliance
 * getters, and for the output also through a separate OutputInfo, so the asserts check round trips
 * through the controller.
 */
using NetworkAPI;
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;
using Status = NetworkAPI.Appliance.CommandStatus;

namespace SELRAFENUtility.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void OutputLayoutModeAndTotalSize()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                Assert.Equal(Status.OK, appliance.GetOutputLayouts(out Size[] layouts));
                Assert.Contains(new Size(2, 2), layouts);
                Assert.Equal(Status.OK, appliance.GetModes(out string[] modes));
                Assert.Equal(Status.OK, appliance.SetOutputLayout(new Size(2, 2), 10, 20));
                // SetMode takes an index into the list from GetModes; 422 and true are the colour
                // decimation and 10-bit mode read back further down.
                Assert.Equal(Status.OK, appliance.SetMode(Array.IndexOf(modes, "1280x720@60"), 422, true));

                Assert.Equal(Status.OK, appliance.GetMode(out Size mode, out int refresh));
                Assert.Equal(new Size(1280, 720), mode);
                Assert.Equal(60, refresh);
                Assert.Equal(Status.OK, appliance.GetTotalSize(out Size total));
                // A 2 by 2 layout has one bezel gap per axis: width 2 × 1280 + 10 = 2570 and
                // height 2 × 720 + 20 = 1460.
                Assert.Equal(new Size(2 * 1280 + 10, 2 * 720 + 20), total);

                // OutputInfo is built from the appliance and must report the same total size,
                // bezels, decimation, 10-bit mode and layout as those just set.
                var output = new Appliance.OutputInfo(appliance);
                Assert.Equal(Status.OK, output.GetTotalSize(out Size infoTotal));
                Assert.Equal(total, infoTotal);
                Assert.Equal(Status.OK, output.GetBezels(out int horizontal, out int vertical));
                Assert.Equal(new[] { 10, 20 }, new[] { horizontal, vertical });
                output.GetColorDecimation(out int decimation);
                output.Get10BitMode(out bool tenBit);
                Assert.Equal(422, decimation);
                Assert.True(tenBit);
                Assert.Equal(Status.OK, output.GetOutputLayout(out Size layout));
                Assert.Equal(new Size(2, 2), layout);
            }
        }

        [Fact]
        public void UnsupportedLayoutAndBadModeIndexAreRefused()
        {
            using (var standIn = StandIn.Started())
            {
                // A 7 by 5 layout is not among those supported and 99 is past the end of the mode
                // list; both are refused.
                Assert.Equal(Status.UnsupportedLayout, standIn.Appliance.SetOutputLayout(new Size(7, 5)));
                Assert.Equal(Status.InvalidIndex, standIn.Appliance.SetMode(99));
                // The refused SetMode must leave the mode unchanged, still the 1920x1080 the
                // started controller begins with.
                Assert.Equal(Status.OK, standIn.Appliance.GetMode(out Size mode, out _));
                Assert.Equal(new Size(1920, 1080), mode);
            }
        }

        [Fact]
        public void MonitorPositionsFollowTheOutputLayout()
        {
            using (var standIn = StandIn.Started())
            {
                Assert.Equal(Status.OK, standIn.Appliance.SetOutputLayout(new Size(2, 1), 8, 0));
                Assert.Equal(Status.OK, standIn.Appliance.GetMonitorPositions(out List<Rectangle> positions));
                // With a 2 by 1 layout and an 8 pixel horizontal bezel, the second monitor starts
                // at x = 1920 + 8 = 1928.
                Assert.Equal(new[] { new Rectangle(0, 0, 1920, 1080), new Rectangle(1928, 0, 1920, 1080) }, positions);
            }
        }

        [Fact]
        public void AnOlderControllerTakesTheLegacyPaths()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                appliance.CreateLayout("Old");
                appliance.GetLayout("Old", out Appliance.Layout layout);
                layout.AddWindow(new Rectangle(0, 0, 640, 360), "Input 1", out _);
                layout.AddWindow(new Rectangle(640, 0, 640, 360), "Input 2", out _);
                // Legacy is switched on only after the layout and windows exist, so the reads
                // below go through the older reply formats for the same data.
                standIn.Controller.Legacy = true;

                Assert.Equal(Status.OK, appliance.GetMonitorPositions(out List<Rectangle> positions));
                // Here the second monitor starts at x = 1920, straight after the first monitor's
                // width.
                Assert.Equal(new[] { new Rectangle(0, 0, 1920, 1080), new Rectangle(1920, 0, 1920, 1080) }, positions);
                Assert.Equal(Status.OK, appliance.GetLayoutAndWindows("Old", out _, out List<Appliance.StreamingWindow> windows));
                Assert.Equal(new[] { "Input 1", "Input 2" }, windows.ConvertAll(w => w.Source));
            }
        }

        [Fact]
        public void SchedulerAndItemsAtControllerLevel()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                Assert.False(appliance.IsSchedulerStarted);
                Assert.Equal(Status.OK, appliance.StartScheduler());
                Assert.True(appliance.IsSchedulerStarted);
                // Starting a scheduler that is already running gives AlreadyStarted, the same
                // status Start uses for the controller.
                Assert.Equal(Status.AlreadyStarted, appliance.StartScheduler());

                Assert.Equal(Status.OK, appliance.AppendScheduleItem("/Start:08:00 /Layout:\"Morning\""));
                Assert.Equal(Status.OK, appliance.AppendScheduleItem("/Start:18:00 /Layout:\"Evening\""));
                // Index 0 is the first item appended, Morning; index 5 does not exist and gives
                // InvalidIndex.
                Assert.Equal(Status.OK, appliance.DeleteScheduleItem(0));
                Assert.Equal(Status.InvalidIndex, appliance.DeleteScheduleItem(5));
                appliance.GetScheduleItems(out string items);
                // The remaining items come back as one string, here just the Evening item exactly
                // as it was appended.
                Assert.Equal("/Start:18:00 /Layout:\"Evening\"", items);
                Assert.Equal(Status.OK, appliance.DeleteAllScheduleItems());
                appliance.GetScheduleItems(out items);
                Assert.Empty(items);

                Assert.Equal(Status.OK, appliance.StopScheduler());
                Assert.False(appliance.IsSchedulerStarted);
            }
        }

        [Fact]
        public void DateTimeAndTimeZone()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                Assert.True(appliance.IsNTPEnabled);
                // Setting the date and time by hand is expected to turn NTP off, which the later
                // IsNTPEnabled check confirms.
                Assert.Equal(Status.OK, appliance.SetDateTime(new DateTime(2031, 3, 4, 5, 6, 7)));
                Assert.Equal(Status.OK, appliance.GetDateTime(out string dateTime));
                // The reply is day-first; only the prefix up to the tens of minutes is checked, so
                // the assert still holds if time moves on a little between set and get.
                Assert.StartsWith("04/03/2031 05:0", dateTime);
                Assert.True(appliance.GetSystemTime(out DateTime systemTime));
                Assert.Equal(new DateTime(2031, 3, 4), systemTime.Date);
                Assert.False(appliance.IsNTPEnabled);

                Assert.Equal(Status.OK, appliance.GetTimeZones(out string[] zones));
                Assert.Equal(Status.OK, appliance.SetTimeZone(2));
                Assert.Equal(Status.OK, appliance.GetTimeZone(out string zone));
                Assert.Equal(zones[2], zone);
                // zones.Length is one past the last valid index, so it must be refused.
                Assert.Equal(Status.InvalidIndex, appliance.SetTimeZone(zones.Length));
            }
        }

        [Fact]
        public void ControllerClientData()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                // A key that was never set, or has been deleted, gives NotFound rather than an
                // empty value.
                Assert.Equal(Status.NotFound, appliance.GetControllerClientData("wall", "owner", out _));
                Assert.Equal(Status.OK, appliance.SetControllerClientData("wall", "owner", "Control room 2"));
                Assert.Equal(Status.OK, appliance.GetControllerClientData("wall", "owner", out string value));
                Assert.Equal("Control room 2", value);
                Assert.Equal(Status.OK, appliance.DeleteControllerClientData("wall", "owner"));
                Assert.Equal(Status.NotFound, appliance.GetControllerClientData("wall", "owner", out _));
            }
        }

        [Fact]
        public void FilesAppsImagesAndInputNeedAStartedController()
        {
            using (var standIn = new StandIn())
            {
                Appliance appliance = standIn.Appliance;
                Assert.Equal(Status.OK, appliance.Connect());
                // Before Start, Dir, GetInstalledApps and Keyboard all answer NotStarted, though
                // the appliance is connected.
                Assert.Equal(Status.NotStarted, appliance.Dir(string.Empty, out _));
                Assert.Equal(Status.NotStarted, appliance.GetInstalledApps(out _));
                Assert.Equal(Status.NotStarted, appliance.Keyboard(0x1C, Appliance.KeyState.Down));

                Assert.Equal(Status.OK, appliance.Start());
                Assert.Equal(Status.OK, appliance.GetApplianceImagePath(out string imageFolder));
                // Listing the folder from GetApplianceImagePath must give the same names as
                // GetApplianceImages.
                Assert.Equal(Status.OK, appliance.Dir(imageFolder, out string[] files));
                Assert.Equal(Status.OK, appliance.GetApplianceImages(out string[] images));
                Assert.Equal(files, images);
                Assert.Equal(Status.OK, appliance.GetInstalledApps(out Dictionary<string, string> apps));
                Assert.True(apps.ContainsKey("Browser"));
                Assert.Equal(Status.OK, appliance.GetFaceNames(out string[] faces));
                Assert.Contains("Arial", faces);
                Assert.Equal(Status.OK, appliance.Mouse(new Point(100, 200), true, false, 0));
                Assert.Equal(Status.OK, appliance.Keyboard(0x1C, Appliance.KeyState.Up));
                // A third argument of 3 is refused as InvalidIndex where the two-argument call
                // succeeds.
                Assert.Equal(Status.InvalidIndex, appliance.Keyboard(0x1C, Appliance.KeyState.Up, 3));
            }
        }

        [Fact]
        public void StopAndCurrentLayout()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                Assert.Equal(Status.OK, appliance.CreateLayout("Night"));
                Assert.Equal(Status.OK, appliance.ApplyLayout("Night"));
                Assert.Equal(Status.OK, appliance.GetCurrentLayout(out string current));
                Assert.Equal("Night", current);
                Assert.Equal(Status.OK, appliance.Stop());
                // The test connects again after Stop and expects the controller to report it is no
                // longer started.
                Assert.Equal(Status.OK, appliance.Connect());
                Assert.False(appliance.IsStarted);
            }
        }
    }
}
