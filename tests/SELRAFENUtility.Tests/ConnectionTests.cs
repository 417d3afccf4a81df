/*
 * Tests Appliance's connection lifecycle against StandIn controllers and raw sockets: passwords,
 * unreachable ports, HTTPS, the order of events, cancelling an attempt, API level capabilities and
 * controllers that hang up. Every test owns its StandIn in a using block, so its server is
 * released when the test ends. A port taken from a StandIn that is already disposed gives an
 * address where nothing is expected to listen. Connects that could hang run in Task.Run and are
 * waited on with a timeout, so a hang fails the test instead of stalling the run.
 */
using ApplianceStandIn;
using NetworkAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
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
                // Connect with no argument is used for the controller built without a password,
                // while the locked one needs the same string its StandIn was given.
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
                // A wrong password must give InvalidPassword and leave IsConnected false, not a
                // half-open session.
                Assert.Equal(Appliance.CommandStatus.InvalidPassword, locked.Appliance.Connect("guess"));
                Assert.False(locked.Appliance.IsConnected);
            }
        }

        [Fact]
        public void NothingListeningIsUnableToConnect()
        {
            int port;
            // The StandIn is disposed right after its port is read, so Connect below aims at a
            // port nothing should be listening on and must report UnableToConnect.
            using (var gone = new StandIn())
            {
                port = gone.Server.Port;
            }
            Assert.Equal(Appliance.CommandStatus.UnableToConnect, new Appliance("127.0.0.1", port).Connect());
        }

        [Fact]
        public void CapabilitiesAndStartAfterConnecting()
        {
            // The third constructor argument names capabilities the controller leaves out, so
            // SELRAFENDevice is expected to be reported unsupported while Output stays OK.
            using (var standIn = new StandIn(0, null, "SELRAFENDevice"))
            {
                Appliance appliance = standIn.Appliance;
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Connect());
                Assert.True(appliance.Capabilities.Supported);
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Capabilities.IsSupported(Appliance.Capability.Output));
                Assert.NotEqual(Appliance.CommandStatus.OK, appliance.Capabilities.IsSupported(Appliance.Capability.SELRAFENDevice));

                Assert.False(appliance.IsStarted);
                // The first Start succeeds and flips IsStarted; a second Start must answer
                // AlreadyStarted rather than OK.
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Start(true, true, true, true, true));
                Assert.True(appliance.IsStarted);
                Assert.Equal(Appliance.CommandStatus.AlreadyStarted, appliance.Start());
            }
        }
    
        [Fact]
        public void ConnectOverHttpsAndSetABoard()
        {
            using (var standIn = new StandIn())
            using (var https = new HttpsServer(standIn.Controller, 0))
            {
                var appliance = new Appliance("127.0.0.1", https.Port, Appliance.ConnectionType.HTTPs);
                // Connect gets only the password; it must pick HTTPs from the type given to the
                // constructor, and the 15 second wait turns a Connect that does not into a test
                // failure instead of a hung run.
                Task<Appliance.CommandStatus> connect = Task.Run(() => appliance.Connect(string.Empty));
                Assert.True(connect.Wait(15000), "Connect did not take the appliance's connection type");
                Assert.Equal(Appliance.CommandStatus.OK, connect.Result);
                Assert.True(appliance.IsConnected);
                Assert.Equal(Appliance.CommandStatus.OK, appliance.SetSELRAFENBoards(new Appliance.SELRAFENInfo
                {
                    SerialNumber = "SR2B0107",
                    IPv4IPAddress = "10.9.8.7",
                    IPv4SubnetMask = "255.255.255.0",
                    IPv4Gateway = "10.9.8.1"
                }));

                // A second, plain connection to the same controller reads the boards back, proving
                // the HTTPS command changed controller state and not only returned OK.
                Assert.Equal(Appliance.CommandStatus.OK, standIn.Appliance.Connect());
                standIn.Appliance.GetSELRAFENBoards(out var boards);
                Assert.Equal("10.9.8.7", boards.Single(b => b.SerialNumber == "SR2B0107").IPv4IPAddress);
            }
        }
    
        [Fact]
        public void EventsFireAroundConnectCommandsAndDisconnect()
        {
            using (var standIn = new StandIn())
            {
                Appliance appliance = standIn.Appliance;
                var seen = new List<string>();
                appliance.Connected += (s, e) => seen.Add("Connected");
                appliance.SendingCommandBegin += (s, e) => seen.Add("Begin");
                appliance.SendEvent += (s, e) => seen.Add("Send " + e.Data.Trim());
                appliance.ReceiveEvent += (s, e) => seen.Add("Receive");
                appliance.SendingCommandEnd += (s, e) => seen.Add("End");
                appliance.Disconnected += (s, e) => seen.Add("Disconnected");

                Assert.Equal(Appliance.CommandStatus.OK, appliance.Disconnect());
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Connect());
                Assert.True(appliance.IsLocal);
                // Clearing here drops the events raised by the Disconnect and Connect above, so
                // the list holds only those of the command and the final Disconnect.
                seen.Clear();
                Assert.Equal(Appliance.CommandStatus.OK, appliance.GetSELRAFENDevices(out string[] devices));
                Assert.Equal(new[] { "SR1A0001", "SR1A0002", "SR2B0107" }, devices);
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Disconnect());
                Assert.False(appliance.IsConnected);
                // No established TCP connection to the server's port may remain, so Disconnect
                // must really close the socket, not only clear IsConnected.
                Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(),
                    c => c.RemoteEndPoint.Port == standIn.Server.Port && c.State == TcpState.Established);
                // Distinct keeps the first occurrence of each entry in order, so the check holds
                // however many Receive events one reply raises.
                Assert.Equal(new[] { "Begin", "Send SELRAFENDevice", "Receive", "End", "Disconnected" }, seen.Distinct());
            }
        }

        [Fact]
        public void AConnectionAttemptCanBeCanceled()
        {
            int port;
            using (var gone = new StandIn())
            {
                port = gone.Server.Port;
            }
            var appliance = new Appliance("127.0.0.1", port);
            Task<Appliance.CommandStatus> attempt = Task.Run(() => appliance.Connect());
            // Cancel is sent every 300 ms until the task ends, so the result does not depend on
            // whether one cancel lands before or after the attempt begins.
            while (!attempt.Wait(300))
            {
                appliance.CancelConnectionAttempt();
            }
            Assert.Equal(Appliance.CommandStatus.ConnectionCanceled, attempt.Result);
        }

        [Fact]
        public void ApiLevelAndItsCapabilities()
        {
            using (var standIn = new StandIn())
            {
                Appliance appliance = standIn.Appliance;
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Connect());
                // The StandIn reports API level 8; its capability list includes Window_Caption and
                // lacks Recording, which the second block relies on.
                Assert.Equal(Appliance.CommandStatus.OK, appliance.GetAPILevel(out int level));
                Assert.Equal(8, level);
                Assert.Equal(Appliance.CommandStatus.OK, appliance.GetAPILevelCapabilities(out List<string> capabilities));
                Assert.Contains("Window_Caption", capabilities);
                Assert.DoesNotContain("Recording", capabilities);
                Assert.False(appliance.IsOpxBoard);
                // Scheduler and cropping are expected as OK, while brightness on an Image source
                // must come back Unsupported.
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Capabilities.IsSupported_Base_Scheduler);
                Assert.Equal(Appliance.CommandStatus.OK, appliance.Capabilities.IsSupported_SourceCropping(Appliance.SourceSettings.SourceType.VLC));
                Assert.Equal(Appliance.CommandStatus.Unsupported, appliance.Capabilities.IsSupported_SourceBrightness(Appliance.SourceSettings.SourceType.Image));
            }

            // A controller that reports no capabilities: those of its API level are taken.
            using (var silent = new StandIn(0, null, Enum.GetNames(typeof(Appliance.Capability))))
            {
                // Every Capability name is left out, so Supported is false; Output is still OK and
                // Recording, absent from the level-8 list seen above, stays Unsupported.
                Assert.Equal(Appliance.CommandStatus.OK, silent.Appliance.Connect());
                Assert.False(silent.Appliance.Capabilities.Supported);
                Assert.Equal(Appliance.CommandStatus.OK, silent.Appliance.Capabilities.IsSupported(Appliance.Capability.Output));
                Assert.Equal(Appliance.CommandStatus.Unsupported, silent.Appliance.Capabilities.IsSupported(Appliance.Capability.Recording));
            }
        }

        [Fact]
        public void AControllerThatHangsUpIsUnableToConnect()
        {
            using (var standIn = new StandIn())
            {
                Assert.Equal(Appliance.CommandStatus.OK, standIn.Appliance.Connect());
                // The server is disposed after a successful Connect, so the next command finds the
                // controller gone and must report UnableToConnect.
                standIn.Server.Dispose();
                Assert.Equal(Appliance.CommandStatus.UnableToConnect, standIn.Appliance.GetSELRAFENBoards(out var boards));
                // On that failure the boards out value is an empty collection, not null.
                Assert.Empty(boards);
            }

            // Port 0 lets the system choose a free port; the same listener is reused by the second
            // scenario below.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new TelnetClient();
            var established = new ManualResetEventSlim();
            bool disconnected = false;
            client.NewConnectionEstablished += (s, e) => established.Set();
            client.Disconnected += (s, e) => disconnected = true;
            client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            EndPoint clientEnd;
            // The accepted socket is disposed at the end of this block, so the controller side
            // hangs up right after the connection is made.
            using (TcpClient accepted = listener.AcceptTcpClient())
            {
                Assert.True(established.Wait(5000));
                // The accepted socket's remote end point is the client's local end point, which
                // the CloseWait check below looks for.
                clientEnd = accepted.Client.RemoteEndPoint;
            }
            // Once the peer has hung up, Receive must return an empty string and raise
            // Disconnected rather than throw or block.
            Assert.Equal(string.Empty, client.Receive());
            Assert.True(disconnected);
            client.Disconnect();
            // After Disconnect, the client's end must not be left in CloseWait, so the client
            // closes its own side of the dropped connection.
            Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(),
                c => c.LocalEndPoint.Equals(clientEnd) && c.State == TcpState.CloseWait);

            // A controller that hangs up once the password is sent.
            Task.Run(() =>
            {
                // This controller sends a 9 byte Password: prompt, reads once to take the
                // password, then closes the socket without replying.
                using (TcpClient controller = listener.AcceptTcpClient())
                {
                    NetworkStream stream = controller.GetStream();
                    stream.Write(Encoding.ASCII.GetBytes("Password:"), 0, 9);
                    stream.Read(new byte[64], 0, 64);
                }
            });
            var appliance = new Appliance("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            Task<Appliance.CommandStatus> connect = Task.Run(() => appliance.Connect("secret"));
            // The 40 second bound fails the test if Connect keeps waiting on a closed socket; the
            // expected result is UnableToConnect.
            Assert.True(connect.Wait(40000), "Connect spun after the controller hung up");
            Assert.Equal(Appliance.CommandStatus.UnableToConnect, connect.Result);
            // Stopping the listener frees the port once both scenarios are done.
            listener.Stop();
        }
    }
}
