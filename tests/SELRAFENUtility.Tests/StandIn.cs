using ApplianceStandIn;
using NetworkAPI;
using System;
using Xunit;

// The utility's controller always uses port 23: tests that serve it must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELRAFENUtility.Tests
{
    /// <summary>
    /// A controller stand-in served on loopback, and an Appliance connected to it.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        /// <summary>
        /// The Appliance dials Server.Port rather than the port argument, so it reaches the server
        /// on whatever port the server reports.
        /// </summary>
        public StandIn(int port = 0, string password = null, params string[] capabilitiesLeftOut)
        {
            Controller = new Controller(capabilitiesLeftOut);
            Server = new ApplianceServer(Controller, port, password);
            Appliance = new Appliance("127.0.0.1", Server.Port);
        }

        public Controller Controller { get; }

        public ApplianceServer Server { get; }

        public Appliance Appliance { get; }

        /// <summary>
        /// A stand-in, without the capabilities left out, with its Appliance connected and the controller started.
        /// </summary>
        public static StandIn Started(params string[] capabilitiesLeftOut)
        {
            // Connect must succeed before Start. A failure here fails the calling test at once
            // rather than in a later step.
            var standIn = new StandIn(0, null, capabilitiesLeftOut);
            Assert.Equal(Appliance.CommandStatus.OK, standIn.Appliance.Connect());
            Assert.Equal(Appliance.CommandStatus.OK, standIn.Appliance.Start());
            return standIn;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
