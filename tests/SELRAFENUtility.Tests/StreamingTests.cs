using NetworkAPI;
using System.Drawing;
using Xunit;
using EncoderSettings = NetworkAPI.Appliance.EncoderSettings;
using Status = NetworkAPI.Appliance.CommandStatus;

namespace SELRAFENUtility.Tests
{
    public class StreamingTests
    {
        [Fact]
        public void EncoderSettingsSetAndReadBackEqual()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                // An encoder can be made from a Rectangle region, here the full 1920×1080 area.
                Assert.Equal(Status.OK, appliance.CreateEncoder("Desk", new Rectangle(0, 0, 1920, 1080)));
                // A name that matches no source is refused with InvalidSource instead of creating
                // an encoder.
                Assert.Equal(Status.InvalidSource, appliance.CreateEncoder("Cam", "Nowhere"));
                // The handle returned here is used below for SetSettings, GetSettings and Rename,
                // alongside the by-name methods on Appliance.
                Assert.Equal(Status.OK, appliance.GetEncoder("Desk", out Appliance.Encoder encoder));

                var settings = new EncoderSettings { EncoderName = "Desk", Region = new EncoderSettings.EncoderRegion("0", "0", "1280", "720"),
                    FrameRate = EncoderSettings.EncoderFrameRate.Enc_30fps, ShowCursor = true, Chroma = EncoderSettings.EncoderChroma.Enc_444 };
                Assert.Equal(Status.OK, encoder.SetSettings(settings));
                Assert.Equal(Status.OK, encoder.GetSettings(out EncoderSettings read));
                // Every field set above must come back unchanged through the controller, so the
                // written and read-back settings must be equal.
                Assert.True(settings.Equals(read));

                // Setting Region.Left, FrameWidth and IPeriod to "Default" is checked below to
                // also bring back FrameHeight and PPeriod as "Default", so one field of each pair
                // is enough.
                settings.Region = new EncoderSettings.EncoderRegion("Default", "0", "0", "0");
                settings.FrameWidth = "Default";
                settings.IPeriod = "Default";
                // settings goes by ref, so after the call it holds whatever the call left in it,
                // and that must still equal what is read back next.
                Assert.Equal(Status.OK, appliance.SetEncoderSettings("Desk", ref settings));
                Assert.Equal(Status.OK, appliance.GetEncoderSettings("Desk", out read));
                Assert.Equal(new[] { "Default", "Default", "Default", "Default" }, new[] { read.Region.Left, read.FrameHeight, read.IPeriod, read.PPeriod });
                Assert.True(settings.Equals(read));

                Assert.Equal(Status.OK, encoder.Rename("Desk 2"));
                Assert.Equal(Status.OK, appliance.GetEncoderNames(out string[] names));
                // After the rename the list holds only the new name, and the old name resolves to
                // NotFound.
                Assert.Equal(new[] { "Desk 2" }, names);
                Assert.Equal(Status.NotFound, appliance.GetEncoder("Desk", out _));
                Assert.Equal(Status.OK, appliance.DeleteEncoder("Desk 2"));
            }
        }

        [Fact]
        public void MulticastRtspServerStartedMakesItsEncoderActive()
        {
            using (var standIn = StandIn.Started())
            {
                Appliance appliance = standIn.Appliance;
                // This encoder is made from a source name instead of a rectangle; its SourceName
                // is read back below through the RTSP server's settings.
                Assert.Equal(Status.OK, appliance.CreateEncoder("Cam", "Input 1"));
                // An RTSP server needs an existing encoder; an unknown encoder name gives
                // EncoderNotFound.
                Assert.Equal(Status.EncoderNotFound, appliance.CreateRtspServer("Lobby", "Nowhere"));
                Assert.Equal(Status.OK, appliance.CreateRtspServer("Lobby", "Cam"));
                // Two servers may share one encoder; Gate is used below to test the suffix clash.
                Assert.Equal(Status.OK, appliance.CreateRtspServer("Gate", "Cam"));
                Assert.Equal(Status.OK, appliance.GetRtspServer("Lobby", out Appliance.RtspServer server));

                Assert.Equal(Status.OK, server.GetSettings(out Appliance.RtspServerSettings settings));
                settings.RoutingScheme = Appliance.RtspServerSettings.RtspRoutingScheme.Rtsp_Multicast;
                settings.MulticastAddress = "239.1.2.3";
                settings.TimeToLive = 16;
                settings.Suffix = "lobby";
                Assert.Equal(Status.OK, server.SetSettings(settings));
                // settings still carries Lobby's suffix "lobby", so applying it to Gate fails with
                // SuffixAlreadyExists: two servers cannot share a suffix.
                Assert.Equal(Status.SuffixAlreadyExists, appliance.SetRtspServerSettings("Gate", ref settings));
                Assert.Equal(Status.OK, server.Start());
                // A second Start on a running server returns AlreadyStarted instead of OK.
                Assert.Equal(Status.AlreadyStarted, server.Start());

                Assert.Equal(Status.OK, appliance.GetRtspServerSettings("Lobby", out Appliance.RtspServerSettings read));
                Assert.Equal(Appliance.RtspServerSettings.RtspServerState.Rtsp_Active, read.State);
                Assert.Equal(Appliance.RtspServerSettings.RtspRoutingScheme.Rtsp_Multicast, read.RoutingScheme);
                Assert.Equal(16, read.TimeToLive);
                Assert.Equal("rtsp://127.0.0.1:" + read.RtspPort + "/lobby", read.URL);
                // Starting the server also makes its encoder active, and Stop below returns the
                // encoder to inactive.
                Assert.Equal(EncoderSettings.EncodingState.Enc_Active, read.EncoderSettings.State);
                Assert.Equal("Input 1", read.EncoderSettings.SourceName);

                Assert.Equal(Status.OK, server.Stop());
                // The status of this read is not checked; only the encoder state is.
                appliance.GetEncoderSettings("Cam", out EncoderSettings encoder);
                Assert.Equal(EncoderSettings.EncodingState.Enc_Inactive, encoder.State);
                Assert.Equal(Status.OK, server.Rename("Hall"));
                Assert.Equal(Status.OK, appliance.DeleteRtspServer("Hall"));
                appliance.GetRtspServerNames(out string[] names);
                // Lobby, renamed to Hall and then deleted, is gone, and only Gate remains.
                Assert.Equal(new[] { "Gate" }, names);
            }
        }

        [Fact]
        public void RecordingCreatedStartedAndReadBack()
        {
            using (var standIn = StandIn.Started("RTSPServer"))
            {
                Appliance appliance = standIn.Appliance;
                Assert.Equal(Status.OK, appliance.CreateEncoder("Desk", new Rectangle(0, 0, 1920, 1080)));
                // The arguments are the recording name, encoder name, file path, file name, user
                // name and password, in the order checked below.
                Assert.Equal(Status.OK, appliance.CreateRecording("Night", "Desk", @"\\nas\rec", "night.mp4", "rec", "secret"));
                Assert.Equal(Status.OK, appliance.GetRecording("Night", out Appliance.Recording recording));
                Assert.Equal(Status.OK, recording.GetSettings(out Appliance.RecordingSettings settings));
                settings.FileSplitLengthTime = 15;
                // Only FileSplitLengthTime changes here; the read-back below expects 15.
                Assert.Equal(Status.OK, recording.SetSettings(settings));
                Assert.Equal(Status.OK, recording.Start());

                Assert.Equal(Status.OK, appliance.GetRecordingSettings("Night", out Appliance.RecordingSettings read));
                Assert.Equal(Appliance.RecordingSettings.RecordingState.Rec_Active, read.State);
                Assert.Equal(new object[] { @"\\nas\rec", "night.mp4", 15, "rec", "secret", "Desk" },
                    new object[] { read.FilePath, read.FileName, read.FileSplitLengthTime, read.Username, read.Password, read.EncoderSettings.EncoderName });
                // As with a started RTSP server, an active recording makes its encoder active.
                Assert.Equal(EncoderSettings.EncodingState.Enc_Active, read.EncoderSettings.State);

                Assert.Equal(Status.OK, recording.Stop());
                Assert.Equal(Status.OK, recording.Rename("Day"));
                Assert.Equal(Status.OK, appliance.DeleteRecording("Day"));
                // After the rename and delete, neither name resolves: Day gives NotFound.
                Assert.Equal(Status.NotFound, appliance.GetRecording("Day", out _));
            }
        }

        [Fact]
        public void FrameRateLabels()
        {
            // Both the "30 fps" label and the plain number "30.00" map to Enc_30fps, while an
            // unlisted rate such as 33 falls back to Enc_Default instead of failing.
            Assert.Equal(EncoderSettings.EncoderFrameRate.Enc_30fps, EncoderSettings.ConvertLabelStringToFrameRate("30 fps"));
            Assert.Equal(EncoderSettings.EncoderFrameRate.Enc_30fps, EncoderSettings.ConvertLabelStringToFrameRate("30.00"));
            Assert.Equal(EncoderSettings.EncoderFrameRate.Enc_Default, EncoderSettings.ConvertLabelStringToFrameRate("33 fps"));
            Assert.Equal("25 fps", EncoderSettings.ConvertFrameRateToLabelString(EncoderSettings.EncoderFrameRate.Enc_25fps));
        }
    }
}
