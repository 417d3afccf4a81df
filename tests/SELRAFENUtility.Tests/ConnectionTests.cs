using NetworkAPI;
using Xunit;

namespace SELRAFENUtility.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void ConnectWithoutAndWithAPassword()
        {
            using (var open = new StandIn())
            using (var locked = new StandIn(password: "secret"))
            {
                Assert.Equal(Appliance.CommandStatus.OK, open.Appliance.Connect());
                Assert.True(open.Appliance.IsConnected);
                Assert.Equal(Appliance.CommandStatus.OK, locked.Appliance.Connect("secret"));
                Assert.True(locked.Appliance.IsConnected);
            }
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            using (var locked = new StandIn(password: "secret"))
            {
                Assert.Equal(Appliance.CommandStatus.InvalidPassword, locked.Appliance.Connect("guess"));
                Assert.False(locked.Appliance.IsConnected);
            }
        }

        [Fact]
        public void NothingListeningIsUnableToConnect()
        {
            int port;
            using (var gone = new StandIn())
            {
                port = gone.Server.Port;
            }
            Assert.Equal(Appliance.CommandStatus.UnableToConnect, new Appliance("127.0.0.1", port).Connect());
        }

        [Fact]
        public void CapabilitiesAndStartAfterConnecting()
        {
            using (var standIn = new StandIn(0, null, "SELRAFENDevice"))
            {
                Appliance appliance = standIn.Appliance;
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Connect());
                Assert.True(appliance.Capabilities.Supported);
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Capabilities.IsSupported(Appliance.Capability.Output));
                Assert.NotEqual(Appliance.CommandStatus.OK, appliance.Capabilities.IsSupported(Appliance.Capability.SELRAFENDevice));

                Assert.False(appliance.IsStarted);
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Start());
                Assert.True(appliance.IsStarted);
                Assert.Equal(Appliance.CommandStatus.AlreadyStarted, appliance.Start());
            }
        }
    }
}
